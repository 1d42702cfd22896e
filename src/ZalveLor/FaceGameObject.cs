using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Given a game object (that has a player controller), have it faces an other game object, to the left or right.
    /// </summary>
    public class FaceGameObject : PlayerStateAction
    {
        /// <summary>
        /// facer must carry a PlayerController; it turns towards target once.
        /// </summary>
        [CheckForComponent(typeof(GameObject))]
        public FsmOwnerDefault facer;
        public FsmGameObject target;

        PlayerController _facer;


        public override void OnEnter()
        {
            _facer = Fsm.GetOwnerDefaultTarget(facer).GetComponent<PlayerController>();
            if (_facer == null)
            {
                Debug.LogError(LogTag + "PlayerController needed here!");
                Finish();
                return;
            }
            // target must hold an object; equal x faces left.
            _facer.facingRight = target.Value.transform.position.x > _facer.transform.position.x;
            Finish();
        }
    }
}
