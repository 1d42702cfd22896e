/*
 * Keeps a UI element over a world Transform plus worldRefOffset each frame by projecting through
 * the camera found under the CameraController, and shows or hides it through its CanvasGroup
 * alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
	public class UIInputActionCtrl : BaseBehaviour
	{
		public Image inputImage;
		public Transform worldRef;
		public Vector3 worldRefOffset;
		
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
			if (worldRef && _targetCamera && _rt)
			{
				// WorldToScreenPoint returns screen pixels whatever the variable name says;
				// anchoredPosition is measured from the anchor.
				Vector2 viewportPosition = _targetCamera.WorldToScreenPoint(worldRef.position + worldRefOffset);
				float xPos = viewportPosition.x;
				float yPos = viewportPosition.y;

				if (_canvas)
				{
					// Dividing by scaleFactor turns pixels into canvas units: at a factor of 2, a
					// point at x 800 becomes 400.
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
