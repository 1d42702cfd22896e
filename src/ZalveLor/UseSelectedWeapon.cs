/*
 * PlayMaker action that plays the selected weapon's three-phase shoot animation and arms a hit
 * trigger during the middle phase. OnEnter checks the inventory and ammo, and an empty magazine
 * just plays a sound and finishes. Otherwise each AnimationComplete handler unsubscribes itself
 * and subscribes the next one, in-mid-out. The in phase fires and enables the trigger, the mid
 * phase disables it, and the out phase cleans up and sends finishEvent. OnExit undoes whatever is
 * still active if the state leaves early.
 */
using System.Linq;

using HutongGames.PlayMaker;

using UnityEngine;

using ZalveLor.Conditions;

namespace ZalveLor
{
    /// <summary>
    /// Passing true as the error flag makes any reference to this type a compile error.
    /// </summary>
    [System.Obsolete("This action is deprecated. Use the separate actions instead.", true)]
    public class UseSelectedWeapon : PlayerStateAction
    {
        [Header("Action Trigger")]
        public FsmString triggerName;
        public FsmString reactionName;
        public FsmFloat damage;
        public FsmVector3 knockback;
        public FsmBool blockBreak;
        public FsmEvent hitEvent;
        [CheckForComponent(typeof(PlayerController))]
        public FsmGameObject exclude;
        public SensePlayerCondition[] conditions;

        [Header("Other Settings")]
        public FsmEvent finishEvent;

        private WeaponCtrl _weapon;
        private Spine.Unity.BoneFollower _boneFollower;

        /// <summary>
        /// Tells OnExit whether the trigger still needs a disable broadcast.
        /// </summary>
        private bool _triggerEnabled;

        private ActionTriggerData _triggerData;
        private Trigger _trigger;

        private bool _checkTriggerUpdate;
        /// <summary>
        /// Gates OnExit cleanup, because the empty-magazine path subscribes nothing and adds no
        /// components.
        /// </summary>
        private bool _didActuallyShoot;

        public override void OnEnter()
        {
            if (playerCtrl.WeaponInventoryCtrl == null)
            {
                Debug.LogError(LogTag + "Selected player does not have a weapon inventory available.");
                Fsm.Event(finishEvent);
                Finish();
                return;
            }

            _weapon = playerCtrl.WeaponInventoryCtrl.GetSelectedWeapon();

            // Zero or negative ammo takes the empty-magazine path.
            if (_weapon.bulletsAvailable <= 0)
            {
                _didActuallyShoot = false;
                AudioManager.Instance.Play(_weapon.emptyMagSound, 1.0f, 0, 0, 1.0f, playerCtrl.transform.position);
                Fsm.Event(finishEvent);
                Finish();
                return;
            }

            _didActuallyShoot = true;

            // The BoneFollower keeps the weapon on the skeleton bone named by the weapon during
            // the animations. It is destroyed in the out phase or in OnExit.
            _boneFollower = _weapon.gameObject.AddComponent<Spine.Unity.BoneFollower>();
            _boneFollower.skeletonRenderer = playerCtrl.GetComponentInChildren<Spine.Unity.SkeletonRenderer>();
            _boneFollower.boneName = _weapon.boneToFollow;

            _weapon.Show();

            animationCtrl.setAnimation(_weapon.shootIn);
            // Removes an out handler that a previous run might have left subscribed, so only one
            // phase handler listens at a time.
            animationCtrl.AnimationComplete -= OnShootOutAnimationComplete;
            animationCtrl.AnimationComplete += OnShootInAnimationComplete;

            // The weapon's own animation is optional, and an empty name skips it.
            if (_weapon.weaponShootIn != string.Empty)
            {
                _weapon.AnimationCtrl.setAnimation(_weapon.weaponShootIn);
            }
        }

        private void OnShootInAnimationComplete()
        {
            // The shot is fired at the end of the in phase, right before the hit trigger is armed
            // for the mid phase.
            _weapon.Shoot(true);
            SetActionTrigger();
            //Get the trigger and pass it the important stuff
            _triggerEnabled = true;
            animationCtrl.setAnimation(_weapon.shootMid);
            animationCtrl.AnimationComplete -= OnShootInAnimationComplete;
            animationCtrl.AnimationComplete += OnShootMidAnimationComplete;

            if (_weapon.weaponShootMid != string.Empty)
                _weapon.AnimationCtrl.setAnimation(_weapon.weaponShootMid);
        }

        private void OnShootMidAnimationComplete()
        {
            animationCtrl.setAnimation(_weapon.shootOut);
            // DisableTrigger also detaches OnPlayerHit, so hits after the mid phase no longer
            // raise hitEvent.
            DisableTrigger();
            _triggerEnabled = false;
            animationCtrl.AnimationComplete -= OnShootMidAnimationComplete;
            animationCtrl.AnimationComplete += OnShootOutAnimationComplete;

            if (_weapon.weaponShootOut != string.Empty)
                _weapon.AnimationCtrl.setAnimation(_weapon.weaponShootOut);
        }

        private void OnShootOutAnimationComplete()
        {
            UnityEngine.Object.Destroy(_boneFollower);
            _weapon.Hide();

            // After Finish, OnExit still runs and removes the out handler subscribed here.
            Fsm.Event(finishEvent);
            Finish();
        }

        private void SetActionTrigger()
        {
            // The trigger is chosen by GameObject name among the player's children, and the first
            // match wins.
            _trigger = playerCtrl.GetComponentsInChildren<Trigger>().FirstOrDefault(t => t.name == triggerName.Value);
            if (_trigger == null)
            {
                Debug.LogErrorFormat("[ActionTrigger] - {0} - Trigger {1} not found.", playerCtrl.name, triggerName.Value);
                Finish();
                return;
            }
            
            _triggerEnabled = false;

            PrepareTriggerData();
            
            // With no hitEvent, OnPlayerHit is not subscribed at all.
            if (hitEvent != null)
            {
                _trigger.PlayerHit += OnPlayerHit;
            }

            playerCtrl.setAboutToHit(true, _trigger);

            EnableTrigger();
            _triggerEnabled = true;
        }

        /// <summary>
        /// Handles interruption, for example when another event leaves the state mid-animation.
        /// </summary>
        public override void OnExit()
        {
            // Cleanup runs only after a real shot; the empty-magazine path leaves nothing to
            // undo.
            if (_didActuallyShoot)
            {
                // Removing a handler that is not subscribed has no effect on a C# event, so all
                // three are removed unconditionally.
                animationCtrl.AnimationComplete -= OnShootInAnimationComplete;
                animationCtrl.AnimationComplete -= OnShootMidAnimationComplete;
                animationCtrl.AnimationComplete -= OnShootOutAnimationComplete;

                if (_boneFollower != null)
                    UnityEngine.Object.Destroy(_boneFollower);

                // Skipped when the mid phase already disabled the trigger, which avoids a second
                // disable broadcast.
                if (_triggerEnabled)
                {
                    DisableTrigger();
                    _triggerEnabled = false;
                }
            }
        }

        private void PrepareTriggerData()
        {
            // Snapshots the FSM values at the moment of the shot, together with the state name and
            // the current Time.time.
            _triggerData = new ActionTriggerData
            {
                triggerName = triggerName.Value,
                reactionName = reactionName.Value,
                damage = damage.Value,
                knockback = knockback.Value,
                specificReactions = new System.Collections.Generic.List<ActionTriggerData.Reaction>(),
                blockBreak = blockBreak.Value,
                exclude = exclude.Value != null ? exclude.Value.GetComponent<PlayerController>() : null,
                actionName = State.Name,
                actionTimestamp = Time.time,
                conditions = conditions
            };
        }

        private void OnPlayerHit(Trigger trigger)
        {
            // Hits whose last-hit character is Environment do not raise hitEvent.
            if (hitEvent != null && trigger.lastHitPlayer.character != PlayerController.Character.Environment)
            {
                Fsm.Event(hitEvent);
            }
        }
        
        private void EnableTrigger()
        {
            // BroadcastMessage calls OnActionTriggerEnable on every component of the player and
            // its children. DontRequireReceiver avoids an error when none handles it.
            playerCtrl.BroadcastMessage("OnActionTriggerEnable", _triggerData,
                SendMessageOptions.DontRequireReceiver);
        }

        private void DisableTrigger()
        {
            // The null check covers runs where SetActionTrigger found no trigger.
            if (_trigger != null)
                _trigger.PlayerHit -= OnPlayerHit;

            playerCtrl.BroadcastMessage("OnActionTriggerDisable", _triggerData,
                SendMessageOptions.DontRequireReceiver);
        }
    }
}
