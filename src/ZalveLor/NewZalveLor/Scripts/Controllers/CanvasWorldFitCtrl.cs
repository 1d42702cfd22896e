/*
 * Keeps the canvas width in step with the screen's aspect ratio. OnEnable fits immediately, and
 * LateUpdate refits only when the ratio has moved more than tolerance from the last fitted one.
 */
using UnityEngine;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasWorldFitCtrl : BaseBehaviour
    {
        public float referenceScaleFactor = 0.0107f;
        public float referenceWidth = 1920f;
        public float referenceHeight = 1080f;
        public float tolerance = 0.01f;

        private Canvas _canvas;
        private RectTransform _canvasTransform;

        private float _lastScreenRatio;
        
        void LateUpdate()
        {
            var screenRatio = (float) Screen.width / Screen.height;
            if (Mathf.Abs(screenRatio - _lastScreenRatio) <= tolerance) return;
            
            FitWithScreenSize();
        }

        void OnEnable()
        {
            _canvas = GetComponent<Canvas>();
            _canvasTransform = _canvas.GetComponent<RectTransform>();

            FitWithScreenSize();
        }
        
        void FitWithScreenSize()
        {
            var sw = Screen.width;
            var sh = Screen.height;
            
            if (debug)
                Debug.Log(LogTag + "Fitting the canvas to "+ sw +"x"+ sh);
            
            // The steps reduce to width = referenceHeight × screen width / screen height. For
            // example, 2560×1080 gives rh 1, resw 1920, sf 1.333 and width 2560, while 1280×720
            // gives width 1920. Height is left as it was.
            var rh = sh / referenceHeight;
            var resw = rh * referenceWidth;
            var sf = sw / resw;
            var resx = referenceWidth * sf;

            _canvasTransform.sizeDelta =
                new Vector2(resx, _canvasTransform.sizeDelta.y);

            var ratio = (float) Screen.width / Screen.height;
            // Recorded so LateUpdate can compare against it.
            _lastScreenRatio = ratio;
        }
    }
}
