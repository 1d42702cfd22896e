using UnityEngine;

namespace ZalveLor
{
	public class DisclaimerManager : BaseBehaviour
	{
		public GameObject disclaimerText;

		/// <summary>
		/// Always shown on Awake, whatever state the scene left it in.
		/// </summary>
		private void Awake()
        {
            // Force enabling window in case it might be disabled
            disclaimerText.SetActive(true);
		}
	}
}
