/*
 * Handles one arrow button of a settings slider. A press moves the parent Slider one step toward
 * this button's direction and stays within the range. Hovering doubles the button's scale, and
 * OnValueChanged hides the button when the slider sits at the end it points toward. Setting the
 * slider value fires the slider's change listener, which SettingsMenuSliderCtrl uses to refresh
 * its label and call OnValueChanged on both buttons. That keeps each button's hidden state in step
 * with the value.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    public class SettingsMenuSliderButtonCtrl : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler, IPointerDownHandler
    {
        #region INTERFACE

        public enum Direction
        {
            Prev,
            Next
        }
        [SerializeField] public Sprite hoverImage = null;
        [SerializeField] public Sprite disabledImage = null;
        /// <summary>
        /// Next steps the value up and is hidden at maxValue. Prev steps it down and is hidden at
        /// minValue.
        /// </summary>
        [SerializeField] public Direction buttonDirection = Direction.Next;

        #endregion

        #region PRIVATE_VARIABLES

        /// <summary>
        /// The sprite the Image starts with. hoverImage and disabledImage are not applied in this
        /// class.
        /// </summary>
        private Sprite _defaultImage;
        private Slider _slider;
        private Image _image;
        /// <summary>
        /// Read by the hover handlers, so a hidden button does not react to the pointer.
        /// </summary>
        private bool _isDisabled = false;

        #endregion

        #region UNITY_CALLBACKS

        // Use this for initialization
        void Awake()
        {
            _image = GetComponent<Image>();
            _defaultImage = _image.sprite;
            _getSlider();
        }
        #endregion

        #region EVENT_HANDLERS

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!_isDisabled)
            {
                // A hover scales the button to twice its size. Leaving restores scale one.
                _image.rectTransform.localScale = new Vector3(2f, 2f, 2f);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_isDisabled)
            {
                _image.rectTransform.localScale = Vector3.one;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            var currentValue = _slider.value;

            switch (buttonDirection)
            {
                case Direction.Next:
                    currentValue = _slider.value + 1;

                    // A step past the end keeps the old value. With 3 options (max 2), Next at 2
                    // tries 3 and stays at 2.
                    if (currentValue > _slider.maxValue)
                    {
                        currentValue = _slider.value;
                    }
                    
                    break;
                
                case Direction.Prev:
                    currentValue = _slider.value - 1;

                    if (currentValue < _slider.minValue)
                    {
                        currentValue = _slider.value;
                    }
                    
                    break;
            }

            // Setting the same value again leaves the Slider unchanged, so no change event
            // follows.
            _slider.value = currentValue;
        }
        #endregion
        
        #region PRIVATE_UTILS

        private void _getSlider()
        {
            _slider = GetComponentInParent<Slider>();
        }

        #endregion

        #region Interface

        public void OnValueChanged()
        {
            // The slider may be needed before Awake has run here, when the parent control
            // initialises first, so it is looked up on demand.
            if (!_slider)
            {
                _getSlider();
            }

            switch (buttonDirection)
            {
                case Direction.Next:
                    // Values are compared as integers, which matches the whole-number slider set
                    // up by SettingsMenuSliderCtrl.
                    if ((int) _slider.value == (int) _slider.maxValue)
                    {
                        SetDisabled(true);
                    }
                    else
                    {
                        SetDisabled(false);
                    }
                    break;
                
                case Direction.Prev:
                    if ((int) _slider.value == (int) _slider.minValue)
                    {
                        SetDisabled(true);
                    }
                    else
                    {
                        SetDisabled(false);
                    }
                    break;
            }
        }

        public void SetDisabled(bool value)
        {
            // Leaves the button alone when the state is unchanged.
            if (_isDisabled == value)
            {
                return;
            }
            
            _isDisabled = value;

            if (_isDisabled)
            {
                // Alpha 0 makes a disabled button invisible rather than greyed.
                _image.color = new Color(255, 255, 255, 0f);
            }
            else
            {
                _image.color = new Color(255, 255, 255, 255);
            }
        }

        #endregion
    }
}
