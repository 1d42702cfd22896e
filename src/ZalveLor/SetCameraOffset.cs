/*
 * Replaces the camera offset while the state is active and restores the previous offset on exit.
 * The offset's x can be mirrored to match the target's facing. In story play with more than one
 * player, the action does nothing unless useInMultiplayer is set.
 */
namespace ZalveLor {
    using DefaultNamespace;
    using UnityEngine;
    using HutongGames.PlayMaker;

    public class SetCameraOffset: PlayerStateAction {
        
        public FsmOwnerDefault target;
        public FsmVector3 offset;
        public FsmBool followFacing;
        public FsmBool useInMultiplayer;

        Vector3 _oldOffset;
        CameraController _cc;
        PlayerController _target;
	
        public override void OnEnter() {
            if (!Allowed()) {
                // A null camera controller tells OnExit there is no saved offset to restore.
                _cc = null;
                Finish();
                return;
            }
            
            _target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
            
            // Example: offset (2, 1, -10) with the target facing left gives (-2, 1, -10).
            Vector3 newOffset = followFacing.Value
                ? new Vector3 {
                    x = _target.facingRight ? offset.Value.x : -offset.Value.x,
                    y = offset.Value.y,
                    z = offset.Value.z
                }
                : offset.Value;
            
            _cc = Object.FindObjectOfType<CameraController>();
            _oldOffset = _cc.offset;
            _cc.offset = newOffset;
        }

        public override void OnExit() {
            if (_cc == null) return;
            _cc.offset = _oldOffset;
        }

        private bool Allowed() {
            if (useInMultiplayer.Value) return true;
            if (StoryManager.Instance != null) {
                return (StoryManager.Instance.PlayersInGame == 1);
            }
            return true;
	    }
    
    }
}
