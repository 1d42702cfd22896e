using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Base of the project's behaviours: an inspector switch for extra logging and a prefix for
    /// log lines, such as "[CutsceneCtrl] - Intro - ".
    /// </summary>
    public class BaseBehaviour : MonoBehaviour
    {
        public bool debug;

        protected string LogTag
        {
            get { return "[" + GetType().Name + "] - " + name + " - "; }
        }
    }
}
