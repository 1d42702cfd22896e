/*
 * On entry, snaps the player horizontally to a set distance from the wall it faces, then finishes.
 * If no wall is found within 1.2 units, the position is left unchanged.
 */
using UnityEngine;

namespace ZalveLor
{
    public class WallJumpSetWallDistance : PlayerStateAction
    {
        public HutongGames.PlayMaker.FsmFloat distance;
        public HutongGames.PlayMaker.FsmVector3 rayStartOffset;

        public override void Reset()
        {
            distance = 0.05f;
        }

        public override void OnEnter()
        {
            var rays = Physics.RaycastAll(playerCtrl.transform.position + rayStartOffset.Value, playerCtrl.facingRight ? playerCtrl.transform.right : -playerCtrl.transform.right, 1.2f);
            Vector3? hit = null;
            // RaycastAll returns hits in no set order, so the chosen hit is the first matching one
            // in the array, which may not be the nearest.
            foreach (var ray in rays)
            {
                var wallCtrl = ray.transform.GetComponent<WallCtrl>();
                var isWall = ray.collider.gameObject.CompareTag(Tags.Wall);
                if (wallCtrl != null || isWall)
                {
                    hit = ray.point;
                    break;
                }
            }

            if (hit != null)
            {
                var pos = playerCtrl.transform.position;
                // Only x moves: facing right, with a hit at x 10 and distance 0.05, puts the
                // player at 9.95, and facing left gives 10.05.
                pos.x = hit.Value.x + (distance.Value * (playerCtrl.facingRight ? -1 : 1));
                playerCtrl.transform.position = pos;
            }
            Finish();
        }
    }
}
