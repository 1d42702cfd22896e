/*
 * Makes the player unhittable after an optional delay, in one of two modes. Either it marks damage
 * as silent, or it clears hittable and disables the Collider of every child HitCollider. Exit
 * undoes whichever mode was used.
 */
using UnityEngine;
using ZalveLor;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class DisableHitColliders : PlayerStateAction {
	public FsmFloat delay;

	public FsmBool getDamageSilently;

	public PlayerController.Character[] characterExceptions;

	private HitCollider[] _hitControllers;
	private float _time;
	
	public override void Reset()
	{
		delay = 0;
	}
	
	public override void OnEnter()
	{
		if (getDamageSilently.Value)
		{
			_time = Time.time;
			// A positive delay waits in OnUpdate; otherwise the flag is set at once.
			if (delay.Value <= 0)
			{
				playerCtrl.getDamageSilently = true;
			}
			return;
		}

		playerCtrl.hittable = false;
		// Collected on enter and reused by OnUpdate and OnExit, so HitColliders added later are
		// not touched.
		_hitControllers = playerCtrl.GetComponentsInChildren<HitCollider>();
		// A negative delay disables the colliders, applies the exception list and finishes
		// immediately. Zero or more waits for OnUpdate.
		if(delay.Value >= 0){
			_time = Time.time;
		} else {
			SetCollidersEnabled(false);
			SetCharacterExceptions(characterExceptions);
			Finish();
		}
	}
	
	public override void OnExit(){
		if (getDamageSilently.Value)
		{
			playerCtrl.getDamageSilently = false;
			return;
		}

		playerCtrl.hittable = true;
		SetCollidersEnabled(true);
		SetCharacterExceptions(characterExceptions);
	}
	
	public override void OnUpdate(){
		if (getDamageSilently.Value)
		{
			float elapsed = Time.time - _time;
			if (elapsed >= delay.Value)
			{
				playerCtrl.getDamageSilently = true;
				Finish();
			}
			return;
		}

		// For example, entering at 5.0 with a delay of 0.5 turns the colliders off on the first
		// update at 5.5 or later.
		if(Time.time >= _time + delay.Value){
			SetCollidersEnabled(false);
			Finish();
		}
	}

	private void SetCharacterExceptions(PlayerController.Character[] characters)
	{
		foreach (var hitController in _hitControllers)
		{
			hitController.UnhittableCharacterExceptions = characters;
		}
	}

	private void SetCollidersEnabled(bool enable)
	{
		foreach (var hitController in _hitControllers)
		{
			hitController.GetComponent<Collider>().enabled = enable;
		}
	}
}
