/*
 * Replaces reactionName in place with the reaction that ReactionMap returns for the player's
 * character, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class MapReaction : PlayerStateAction
{
    public FsmString reactionName; // in/out

    public override void OnEnter()
    {
        reactionName.Value = ZalveLor.ReactionMap.get(playerCtrl.character, reactionName.Value);
        Finish();
    }
}
