/*
 * Draws a full-screen immediate-mode tint whose alpha Update moves toward 0 or 1. FadeToColor and
 * FadeToTransparent only set the direction, the target and the step length. IsFading turns false
 * once alpha lands exactly on the target.
 */
using UnityEngine;

namespace ZalveLor
{
    public class ScreenFader : BaseBehaviour
    {
        public Color fadeColor = new Color(0.0F, 0.0F, 0.0F, 0.0F);

        private Texture2D fadeTexture;
        private Rect fadeRect;
        public float fadeSpeed = 0.3F;
        public float defaultFadeSpeed = 0.3F;
        private float fadeDirection = -1.0f;
        private float fadeEndValue;

        public bool IsFading { get { return fadeColor.a != fadeEndValue; } }

        void Awake()
        {
            fadeTexture = new Texture2D(0, 0);
            fadeRect = new Rect(0, 0, Screen.width, Screen.height);
        }

        void Update()
        {
            if (IsFading)
            {
                // Each frame adds fixedDeltaTime / fadeSpeed. With fixedDeltaTime 0.02 and
                // fadeSpeed 0.3, alpha moves about 0.067 per rendered frame and goes from 0 to 1
                // in about 15 frames. Clamp01 makes it land exactly on 0 or 1, which ends the !=
                // test in IsFading.
                fadeColor.a =
                    Mathf.Clamp01(
                        fadeColor.a + ((Time.fixedDeltaTime / fadeSpeed) * fadeDirection));
            }
        }

        void OnGUI()
        {
            GUI.color = fadeColor;
            GUI.DrawTexture(fadeRect, fadeTexture);
        }

        public void FadeToColor(float? fadeSpeed = null)
        {
            if (fadeSpeed != null) this.fadeSpeed = fadeSpeed.GetValueOrDefault(); else this.fadeSpeed = defaultFadeSpeed;

            fadeDirection = 1;
            fadeEndValue = 1;
        }

        public void FadeToTransparent(float? fadeSpeed = null)
        {
            if (fadeSpeed != null) this.fadeSpeed = fadeSpeed.GetValueOrDefault(); else this.fadeSpeed = defaultFadeSpeed;

            fadeDirection = -1;
            fadeEndValue = 0;
        }
    }
}
