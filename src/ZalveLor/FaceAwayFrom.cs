/*
 * On enter, turns who away from awayFrom: right when who stands at a greater x, left otherwise,
 * including equal x; it does not call Finish.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class FaceAwayFrom : PlayerStateAction
    {
        public FsmOwnerDefault who;
        public FsmOwnerDefault awayFrom;

        PlayerController _who;
        GameObject _awayFrom;

        public override void OnEnter()
        {
            _who = Fsm.GetOwnerDefaultTarget(who).GetComponent<PlayerController>();
            _awayFrom = Fsm.GetOwnerDefaultTarget(awayFrom);
            _who.facingRight = (_who.transform.position.x - _awayFrom.transform.position.x > 0);
        }
    }
}
