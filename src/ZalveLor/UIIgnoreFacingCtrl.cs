/*
 * Keeps a UI element under a PlayerController mirrored to match the player's facing. The starting
 * x scale is stored in Awake and reapplied, negated when the player faces left, in Start and on
 * every FacingChanged event raised while the component is enabled. With ignore off, facing changes
 * leave the scale alone, although Start still applies it once.
 */
using UnityEngine;

namespace ZalveLor
{
	public class UIIgnoreFacingCtrl : MonoBehaviour
	{
		public bool ignore = true;
		public bool debug;

		private PlayerController _player;
		private RectTransform _rectTransform;
		private float _startXScale;

		private void Awake()
		{
			_player = GetComponentInParent<PlayerController>();

			if (_player == null)
				Debug.LogError("UIIgnoreFacingCtrl - PlayerController is needed.");

			_rectTransform = GetComponent<RectTransform>();

			if (_rectTransform == null)
			{
				Debug.LogError("UIIgnoreFacingCtrl - RectTransform is needed");
				return;
			}

			// Storing the original scale once means flips alternate between two fixed values
			// instead of compounding: a starting x of 2 gives 2 when facing right and -2 when
			// facing left, however many times the player turns.
			_startXScale = _rectTransform.localScale.x;
		}

		private void Start()
		{
			SetScale();
		}

		private void OnEnable()
		{
			_player.FacingChanged += OnFacingChanged;
		}

		private void OnDisable()
		{
			_player.FacingChanged -= OnFacingChanged;
		}

		private void OnFacingChanged(object sender, System.EventArgs e)
		{
			if (debug)
				Debug.Log("Facing Changed");

			// The debug log above still runs when ignore is off; only the rescale is skipped.
			if (!ignore)
				return;

			SetScale();
		}

		private void SetScale()
		{
			float newXScale;

			if (_player.facingRight)
				newXScale = _startXScale;
			else
				newXScale = _startXScale * -1;

			// Only x changes; y and z are read back from the current scale so they are kept.
			_rectTransform.localScale = new Vector3(newXScale, _rectTransform.localScale.y, _rectTransform.localScale.z);
		}
	}
}
