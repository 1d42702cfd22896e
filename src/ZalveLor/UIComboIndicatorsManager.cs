/*
 * Holds a ComboSentencesCollection reference set in the inspector.
 */
using UnityEngine;

namespace ZalveLor
{
	public class UIComboIndicatorsManager : MonoBehaviour
	{
		public ComboSentencesCollection sentencesCollection;
	}
}
