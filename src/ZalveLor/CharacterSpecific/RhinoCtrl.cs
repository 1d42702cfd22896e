/*
 * Turns the player's input controller off while the standalone UI menu scene is loaded, and back
 * on when that scene unloads. The handlers sit on static SceneManager events, so they are attached
 * in OnEnable and removed in OnDisable. Any load or unload that happens while this component is
 * disabled is not seen.
 */
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;

namespace ZalveLor.CharacterSpecific
{
    using SceneManager = UnityEngine.SceneManagement.SceneManager;
    public class RhinoCtrl : PlayerBehaviour
    {
        public bool isInAudioLowpassArea;

        public bool isInVolumeFadeArea;

        private void OnEnable() {
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void OnDisable() {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            if (scene.name == Scenes.UI_Menu_Standalone) {
                PlayerCtrl.inputCtrl.enabled = false;
            }
        }

        private void OnSceneUnloaded(Scene scene) {
            if (scene.name == Scenes.UI_Menu_Standalone) {
                PlayerCtrl.inputCtrl.enabled = true;
            }
        }

    }
}
