/*
 * Stores the GameObject of the player last hit by one of the owner's child Trigger components.
 * That trigger is either the one named triggerName, looked up once on entry, or whichever trigger
 * has the most recent lastHitTime. With everyFrame set, the action refreshes the value each update
 * instead of finishing.
 */
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class GetLastHitPlayer : PlayerStateAction
{
    public FsmGameObject target;
    public FsmBool specificTrigger;
    public FsmString triggerName;

    public FsmBool everyFrame;

    private ZalveLor.Trigger _trigger;

    public override void Reset()
    {
        target = null;
        specificTrigger = true;
        triggerName = null;
        everyFrame = false;
    }

    public override void OnEnter()
    {
        if (specificTrigger.Value)
        {
            // SingleOrDefault gives null when no child has this name and throws when more than one
            // does.
            _trigger = playerCtrl.GetComponentsInChildren<ZalveLor.Trigger>().SingleOrDefault(t => t.name == triggerName.Value);
        }
        target.Value = getTarget();

        if (!everyFrame.Value)
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        target.Value = getTarget();
    }

    GameObject getTarget()
    {
        if (specificTrigger.Value)
        {
            if (_trigger == null)
            {
                Debug.LogError("GetLastHitPlayer - trigger is null");
            }
            else if (_trigger.lastHitPlayer == null)
            {
                Debug.LogError("GetLastHitPlayer - lastHitPlayer is null");
            }
            // After logging, stores null when the trigger or its last hit player is missing.
            return (_trigger != null && _trigger.lastHitPlayer != null) ? _trigger.lastHitPlayer.gameObject : null;
        }

        // The triggers are scanned again on every call, so a newer hit on another trigger takes
        // over.
        var trigger = playerCtrl.GetComponentsInChildren<ZalveLor.Trigger>().OrderByDescending(t => t.lastHitTime).FirstOrDefault();

        return trigger != null && trigger.lastHitPlayer != null ? trigger.lastHitPlayer.gameObject : null;
    }
}
