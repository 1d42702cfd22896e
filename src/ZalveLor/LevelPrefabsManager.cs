/*
 * Ensures the game UI, main UI and main managers exist by spawning each prefab only when no object
 * carries its tag (GameUI, MainUI, MainManagers).
 */
using UnityEngine;

namespace ZalveLor
{
    public class LevelPrefabsManager : BaseBehaviour
    {
        public GameObject gameUiPrefab;

        public GameObject mainManagerPrefab;

        public GameObject mainUiPrefab;

        private bool _awoken;

        private void Awake()
        {
            var gameUiObject = GameObject.FindGameObjectWithTag("GameUI");
            var mainManagersObject = GameObject.FindGameObjectWithTag("MainManagers");
            var mainUiObject = GameObject.FindGameObjectWithTag("MainUI");

            // A scene that already has these objects gets no duplicates.
            if (gameUiObject == null)
                Instantiate(gameUiPrefab);

            if (mainUiObject == null)
                Instantiate(mainUiPrefab);

            if (mainManagersObject == null)
                Instantiate(mainManagerPrefab);
        }
    }
}
