/*
 * Sets gateColor from the player's Spine skeleton and then finishes. It uses metalRhinoColor when
 * the initial skin name contains "metal" in any letter case, and rhinoColor otherwise.
 */
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;

[ActionCategory("ZalveLor/Gate")]
public class GetGateColor: FsmStateAction {

    [CheckForComponent(typeof(PlayerController))]
    [UIHint(UIHint.Variable)] 
    public FsmGameObject player;

    public FsmColor rhinoColor;
    public FsmColor metalRhinoColor;

    [UIHint(UIHint.Variable)]
    public FsmColor gateColor;
    
    public override void Reset() {
        rhinoColor = Color.blue;
        metalRhinoColor = Color.red;
        gateColor = null;
    }

    public override void OnEnter() {
        PlayerController playerCtrl = player.Value.GetComponent<PlayerController>();
        SkeletonAnimation skeleton = playerCtrl.GetComponentInChildren<SkeletonAnimation>();
        // ToLower makes the test ignore case, so an initial skin named "Rhino_METAL" counts as
        // metal.
        bool isMetalRhino = skeleton.initialSkinName.ToLower().Contains("metal");
        gateColor.Value = isMetalRhino ? metalRhinoColor.Value : rhinoColor.Value;
        Finish();
    }
}
