/*
 * From entry and on every frame after, finds colliders within 2.3 units of the player. On the
 * first one carrying a BreakableWallCtrl, it stores that GameObject and sends eventIfWall.
 */
using UnityEngine;

namespace ZalveLor
{
    public class SenseBreakableWall : PlayerStateAction
    {
        public HutongGames.PlayMaker.FsmEvent eventIfWall;
        public HutongGames.PlayMaker.FsmGameObject saveInstance;

        public override void OnEnter()
        {
            CheckWall();
        }

        public override void OnUpdate()
        {
            CheckWall();
        }

        void CheckWall()
        {
            var overlapSphere = Physics.OverlapSphere(playerCtrl.transform.position, 2.3f);

            // OverlapSphere returns colliders in no set order, so with two walls in range either
            // may be stored.
            foreach (var col in overlapSphere)
            {
                var wall = col.GetComponent<BreakableWallCtrl>();
                if (wall != null)
                {
                    saveInstance.Value = col.gameObject;
                    Fsm.Event(eventIfWall);
                    break;
                }
            }
        }
    }
}
