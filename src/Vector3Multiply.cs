/// <summary>
/// Replaces the FSM vector with vector.Mul(multiplier) on entering the state and finishes at once;
/// multiplier defaults to Vector3.one.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class Vector3Multiply : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmVector3 vector;
    public HutongGames.PlayMaker.FsmVector3 multiplier;

    public override void Reset()
    {
        vector = null;
        multiplier = UnityEngine.Vector3.one;
    }

    public override void OnEnter()
    {
        vector.Value = vector.Value.Mul(multiplier.Value);
        Finish();
    }
}
