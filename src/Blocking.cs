/*
 * Marks hit colliders on the player as blocking while the state runs. It uses either every
 * HitCollider child or the single one whose position matches hitCollider. OnExit clears the flag
 * on the same set.
 */
using System.Linq;
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class Blocking : PlayerStateAction
{
	public HitCollider.Position hitCollider;
	public FsmBool allCollidersBlock;

	private HitCollider _selectedHitCollider;
	private HitCollider[] _allHitColliders;

	public override void OnEnter()
	{
		_allHitColliders = playerCtrl.GetComponentsInChildren<HitCollider>();
		// SingleOrDefault returns null when none match and throws if more than one collider has
		// this position.
		_selectedHitCollider = _allHitColliders.SingleOrDefault(controller => controller.position == hitCollider);

		if (allCollidersBlock.Value)
		{
			foreach (HitCollider collider in _allHitColliders)
				collider.isBlocking = true;
		}
		else if (_selectedHitCollider != null)
		{
			_selectedHitCollider.isBlocking = true;
		}
	}

	public override void OnExit()
	{
		// allCollidersBlock is read again here, so its value at exit decides which set is cleared.
		if (allCollidersBlock.Value)
		{
			foreach (HitCollider collider in _allHitColliders)
				collider.isBlocking = false;
		}
		else if (_selectedHitCollider != null)
		{
			_selectedHitCollider.isBlocking = false;
		}
	}
}
