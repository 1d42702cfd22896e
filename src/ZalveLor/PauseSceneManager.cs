/*
 * Pauses the game when the pause input is pressed. It sets timeScale to 0, loads the pause menu
 * scene additively so the level stays loaded, and makes that scene the active one once Unity
 * reports it loaded.
 */
using UnityEngine.SceneManagement;

namespace ZalveLor
{
    public class PauseSceneManager : BaseBehaviour
    {
        public string pauseMenuSceneName;
        
        // Update is called once per frame
        void Update()
        {
            var pausePressed = InputManager.GetInputDown(InputManager.InputAction.Pause);
            
            if (pausePressed)
            {
                // First stop the game
                UnityEngine.Time.timeScale = 0f;
                
                // The level is stored in memory
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(pauseMenuSceneName, LoadSceneMode.Additive);

                // The handler is attached after the load call; an async load reports sceneLoaded
                // on a later frame, so the event is not missed. OnDisable detaches it.
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
            }
        }

        private void OnDisable()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // The name check ignores any other scene that loads while the handler is attached.
            if (scene.name == pauseMenuSceneName)
            {
                var loadedScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(pauseMenuSceneName);

                UnityEngine.SceneManagement.SceneManager.SetActiveScene(loadedScene);
            }
        }
    }
}
