/*
 * Keeps a gauge UI element over a world Transform each frame by projecting it through the camera
 * under the CameraController, and shows or hides it by setting its CanvasGroup alpha to 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
	public class UIInputGaugeCtrl : BaseBehaviour
	{
		public Image gauge;
		public Transform worldRef;
		
		private CanvasGroup _cg;
		private Camera _targetCamera;
		private CameraController _cc;
		private RectTransform _rt;
		private Canvas _canvas;
		private ZenroNix.UI.UIManager _uiMgr;
		
		private void Awake()
		{
			_cg = GetComponent<CanvasGroup>();
			_rt = GetComponent<RectTransform>();
			
			_uiMgr = FindObjectOfType<ZenroNix.UI.UIManager>();

			if (_uiMgr)
			{
				_canvas = _uiMgr.GetComponent<Canvas>();
			}
			
			_cc = FindObjectOfType<CameraController>();

			if (_cc)
			{
				_targetCamera = _cc.GetComponentInChildren<Camera>();
			}
		}
		private void Update () 
		{
			// Positioning is skipped while the reference, camera or RectTransform is missing, for
			// example when no CameraController exists.
			if (worldRef && _targetCamera && _rt)
			{
				Vector2 viewportPosition = _targetCamera.WorldToScreenPoint(worldRef.position);
				float xPos = viewportPosition.x;
				float yPos = viewportPosition.y;

				if (_canvas)
				{
					// Without a canvas, the raw pixel values are used.
					xPos = (viewportPosition.x / _canvas.scaleFactor);
					yPos = (viewportPosition.y / _canvas.scaleFactor);
				}

				Vector2 screenPos = new Vector2(xPos, yPos);

				_rt.anchoredPosition = screenPos;
			}
		}

		public void Show(bool show)
		{
			if (_cg)
			{
				_cg.alpha = show ? 1 : 0;
			}
		}
	}
}
