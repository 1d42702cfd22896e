/*
 * Shows the sprite for one input action on the required Image, looked up once in Start, with the
 * sprite's aspect ratio kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    [RequireComponent(typeof(Image))]
    public class AdaptiveInputIconCtrl : BaseBehaviour
    {
        public InputManager.InputAction input;

        Image _image;

        void Awake()
        {
            _image = GetComponent<Image>();
        }

        void Start()
        {
            _image.sprite = InputIconsManager.Instance.GetIcon(input);
            _image.preserveAspect = true;
        }
    }
}
