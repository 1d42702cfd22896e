/*
 * Stops a player's approach when the sibling FsmCtrl switches to its ReactionsFsm. Horizontal
 * velocity is zeroed while vertical speed is kept, and the approaching flag is cleared. Switches
 * to any other FSM, or switches that happen while the player is not approaching, change nothing.
 */
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(FsmCtrl))]
    public class ApproachListenerCtrl : BaseBehaviour
    {
        private FsmCtrl _fsmCtrl;
        private PlayerController _player;

        private void Awake()
        {
            _fsmCtrl = GetComponent<FsmCtrl>();
            _player = GetComponentInParent<PlayerController>();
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
            if (e.newFsm != _fsmCtrl.ReactionsFsm || !_player.approaching)
            {
                return;
            }

            var velocity = _player.rigidbody.velocity;
            velocity.x = 0;
            velocity.z = 0;
            _player.rigidbody.velocity = velocity;

            _player.approaching = false;
        }
    }
}
