/*
 * A screen-space life bar that follows a player. Construct must run first: it stores the player,
 * settings and camera, applies startScale, subscribes to Death and LifeChanged, and hides the bar
 * through CanvasGroup alpha. Update then places the bar at the player's projected screen point and
 * scales it by camera distance. Each life change refreshes the fill, shows the bar and restarts a
 * hide timer, and the player's death destroys the bar.
 */
using System.Collections;
using ZenroNix.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor.LifeBar
{
    public class UILifeBar : BaseBehaviour
    {
        public PlayerController player;
        public UILIfeBarSettings settings;
        public Camera renderCamera;
        public Image lifeBar;
        public Image lossLifeBar;
        public float hideTime;

        private RectTransform _rectTransform;
        private CanvasGroup _canvasGroup;
        private Coroutine _barHider;
        /// <summary>
        /// Set once Construct has run; until then Update returns at once, because player and
        /// settings are unset.
        /// </summary>
        private bool _shown;
        private UIManager _uiMgr;
        private Canvas _canvas;

        public void Construct(PlayerController p, UILIfeBarSettings s, Camera c)
        {
            _uiMgr = FindObjectOfType<UIManager>();

            if (_uiMgr)
            {
                _canvas = _uiMgr.GetComponent<Canvas>();
            }

            settings = s;
            player = p;
            renderCamera = c;
            // GetComponentInChildren checks this object first, so this is its own RectTransform
            // when it has one.
            _rectTransform = GetComponentInChildren<RectTransform>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _rectTransform.localScale = new Vector3(s.startScale, s.startScale, s.startScale);

            player.Death += OnPlayerDeath;
            player.LifeChanged += OnPlayerLifeChanged;

            Show(false);

            _shown = true;
        }

        private void Show(bool show)
        {
            _canvasGroup.alpha = show ? 1f : 0f;
        }

        void OnDisable()
        {
            player.Death -= OnPlayerDeath;
            player.LifeChanged -= OnPlayerLifeChanged;
        }

        void Update()
        {
            if (!_shown)
                return;

            if (renderCamera != null)
            {
                var temp = settings.offset;

                // The offset is added in world units before projection, and the resulting pixel
                // position is used directly as the anchored position.
                var offset = (Vector2) renderCamera.WorldToScreenPoint(player.transform.position + new Vector3(temp.x, temp.y));

                Vector2 newPos =
                    new Vector2(
                        offset.x,
                        offset.y);

                _rectTransform.anchoredPosition = newPos;

            }

            var distance = Vector3.Distance(renderCamera.transform.position, player.transform.position);

            var normalizedDistance =
                Utilities.Math.Normalize(distance,
                    settings.closestCameraDistance, settings.furthestCameraDistance,
                    0f, 1f);

            // Closer means larger. With minScale 0.2, a normalized distance of 1 gives 0.2, 0.5
            // gives 0.4, and 0.25 gives 0.8, which is clamped to maxScale.
            var scale = settings.minScale / normalizedDistance;

            scale = Mathf.Clamp(scale, settings.minScale, settings.maxScale);

            _rectTransform.localScale = new Vector3(scale, scale, scale);

        }


        private void OnPlayerDeath(PlayerController obj)
        {
            Destroy(gameObject);
        }

        private void OnPlayerLifeChanged(object sender, LifeChangedEventArgs e)
        {
            lifeBar.fillAmount = player.life / player.maxLife;
            Show(true);

            // Restarting the timer keeps the bar visible until hideTime after the latest change.
            if (_barHider != null)
            {
                StopCoroutine(_barHider);
                _barHider = null;
            }

            _barHider = StartCoroutine(LateHideSelf());

        }

        IEnumerator LateHideSelf()
        {
            // Real time, so slow motion does not lengthen how long the bar stays visible.
            yield return new WaitForSecondsRealtime(hideTime);

            Show(false);

            _barHider = null;
        }
    }
}
