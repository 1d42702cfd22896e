/*
 * Floats a combo popup upward and fades it out. Start fetches the transform, image and text from
 * this object and its children, then a coroutine moves the popup by velocity per unscaled second
 * while both alphas fall linearly to zero over duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    [RequireComponent(typeof(Image), typeof(RectTransform))]
    public class ComboPopupController : MonoBehaviour
    {
        public float duration;
        public Vector2 velocity;
        public Text popupText;
        
        private Image _popupImage;
        private RectTransform _rTransform;


        // Start is called before the first frame update
        void Start()
        {
            _rTransform = GetComponent<RectTransform>();
            _popupImage = GetComponentInChildren<Image>();
            // Replaces any Text assigned in the Inspector with the first one found.
            popupText = GetComponentInChildren<Text>();
            
            StartCoroutine(Move());
        }
        
        private IEnumerator Move()
        {
            var c = _popupImage.color;
            var tc = popupText.color;
            
            // Unscaled time lets the popup finish while the game is paused; halfway through
            // duration both alphas are 0.5.
            for (var t = 0f; t < duration; t += Time.unscaledDeltaTime)
            {
                var ap = _rTransform.anchoredPosition;
                
                ap += velocity * Time.unscaledDeltaTime;
                _rTransform.anchoredPosition = ap;

                c.a = 1f - t / duration;
                _popupImage.color = c;
                
                tc.a = 1f - t / duration;
                popupText.color = tc;

                yield return null;
            }

            // The loop exits before t reaches duration, so alpha is forced to exactly zero here.
            c.a = 0;
            _popupImage.color = c;
            
            tc.a = 0;
            popupText.color = tc;

        }
    }
}
