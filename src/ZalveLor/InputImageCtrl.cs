/*
 * Puts the icon for a configured input action on this Image, fetched at Start from the first
 * InputIconsManager found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    [RequireComponent(typeof(Image))]
    public class InputImageCtrl : BaseBehaviour
    {
        public InputManager.InputAction input;
        
        private InputIconsManager _inputIconsManager;
        private Image _image;

        void Awake()
        {
            _inputIconsManager = FindObjectOfType<InputIconsManager>();
            _image = GetComponent<Image>();
        }
        
        // Start is called before the first frame update
        void Start()
        {
            var sprite = _inputIconsManager.GetIcon(input);
            // A null icon leaves the sprite set in the editor in place.
            if (sprite != null)
                _image.sprite = sprite;
        }
    }
}
