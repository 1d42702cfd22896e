using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class OrientTowards : PlayerStateAction
    {
        public FsmGameObject otherPlayer;
        public Vector3 targetVector;
        public AdjustDirectionWhenHit.EDirection direction = AdjustDirectionWhenHit.EDirection.TOWARDS_ATTACKER;
        public override void OnEnter()
        {
            Vector3 otherPos = otherPlayer.Value.transform.position;
            Vector3 playerPos = playerCtrl.transform.position;
            
            // Mathf.Sign returns 1 at 0, so equal x counts as this player being to the right.
            float sign = Mathf.Sign(playerPos.x - otherPos.x);
            if (direction == AdjustDirectionWhenHit.EDirection.TOWARDS_ATTACKER)
            {
                // Flips the stored x in place, so each entry flips it again based on the last
                // value rather than the inspector value.
                targetVector.x = sign < 0 ? -targetVector.x : targetVector.x;
            }
            else
            {
                targetVector.x = sign < 0 ? targetVector.x : -targetVector.x;
            }
        }
    }
}
