/*
 * Releases the TargetLock held in target, if there is one, and clears the variable so a later pass
 * cannot release it again. It then finishes at once.
 */
using HutongGames.PlayMaker;

using ZalveLor;



[ActionCategory("ZalveLor/AI")]
public class AIReleaseTarget : AIPlayerStateAction
{
	[ObjectType(typeof(TargetLock))]
	public FsmObject target;

	override public void Reset ()
	{
		target = null;
	}

	override public void OnEnter ()
	{
		if (target.Value != null)
		{
			var tl = (target.Value as TargetLock);
			tl.release();

			target.Value = null;
		}

		Finish ();
	}
}
