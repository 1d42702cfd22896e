/*
 * While the loading scene is active, blocks the pause menu through the UI manager and resets the
 * mixer's MasterPitch to 1. The block is lifted on disable.
 */
using ZenroNix.UI;
using UnityEngine;
using UnityEngine.Audio;

namespace ZalveLor.Levels {
    using UIManager = ZenroNix.UI.UIManager;
    public class LevelLoadingSceneManager : BaseBehaviour {
        public AudioMixer mixer;
        private UIManager _uiManager;

        private void OnEnable() {
            _uiManager = FindObjectOfType<UIManager>();
            if (_uiManager != null) {
                _uiManager.PreventPauseMenuLoading = true;
            }

            mixer.SetFloat("MasterPitch", 1f);
        }

        private void OnDisable() {
            if (_uiManager != null) {
                _uiManager.PreventPauseMenuLoading = false;
            }
        }
    }
}
