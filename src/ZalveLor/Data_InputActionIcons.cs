/*
 * Table asset mapping each input action name to its icon sprites for keyboard and three controller
 * families.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(fileName = "Data_InputActionIcons", menuName = "ZalveLor/Database/Tables/Input Action Icons")]
    public class Data_InputActionIcons : ScriptableObject
    {
        /// <summary>
        /// Serializable so that Unity saves the pairs array and shows it in the inspector.
        /// </summary>
        [System.Serializable]
        public class Model_ActionInputPair
        {
            public string inputAction;
            public Sprite inputIconKeyboard;
            public Sprite inputIconXboxController;
            public Sprite inputIconPS4Controller;
            public Sprite inputIconSwitchController;
        }

        public Model_ActionInputPair[] pairs;
    }
}
