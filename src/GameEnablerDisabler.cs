/// <summary>
/// Carries an Enable or Disable choice in whatToDo; on entry it simply finishes.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class GameEnablerDisabler : PlayerStateAction
{
	public enum EnableDisable
	{
		Enable,
		Disable
	}

	public EnableDisable whatToDo;

	public override void OnEnter()
	{
		Finish();
	}
}
