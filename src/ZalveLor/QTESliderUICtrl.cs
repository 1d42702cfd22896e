/*
 * Draws a QTESliderCtrl on the same object. In Start it takes one pooled step object for each
 * step's data, places it under the background, copies the data into it, and sets its position and
 * width from those fractions and the background width. It then registers the step with the
 * slider's InstantiatedSteps, which is the list the slider checks input against. Update moves the
 * cursor image to match the slider's cursor value. When AllStepsCompleted is raised, the whole
 * object is released back to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    [RequireComponent(typeof(QTESliderCtrl))]
    public class QTESliderUICtrl : UIWTSIndicatorCtrl
    {
        [Header("Quick Time Event Settings")]
        public Image background;
        public Image cursor;
        public GameObject stepPrefab;

        private QTESliderCtrl _slider;
        private RectTransform _backgroundRt;
        private RectTransform _cursorRt;

        private void Awake()
        {
            // RequireComponent makes sure a QTESliderCtrl is present for this lookup.
            _slider = GetComponent<QTESliderCtrl>();
            _backgroundRt = background.GetComponent<RectTransform>();
            _cursorRt = cursor.GetComponent<RectTransform>();
        }

        private void OnEnable()
        {
            // The subscription in OnEnable is paired with the removal in OnDisable, so a pooled
            // object that is reused does not add the handler twice.
            _slider.AllStepsCompleted += OnAllStepsCompleted;
        }

        private void OnDisable()
        {
            _slider.AllStepsCompleted -= OnAllStepsCompleted;
        }

        private void OnAllStepsCompleted(object sender, System.EventArgs e)
        {
            PoolManager.release(gameObject);
        }

        private void Start()
        {
            foreach (QTESliderStepData stepData in _slider.steps)
            {
                GameObject instantiated = PoolManager.instantiate(stepPrefab);
                // Passing false to SetParent keeps the prefab's local values instead of its world
                // position.
                instantiated.transform.SetParent(background.transform, false);
                // As the first sibling, the step is drawn before, and so behind, any later
                // siblings under the background.
                instantiated.transform.SetAsFirstSibling();

                QTESliderStepCtrl instantiatedProperties = instantiated.GetComponent<QTESliderStepCtrl>();
                instantiatedProperties.inputRequired = stepData.inputRequired;
                instantiatedProperties.inputSource = stepData.inputSource;
                instantiatedProperties.position = stepData.position;
                instantiatedProperties.width = stepData.width;
                // A pooled step may have been hidden by an earlier completion. Setting Completed
                // to false resets the step and makes it active again.
                instantiatedProperties.Completed = false;

                AdaptiveInputIconCtrl icon = instantiated.GetComponentInChildren<AdaptiveInputIconCtrl>();
                icon.input = instantiatedProperties.inputRequired;

                RectTransform prefabRt = instantiated.GetComponent<RectTransform>();
                // The x value comes from passing the step's fraction and the background width to
                // Utilities.Math.Normalize01. The y value is copied from the cursor, so the steps
                // sit on the cursor's line.
                prefabRt.anchoredPosition = new Vector2
                {
                    x = Utilities.Math.Normalize01(stepData.position, _backgroundRt.sizeDelta.x),
                    y = _cursorRt.anchoredPosition.y
                };

                Vector2 currSizeDelta = prefabRt.sizeDelta;
                // The width is converted the same way as the position, and the prefab's height is
                // kept.
                currSizeDelta.x = Utilities.Math.Normalize01(stepData.width, _backgroundRt.sizeDelta.x);
                prefabRt.sizeDelta = currSizeDelta;
                
                _slider.InstantiatedSteps.Add(instantiated.GetComponent<QTESliderStepCtrl>());
            }
        }

        private void Update()
        {
            _cursorRt.anchoredPosition = new Vector2
            {
                x = Utilities.Math.Normalize01(_slider.CurrentCursorPosition, _backgroundRt.sizeDelta.x),
                y = _cursorRt.anchoredPosition.y
            };
        }
    }
}
