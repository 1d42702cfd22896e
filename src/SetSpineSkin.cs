/*
 * Switches the Spine skeleton found on the player or its children to the named skin, then resets
 * the slots to the setup pose so the new skin's attachments take effect.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Spine.Unity;

[ActionCategory("ZalveLor")]
public class SetSpineSkin : PlayerStateAction
{
    public FsmString skin;

    public override void Reset()
    {
        skin = null;
    }

    public override void OnEnter()
    {
        var anim = playerCtrl.GetComponentInChildren<SkeletonAnimation>();
        anim.skeleton.SetSkin(skin.Value);
        anim.skeleton.SetSlotsToSetupPose();
    }
}
