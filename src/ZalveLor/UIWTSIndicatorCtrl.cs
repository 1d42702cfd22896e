/*
 * Places a UI element each frame at the screen position of a target entity plus an offset. The
 * offset's x is mirrored when followFacing is set and the target faces left. The screen point is
 * clamped to stay the padding distance inside the screen edges, then divided by the main canvas
 * scale factor to convert pixels into canvas units. Init caches the RectTransform, canvas and
 * camera, and with no target the element stays where it is.
 */
using UnityEngine;

namespace ZalveLor
{
	public class UIWTSIndicatorCtrl : MonoBehaviour
	{
		[Header("General Settings")]
		public float horizontalPadding;

		public float verticalPadding;

		[Header("Target Settings")]
		public EntityCtrl target;

		public Vector2 offset;
		public bool followFacing;

		private bool _initialized;
		private bool _rectTransformUpdated;
		private RectTransform _rectTransform;
		private Canvas _mainCanvas;
		private Camera _mainCamera;

		private void Start()
		{
			Init();
		}

		public void Init()
		{
			// GetComponentInChildren checks this object first, so it returns this object's own
			// RectTransform when it has one.
			_rectTransform = GetComponentInChildren<RectTransform>();
			// Needs the ZenroNix UIManager instance to exist by Start for the canvas scale.
			_mainCanvas = ZenroNix.UI.UIManager.Instance.GetComponent<Canvas>();
			_mainCamera = Camera.main;
			_initialized = true;
		}

		protected void OnUpdate()
		{
			if (target == null)
				return;

			var modifiedOffset = offset;
			if (followFacing && !target.facingRight)
				modifiedOffset.x *= -1;

			var position = (Vector2)_mainCamera.WorldToScreenPoint(
				target.transform.position + new Vector3(modifiedOffset.x, modifiedOffset.y));

			// On a 1920-pixel-wide screen with padding 50 and scale factor 2, a projected x of
			// 1900 clamps to 1870 and becomes 935 canvas units.
			position.x = Mathf.Clamp(position.x, horizontalPadding, Screen.width - horizontalPadding) /
						 _mainCanvas.scaleFactor;
			position.y = Mathf.Clamp(position.y, verticalPadding, Screen.height - verticalPadding) / _mainCanvas.scaleFactor;

			// The flag limits this retry to one lookup.
			if (_rectTransform == null && !_rectTransformUpdated)
			{
				_rectTransformUpdated = true;
				_rectTransform = GetComponentInChildren<RectTransform>();
			}

			// anchoredPosition is measured from the anchors, so this lines up with the screen
			// point only when the anchor sits at the bottom-left corner of a parent that covers
			// the screen.
			_rectTransform.anchoredPosition = position;
		}

		private void Update()
		{
			OnUpdate();
		}
	}
}
