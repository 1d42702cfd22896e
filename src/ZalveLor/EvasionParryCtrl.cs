/*
 * When the FsmCtrl on this object or its children switches into its reactions FSM, turns off slow
 * motion and the camera's first zoom step. Both managers are found scene-wide at that moment
 * rather than cached. A missing one is logged as an error, while the other is still handled.
 */
using UnityEngine;

namespace ZalveLor
{
    public class EvasionParryCtrl : MonoBehaviour
    {
        private FsmCtrl _fsmCtrl;

        private void Awake()
        {
            // GetComponentInChildren also checks this GameObject itself.
            _fsmCtrl = GetComponentInChildren<FsmCtrl>();
            if (_fsmCtrl == null)
            {
                Debug.Log("EvasionParryCtrl - FsmCtrl is null and it should not be.");
            }
        }

        private void OnEnable()
        {
            _fsmCtrl.FsmChanged += OnFsmChanged;
        }

        private void OnDisable()
        {
            _fsmCtrl.FsmChanged -= OnFsmChanged;
        }

        private void OnFsmChanged(object sender, FsmChangeEventArgs e)
        {
            if (e.newFsm == _fsmCtrl.ReactionsFsm)
            {
                var slowMotionManager = FindObjectOfType<SlowMotionManager>();
                if (slowMotionManager != null)
                    slowMotionManager.Disable(false);
                else
                    Debug.LogError("EvasionParryCtrl - slowMotionManager is null");
                
                var cameraController = FindObjectOfType<CameraController>();
                if (cameraController != null)
                    cameraController.DisableZoomStep1();
                else
                    Debug.LogError("EvasionParryCtrl - cameraController is null");
            }
        }
    }

}
