/*
 * Moves the owner onto the Grabbed layer while the state is active and restores its earlier layer
 * on exit.
 */
using UnityEngine;

using HutongGames.PlayMaker;
using ZalveLor;

[ActionCategory("ZalveLor")]
public class Grabbed : PlayerStateAction
{
    int lastLayer;
    public override void OnEnter()
    {
        // Saved here so that OnExit can put it back.
        lastLayer = Owner.layer;
        Owner.layer = Layers.Grabbed;
    }

    public override void OnExit()
    {
        Owner.layer = lastLayer;
    }
}
