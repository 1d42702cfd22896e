/*
 * Awake caches the HitController and HitColliders under the parent PlayerController, and OnEnable
 * and OnDisable attach and detach the hit handler. When a Rhino offender deals positive damage, a
 * combo move worth 3 is added to that offender's ComboController. OnAfterHitReceived does the same
 * with the hit's damage as reward.
 */
using UnityEngine;

namespace ZalveLor
{
	//this utility script is not necessary
	//but it facilitates the implementation of combos
	//without it, the same line of code would be used several times
	public class ComboRegistrationCtrl : MonoBehaviour
	{
		private PlayerController _playerCtrl;
		private HitCollider[] _hitListeners;
		private HitController _hitController;

		private void Awake()
		{
			_playerCtrl = GetComponentInParent<PlayerController>();
			_hitListeners = _playerCtrl.GetComponentsInChildren<HitCollider>();

			_hitController = _playerCtrl.GetComponentInChildren<HitController>();
		}

		private void OnEnable()
		{
			// Awake runs before OnEnable, so _hitController is already set here.
			_hitController.Hit +=  OnHitControllerHit;
		}

		private void OnDisable()
		{
			_hitController.Hit -= OnHitControllerHit;
		}

		private void OnHitControllerHit(object sender, HitEventArgs e)
		{
			PlayerController pc = e.offender;
			if(pc == null)
			{
				Debug.Log("ComboRegController - playercontroller is null");
				return;
			}

			if(pc.character == PlayerController.Character.Rhino && e.damage > 0)
			{
				ComboController dostCombo = e.offender.GetComponentInChildren<ComboController>();
				if(dostCombo != null)
				{
					// A new ComboMoveType is created for every hit, with its reward fixed at 3
					// whatever the damage.
					ComboMoveType moveType = ScriptableObject.CreateInstance<ComboMoveType>();
					moveType.reward = 3f;

					dostCombo.AddMove(new ComboController.ComboMove(moveType), pc);
				}
			}
		}

		private void OnAfterHitReceived(object sender, HitDetectedEventArgs e)
        {
            if(e.offender.character == PlayerController.Character.Rhino)
            {
                ComboController dostCombo = e.offender.GetComponentInChildren<ComboController>();
                if(dostCombo != null)
                {
                    ComboMoveType moveType = ScriptableObject.CreateInstance<ComboMoveType>();
                    // The reward follows the hit's damage, passed through an int cast.
                    moveType.reward = (int)e.data.damage;

                    dostCombo.AddMove(new ComboController.ComboMove(moveType), e.offender);
                }
            }
        }
	}
}
