/*
 * One step on the slider, holding its required input, its source and its position and width as
 * fractions. Setting Completed to true hides the step's GameObject, and setting it to false shows
 * it again.
 */
using UnityEngine;

namespace ZalveLor
{
    public class QTESliderStepCtrl : BaseBehaviour
    {
        public InputManager.InputAction inputRequired;
        public InputManager.InputSource inputSource;
        [Range(0, 1)]
        public float position;
        [Range(0, 1)]
        public float width;

        private bool _completed;

        public bool Completed
        {
            get => _completed;
            set
            {
                _completed = value;
                gameObject.SetActive(!_completed);
            }
        }
    }
}
