/*
 * Sets the sign of targetVector.x from which side of the other player this player stands on,
 * pointing toward or away from them according to direction.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class OrientTowards : PlayerStateAction
    {
        public FsmGameObject otherPlayer;
        public Vector3 targetVector;
        public AdjustDirectionWhenHit.EDirection direction = AdjustDirectionWhenHit.EDirection.TOWARDS_ATTACKER;
        private float? baseX;
        public override void OnEnter()
        {
            Vector3 otherPos = otherPlayer.Value.transform.position;
            Vector3 playerPos = playerCtrl.transform.position;
            
            // Mathf.Sign gives 1 when this player is right of the other or level with it, and -1
            // when left. For example, player x 2 and other x 5 give -1, so with a base of 3 and
            // TOWARDS_ATTACKER the X becomes -3.
            float sign = Mathf.Sign(playerPos.x - otherPos.x);
            if (baseX == null) baseX = targetVector.x;
            float x = baseX.Value;
            if (direction == AdjustDirectionWhenHit.EDirection.TOWARDS_ATTACKER)
            {
                // Sets the stored x from the inspector value on each entry, so repeated
                // entries give the same direction.
                targetVector.x = sign < 0 ? -x : x;
            }
            else
            {
                // Here the signs are reversed, so that same case yields 3.
                targetVector.x = sign < 0 ? x : -x;
            }
        }
    }
}
