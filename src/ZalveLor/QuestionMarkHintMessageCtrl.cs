/*
 * Shows a hint text over its background image and hides both; it starts hidden from Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    public class QuestionMarkHintMessageCtrl : BaseBehaviour
    {
        public TextMeshProUGUI contentText;
        public Image backgroundImage;

        private void Awake()
        {
            HideHint();
        }

        public void DisplayHint(string text)
        {
            // The text is set before the objects are activated, so the hint never appears with
            // stale text.
            contentText.text = text;
            backgroundImage.gameObject.SetActive(true);
            contentText.gameObject.SetActive(true);
        }

        public void HideHint()
        {
            backgroundImage.gameObject.SetActive(false);
            contentText.gameObject.SetActive(false);
        }
    }
}
