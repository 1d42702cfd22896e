using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Holds data for one combo dot: whether it is active, its order and the name of the global
    /// event it listens for.
    /// </summary>
    public class UIComboDotCtrl : MonoBehaviour
    {
        public bool active;
        
        public int order;

        // Name of the event to listen to.
        public string globalEventName;
    }
}
