/*
 * Turns the player to face away from a target's collider center (LookAway) or toward it
 * (LookTowards), comparing x positions and then finishing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategoryAttribute("ZalveLor")]
public class LookAway : PlayerStateAction
{
    [CheckForComponent(typeof(Collider))]
    public FsmGameObject target;

    public override void OnEnter()
    {
        if (target.Value == null)
        {
            Debug.LogError(LogTag + "target.Value was null, aborting.");
            Finish();
            return;
        }

        Collider c = target.Value.GetComponent<Collider>();
        if (c == null)
        {
            Debug.LogError(LogTag + "Collider was null, aborting.");
            Finish();
            return;
        }

        // With the target center at x 3 and the player at x 1, distanceX is 2, so LookAway faces
        // left and LookTowards faces right. A distance of exactly 0 keeps the current facing.
        float distanceX = c.bounds.center.x - playerCtrl.transform.position.x;
        if (distanceX != 0)
        {
            playerCtrl.facingRight = distanceX < 0f;
        }
        Finish();
    }
}

namespace ZalveLor
{
    public class LookTowards : PlayerStateAction
    {
        [CheckForComponent(typeof(Collider))]
        public FsmGameObject target;

        public override void OnEnter()
        {
            Collider c = target.Value.GetComponent<Collider>();
            float distanceX = c.bounds.center.x - playerCtrl.transform.position.x;
            if (distanceX != 0)
            {
                playerCtrl.facingRight = distanceX > 0f;
            }
            Finish();
        }
    }
} // namespace ZalveLor
