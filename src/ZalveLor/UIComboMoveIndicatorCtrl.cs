/*
 * A world-to-screen indicator that, each time it starts showing, writes a random sentence from its
 * ComboSentencesCollection into its child Text. The Text and the parent manager are looked up in
 * Start, and looked up again at most once in StartShowing if they are still missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
	public class UIComboMoveIndicatorCtrl : UIAnimatedWTSIndicatorCtrl
	{
		private Text _sentence;
		private UIComboIndicatorsManager _manager;
		private bool _sentenceInitialized;
		private bool _managerInitialized;
		public ComboSentencesCollection ComboSentencesCollection { get; set; }

		public Vector2 Offset
		{
			set => offset = value;
		}

		private void Start()
		{
			Init();
		}

		public void Init()
		{
			_sentence = GetComponentInChildren<Text>();
			_manager = GetComponentInParent<UIComboIndicatorsManager>();
		}

		public override void StartShowing()
		{
			base.StartShowing();

			// The flag limits the retry to a single lookup, so a missing Text is not searched for
			// on every show.
			if (_sentence == null && !_sentenceInitialized)
			{
				_sentenceInitialized = true;
				_sentence = GetComponentInChildren<Text>();
			}

			if (_manager == null && !_managerInitialized)
			{
				_managerInitialized = true;
				_manager = GetComponentInParent<UIComboIndicatorsManager>();
			}

			// The sentence comes from the ComboSentencesCollection property, which must be
			// assigned before the first show.
			_sentence.text = ComboSentencesCollection.GetRandomSentence();
		}
	}
}
