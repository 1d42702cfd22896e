/*
 * Chooses the run or jog animation, its speed, the velocity multiplier, the step sound delay and
 * the punch animation names for the player's current form and dash state. Each choice is written
 * into FSM variables for the rest of the state to use. The version named "Normal" uses the wounded
 * set. Other versions use a weapon-specific animation when a fatality weapon is equipped, and the
 * plain run or jog otherwise. The work runs once on entry, and the action does not finish itself.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class SetRunMode : PlayerStateAction
    {
        public FsmString runAnimationName;
        /// <summary>
        /// Initialised to 1 so the animation plays at normal speed unless set otherwise.
        /// </summary>
        public FsmFloat runAnimationSpeed = 1;

        public FsmString jogAnimationName;
        public FsmFloat jogAnimationSpeed = 1;

        public FsmString woundedRunAnimationName;
        public FsmFloat woundedRunAnimationSpeed = 1;

        public FsmString woundedJogAnimationName;
        public FsmFloat woundedJogAnimationSpeed = 1;

        public FsmString currentRunAnimationVariable;
        public FsmFloat currentRunAnimationSpeedVariable;

        public FsmVector3 runMultiplier;
        public FsmVector3 jogMultiplier;

        public FsmVector3 woundedRunMultiplier;
        public FsmVector3 woundedJogMultiplier;

        public FsmVector3 currentMultiplierVariable;

        public FsmString runToPunchAnimationName;
        public FsmString jogToPunchAnimationName;

        public FsmString currentPunchAnimationName;

        public FsmString runPunchAfterAnimationName;
        public FsmString jogPunchAfterAnimationName;

        public FsmString currentPunchAfterAnimationVariable;

        [Header("Fatality Weapon Wielding")]
        public FsmString fleshLegJogAnimationName;
        public FsmString sheepArmJogAnimationName;
        public FsmString ratKatanaAnimationName;
        public FsmString ramHeadJogAnimationName;

        public FsmEvent jogToPunchEvent;
        public FsmEvent runToPunchEvent;

        public float woundedJogSoundDelay;
        public float woundedRunSoundDelay;

        public float normalJogSoundDelay;
        public float normalRunSoundDelay;
        public FsmFloat storeSoundDelay;

        public override void OnEnter()
        {
            SetCurrentRunMode();
        }

        /// <summary>
        /// When forcePlayAnimations is true, the chosen animation is also played at once through
        /// the animation controller.
        /// </summary>
        void SetCurrentRunMode(bool forcePlayAnimations = false)
        {
            if (playerCtrl.GetCurrentPlayerVersion().versionName == "Normal")
            {
                // Example: "Normal" with the dash active gives woundedRunAnimationName,
                // woundedRunAnimationSpeed, woundedRunMultiplier and woundedRunSoundDelay.
                currentRunAnimationVariable.Value = playerCtrl.DashCtrl.DashActive ? woundedRunAnimationName.Value : woundedJogAnimationName.Value;
                currentRunAnimationSpeedVariable.Value = playerCtrl.DashCtrl.DashActive ? woundedRunAnimationSpeed.Value : woundedJogAnimationSpeed.Value;
                currentMultiplierVariable.Value = playerCtrl.DashCtrl.DashActive ? woundedRunMultiplier.Value : woundedJogMultiplier.Value;
                storeSoundDelay.Value = playerCtrl.DashCtrl.DashActive ? woundedRunSoundDelay : woundedJogSoundDelay;
            }
            else
            {
                bool hasFatalityWeaponEquipped = (playerCtrl.FatalityWeaponSlot.GetCurrentWeapon() != null);

                if (hasFatalityWeaponEquipped)
                {
                    var currentFatalityWeaponCtrl = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon();
                    IGenericFatalityWeapon currentWeapon = currentFatalityWeaponCtrl;

                    // Only the animation name depends on the weapon type here; a type outside
                    // these four leaves it unchanged. The weapon is told to jog whatever the dash
                    // state.
                    switch (currentFatalityWeaponCtrl.type)
                    {

                        case FatalityWeaponType.FleshLeg:
                            currentRunAnimationVariable.Value = fleshLegJogAnimationName.Value;
                            break;
                        case FatalityWeaponType.RamHead:
                            currentRunAnimationVariable.Value = ramHeadJogAnimationName.Value;
                            break;
                        case FatalityWeaponType.RatKatana:
                            currentRunAnimationVariable.Value = ratKatanaAnimationName.Value;
                            break;
                        case FatalityWeaponType.SheepArms:
                            currentRunAnimationVariable.Value = sheepArmJogAnimationName.Value;
                            break;
                    }
                    if (currentWeapon != null)
                    {
                        currentWeapon.Jog();
                    }

                    // With a weapon equipped, the normal jog delay is used whether or not the dash
                    // is active.
                    storeSoundDelay.Value = normalJogSoundDelay;
                }
                else
                {
                    currentRunAnimationVariable.Value = playerCtrl.DashCtrl.DashActive ? runAnimationName.Value : jogAnimationName.Value;
                    currentRunAnimationSpeedVariable.Value = playerCtrl.DashCtrl.DashActive ? runAnimationSpeed.Value : jogAnimationSpeed.Value;
                    storeSoundDelay.Value = playerCtrl.DashCtrl.DashActive ? normalRunSoundDelay : normalJogSoundDelay;
                }

                // Set after either branch, so players holding a weapon also get the run or jog
                // speed and multiplier chosen by dash state. For players without a weapon, this
                // matches what was just written.
                currentRunAnimationSpeedVariable.Value = playerCtrl.DashCtrl.DashActive ? runAnimationSpeed.Value : jogAnimationSpeed.Value;
                currentMultiplierVariable.Value = playerCtrl.DashCtrl.DashActive ? runMultiplier.Value : jogMultiplier.Value;
            }

            // The punch names depend only on dash state and are set for every version.
            currentPunchAnimationName.Value = playerCtrl.DashCtrl.DashActive ? runToPunchAnimationName.Value : jogToPunchAnimationName.Value;
            currentPunchAfterAnimationVariable.Value = playerCtrl.DashCtrl.DashActive ? runPunchAfterAnimationName.Value : jogPunchAfterAnimationName.Value;

            if (forcePlayAnimations)
            {
                playerCtrl.AnimationCtrl.setAnimation(currentRunAnimationVariable.Value);
            }
        }
    }
}
