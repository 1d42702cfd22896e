using HutongGames.PlayMaker;
using ZalveLor;
using UnityEngine;

/// <summary>
/// Temporarily disables kicks from other players when assigned to a player's state
/// </summary>
public class Stunned : PlayerStateAction
{
    /// <summary>
    /// The flag is cleared in OnExit, so it stays true only while this state is active.
    /// </summary>
    public override void OnEnter()
    {
        playerCtrl.stunned = true;
    }

    public override void OnExit()
    {
        playerCtrl.stunned = false;
    }
}
