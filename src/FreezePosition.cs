/// <summary>
/// Locks the selected position axes of the owning player's rigidbody while the state is active.
/// OnEnter ORs in the FreezePosition flag for each enabled axis, and OnExit clears those same
/// flags. Other constraint bits are left as they were.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class FreezePosition : PlayerStateAction
{
	public HutongGames.PlayMaker.FsmBool x;

	public HutongGames.PlayMaker.FsmBool y;

	public HutongGames.PlayMaker.FsmBool z;

	public override void Reset()
	{
		x = false;
		y = false;
		z = false;
	}

	public override void OnEnter()
	{
		if (playerCtrl != null)
		{
			if (x.Value)
			{
				playerCtrl.rigidbody.constraints |= UnityEngine.RigidbodyConstraints.FreezePositionX;
			}
			if (y.Value)
			{
				playerCtrl.rigidbody.constraints |= UnityEngine.RigidbodyConstraints.FreezePositionY;
			}
			if (z.Value)
			{
				playerCtrl.rigidbody.constraints |= UnityEngine.RigidbodyConstraints.FreezePositionZ;
			}
		}
	}

	/// <summary>
	/// Uses the x, y and z values as read now, so an axis that was already frozen before this state
	/// began is unfrozen here as well.
	/// </summary>
	public override void OnExit()
	{
		if (playerCtrl != null)
		{
			if (x.Value)
			{
				playerCtrl.rigidbody.constraints &= ~UnityEngine.RigidbodyConstraints.FreezePositionX;
			}
			if (y.Value)
			{
				playerCtrl.rigidbody.constraints &= ~UnityEngine.RigidbodyConstraints.FreezePositionY;
			}
			if (z.Value)
			{
				playerCtrl.rigidbody.constraints &= ~UnityEngine.RigidbodyConstraints.FreezePositionZ;
			}
		}
	}
}
