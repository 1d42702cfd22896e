/*
 * Tracks whether the player is touching an edge. Trigger enter and stay record a collider tagged
 * Edge that lies in front of the player into edge and send onEdgeEvent. Trigger exit from that
 * same object clears edge and sends offEdgeEvent.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class EdgeListener : PlayerStateAction
{
    public FsmEvent onEdgeEvent;
    public FsmEvent offEdgeEvent;
    public FsmGameObject edge;

    public override void Reset()
    {
        onEdgeEvent = null;
        offEdgeEvent = null;
        edge = null;
    }

    public override void Awake()
    {
        // Without these flags the FSM does not route trigger callbacks to this action.
        Fsm.HandleTriggerEnter = true;
        Fsm.HandleTriggerStay = true;
        Fsm.HandleTriggerExit = true;
    }

    public override void DoTriggerEnter(Collider other)
    {
        checkOnWall(other);
    }

    public override void DoTriggerStay(Collider other)
    {
        checkOnWall(other);
    }

    public override void DoTriggerExit(Collider other)
    {
        checkOffWall(other);
    }

    void checkOnWall(Collider other)
    {
        // While edge holds an object, further edges are ignored until exit clears it.
        if (other.CompareTag("Edge") && edge.Value == null && isInFront(other))
        {
            edge.Value = other.gameObject;
            if (onEdgeEvent != null)
            {
                Fsm.Event(onEdgeEvent);
            }
        }
    }

    void checkOffWall(Collider other)
    {
        if (edge.Value != null && other.gameObject == edge.Value)
        {
            edge.Value = null;
            if (offEdgeEvent != null)
            {
                Fsm.Event(offEdgeEvent);
            }
        }
    }

    bool isInFront(Collider other)
    {
        var diff = other.transform.position.x - playerCtrl.transform.position.x;
        // True when the edge's side matches the facing: edge at x 5 and player at x 3 facing right
        // gives diff 2, so true; equal x counts as in front only when facing left.
        var isInFront = !((diff > 0) ^ playerCtrl.facingRight);
        return isInFront;
    }
}
