/*
 * Base for toggleable menus: the input actions that open and close one, and a flag that blocks
 * showing it.
 */
using UnityEngine;

namespace ZalveLor
{
    public class UIMenuCtrl : MonoBehaviour
    {
        [Header("Trigger Settings")]
        public InputManager.InputAction showButton;
        public InputManager.InputAction hideButton;
        public InputManager.InputAction hideButtonAlt;
        public InputManager.InputAction hideButtonAlt2;

        public bool canShowMenu = true;
    }
}
