/*
 * Floats a single popup image and fades it out: a coroutine started in Start moves it by velocity
 * per unscaled second and lowers its alpha from 1 to 0 over duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    [RequireComponent(typeof(Image), typeof(RectTransform))]
    public class EvasionPopupController : MonoBehaviour
    {
        public float duration;
        public Vector2 velocity;
        
        private Image _popupImage;
        private RectTransform _rTransform;


        // Start is called before the first frame update
        void Start()
        {
            _rTransform = GetComponent<RectTransform>();
            _popupImage = GetComponentInChildren<Image>();
            StartCoroutine(Move());
        }
        
        private IEnumerator Move()
        {
            var c = _popupImage.color;
            
            for (var t = 0f; t < duration; t += Time.unscaledDeltaTime)
            {
                var ap = _rTransform.anchoredPosition;
                
                ap += velocity * Time.unscaledDeltaTime;
                _rTransform.anchoredPosition = ap;

                // Alpha falls linearly: with duration 2 and t at 0.5 it is 0.75, and unscaled time
                // keeps this moving during pause.
                c.a = 1f - t / duration;
                _popupImage.color = c;

                yield return null;
            }

            // Set to zero explicitly because the loop exits just before t reaches duration.
            c.a = 0;
            _popupImage.color = c;

        }
    }
}
