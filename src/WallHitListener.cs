/*
 * Reports contact with walls: any collision object tagged Wall or carrying a WallCtrl is stored in
 * the wall variable, and wallHitEvent is raised if it is set.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class WallHitListener : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmEvent wallHitEvent;

    public HutongGames.PlayMaker.FsmGameObject wall;

    public override void Reset()
    {
        wallHitEvent = null;
        wall = null;
    }

    public override void Awake()
    {
        // Collision callbacks reach this action only after these flags are enabled on its FSM.
        Fsm.HandleCollisionEnter = true;
        Fsm.HandleCollisionStay = true;
        Fsm.HandleCollisionExit = true;
    }

    public override void DoCollisionEnter(Collision collisionInfo)
    {
        checkWallHit(collisionInfo.gameObject);
    }

    public override void DoCollisionStay(Collision collisionInfo)
    {
        // Stay repeats the check on each physics step while the objects touch, so the event can be
        // raised many times.
        checkWallHit(collisionInfo.gameObject);
    }

    private void checkWallHit(GameObject gameObject)
    {
        var wallCtrl = gameObject.GetComponent<ZalveLor.WallCtrl>();
        if (gameObject.CompareTag(ZalveLor.Tags.Wall) || wallCtrl != null)
        {
            wall.Value = gameObject;
            if (wallHitEvent != null)
            {
                Fsm.Event(wallHitEvent);
            }
        }
    }
}
