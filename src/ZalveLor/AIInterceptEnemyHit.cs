/*
 * While active, listens for hits about to land on the AI's current target and sends interceptEvent
 * when the incoming trigger's bounds overlap any of this AI's own hit colliders.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/AI")]
    public class AIInterceptEnemyHit : AIPlayerStateAction
    {
        public FsmEvent interceptEvent;

        PlayerController targetPlayerCtrl;

        public override void Reset()
        {
            interceptEvent = null;
        }

        public override void OnEnter()
        {
            // Stored so that OnExit unsubscribes from the same player even if the target changes
            // meanwhile.
            targetPlayerCtrl = aiTargetCtrl.currTarget != null ? aiTargetCtrl.currTarget.targetPlayer : null;

            if(targetPlayerCtrl != null)
                targetPlayerCtrl.BeforeHit += onBeforeHit;
        }

        public override void OnExit()
        {
            if (targetPlayerCtrl != null)
                targetPlayerCtrl.BeforeHit -= onBeforeHit;
        }

        void onBeforeHit(object sender, global::HitEventArgs e)
        {
            Collider c = e.trigger.GetComponent<Collider>();

            // A disabled collider reports empty bounds, so it is enabled just long enough to read
            // them and then restored to its previous state.
            var enabled = c.enabled;
            c.enabled = true;

            Bounds hitBounds = c.bounds;

            c.enabled = enabled;

            HitCollider[] hcs = playerCtrl.GetComponentsInChildren<HitCollider>();
            foreach (var hc in hcs)
            {
                // The event is sent once per overlapping collider, so two overlaps send it twice.
                if (hitBounds.Intersects(hc.GetComponent<Collider>().bounds))
                    Fsm.Event(interceptEvent);
            }
            
        }
    }
}
