/*
 * Tracks whether the player stands against a wall. Collision enter and stay latch the first valid
 * wall into the wall variable and raise onWallEvent. A collision exit from that same object clears
 * it and raises offWallEvent. Each update raises offWallEvent again while no wall is held.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class WallStandListener : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmEvent onWallEvent;
    public HutongGames.PlayMaker.FsmEvent offWallEvent;
    public HutongGames.PlayMaker.FsmBool allWallTypes;
    public HutongGames.PlayMaker.FsmGameObject wall;

    public override void Reset()
    {
        onWallEvent = null;
        offWallEvent = null;
        wall = null;
    }

    public override void Awake()
    {
        Fsm.HandleCollisionEnter = true;
        Fsm.HandleCollisionStay = true;
        Fsm.HandleCollisionExit = true;
    }

    public override void OnUpdate()
    {
        if (offWallEvent != null && wall.Value == null)
        {
            Fsm.Event(offWallEvent);
        }
    }

    public override void DoCollisionEnter(Collision collisionInfo)
    {
        CheckOnWall(collisionInfo);
    }

    public override void DoCollisionStay(Collision collisionInfo)
    {
        CheckOnWall(collisionInfo);
    }

    public override void DoCollisionExit(Collision collisionInfo)
    {
        CheckOffWall(collisionInfo);
    }

    private void CheckOnWall(Collision collisionInfo)
    {
        var obj = collisionInfo.gameObject;
        // Only the first contact normal is used, and it must lie within about 37 degrees of the x
        // axis, since |dot| must exceed 0.8. A normal of (1,0,0) passes. A floor normal of (0,1,0)
        // gives 0 and fails, and (0.6,0.8,0) gives 0.6 and fails.
        var otherDir = collisionInfo.contacts[0].normal;
        var d = Vector3.Dot(otherDir, Vector3.left);
        var isDirValid = Mathf.Abs(d) > 0.8f;

        var wallCtrl = obj.GetComponent<ZalveLor.WallCtrl>();
        var isWallTag = obj.CompareTag("Wall") || obj.tag.Contains("Wall");
        var wallCtrlValid = wallCtrl != null && wallCtrl.allowWallJump;
        // && binds before ||, so a tagged wall counts only when allWallTypes is true, while a
        // WallCtrl with allowWallJump counts whatever its tag.
        var isAllWallsValid = isWallTag && allWallTypes.Value || wallCtrlValid;

        if (isAllWallsValid && isDirValid)
        {
            if (wall.Value == null)
            {
                wall.Value = obj;
                // A WallCtrl with allowWallJump false can still be latched through its tag, but
                // then no onWallEvent is raised.
                if (wallCtrl != null)
                {
                    if (wallCtrl.allowWallJump)
                    {
                        Fsm.Event(onWallEvent);
                    }
                }
                else
                {
                    Fsm.Event(onWallEvent);
                }
            }
        }
    }

    private void CheckOffWall(Collision collisionInfo)
    {
        var obj = collisionInfo.gameObject;
        if (wall.Value != null)
        {
            if (obj == wall.Value)
            {
                wall.Value = null;
                Fsm.Event(offWallEvent);
            }
        }
    }
}
