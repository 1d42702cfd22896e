/*
 * Defines a ScriptableObject that holds life-bar offset, scale and distance settings. It also
 * defines a player component that, when enabled, instantiates the life bar prefab under the canvas
 * tagged "GameUICanvas". That component then calls Construct on the bar with its PlayerCtrl, the
 * settings and the camera found under CameraController.
 */
using ZalveLor.LifeBar;
using UnityEngine;

namespace ZalveLor.LifeBar
{

    [CreateAssetMenu(menuName = "ZalveLor/UI/Life Bar Settings", fileName = "NewLifeBarSettings")]
    public class UILIfeBarSettings : ScriptableObject
    {
        public Vector2 offset;
        public float startScale;
        public float minScale;
        public float maxScale;
        public float closestCameraDistance;
        public float furthestCameraDistance;

        /// <summary>
        /// Unity runs Reset when the asset is created or reset in the editor. The defaults give
        /// scale limits of 0.2 to 0.4 over camera distances of 5 to 11.
        /// </summary>
        void Reset()
        {
            startScale = 1;
            minScale = 0.2f;
            maxScale = 0.4f;
            closestCameraDistance = 5;
            furthestCameraDistance = 11;
        }
    }

    public class UILifeBarSpawner : PlayerBehaviour
    {
        public GameObject uiLifebarPrefab;
        public UILIfeBarSettings settings;

        private Canvas _mainCanvas;

        void OnEnable()
        {
            var uiManager = GameObject.FindGameObjectWithTag("GameUICanvas");

            // With no tagged object or no Canvas on it, no bar is spawned.
            if (uiManager == null)
                return;

            _mainCanvas = uiManager.GetComponent<Canvas>();

            if (_mainCanvas == null)
                return;

            var cameraCtrl = FindObjectOfType<CameraController>();

            // The search includes the CameraController's own object as well as its children.
            var renderCamera = cameraCtrl.GetComponentInChildren<Camera>();

            // Each enable spawns a new bar, and the bar destroys itself when the player dies.
            var lifeBarObj = Instantiate(uiLifebarPrefab, _mainCanvas.transform);

            var lifeBar = lifeBarObj.GetComponent<UILifeBar>();

            lifeBar.Construct(PlayerCtrl, settings, renderCamera);
        }
    }
}
