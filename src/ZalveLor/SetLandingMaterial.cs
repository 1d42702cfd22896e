/*
 * Swaps the main collider's physics material while the state is active and restores the saved one
 * on exit. The Rat character is skipped, so its material is never touched. OnExit repeats the
 * character check so it never writes back a material it did not save.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class SetLandingMaterial : PlayerStateAction
    {
        [ObjectType(typeof(PhysicMaterial))]
        public FsmObject physicMaterial;

        private PhysicMaterial _oldMaterial;

        public override void OnEnter()
        {
            if (playerCtrl.character == PlayerController.Character.Rat)
            {
                // Finish ends only this action; OnExit still runs when the state exits.
                Finish();
                return;
            }

            _oldMaterial = playerCtrl.MainCollider.material;
            playerCtrl.MainCollider.material = (PhysicMaterial)physicMaterial.Value;
        }

        public override void OnExit()
        {
            if (playerCtrl.character == PlayerController.Character.Rat)
                return;

            playerCtrl.MainCollider.material = _oldMaterial;
        }
    }
}
