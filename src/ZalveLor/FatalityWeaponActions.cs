/*
 * Groups state actions that work with the fatality weapon slot on the player controller. They
 * branch on whether a weapon is held and which type it is, spawn one into the slot, throw or
 * release it, trigger its attack and update its usage. Most act once in OnEnter and call Finish.
 * The usage listener instead stays subscribed to the held weapon until the state exits. The
 * actions that release the weapon call ReleaseCurrentWeapon before applying force.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    public class CheckFatalityWeaponType : PlayerStateAction {
        public FsmEvent eventIfFleshLeg;

        public FsmEvent eventIfSheepArms;

        public FsmEvent eventIFRamHead;

        public FsmEvent eventIfRatKatana;

        public FsmEvent noWeaponEvent;

        public override void OnEnter() {
            // With an empty slot, only the no-weapon event is sent and the type switch is skipped.
            if (!playerCtrl.FatalityWeaponSlot.HasAny()) {
                Fsm.Event(noWeaponEvent);
                Finish();
                return;
            }

            var weaponType = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon().type;
            // A type without a case sends no event, and the action still finishes.
            switch (weaponType) {
                case FatalityWeaponType.FleshLeg:
                    Fsm.Event(eventIfFleshLeg);
                    break;
                case FatalityWeaponType.RamHead:
                    Fsm.Event(eventIFRamHead);
                    break;
                case FatalityWeaponType.RatKatana:
                    Fsm.Event(eventIfRatKatana);
                    break;
                case FatalityWeaponType.SheepArms:
                    Fsm.Event(eventIfSheepArms);
                    break;
            }

            Finish();
        }
    }

    public class FatalityWeaponUsedListener : PlayerStateAction {
        public FsmEvent usedEvent;

        private FatalityWeaponCtrl _w;

        public override void OnEnter() {
            // The weapon is kept in a field so that OnExit unsubscribes from the same instance,
            // even if the slot has changed.
            _w = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon();
            _w.WeaponUsedTooMuch += OnWeaponUsedTooMuch;
        }

        public override void OnExit() {
            _w.WeaponUsedTooMuch -= OnWeaponUsedTooMuch;

            // If the flag is set as the state exits, the used event is also sent from here.
            if (_w.usedTooMuch) {
                Fsm.Event(usedEvent);
            }
        }

        private void OnWeaponUsedTooMuch(object sender, System.EventArgs e) {
            Fsm.Event(usedEvent);
        }
    }

    public class HasFatalityWeapon : PlayerStateAction {
        public FsmEvent ifTrue;

        public FsmEvent ifFalse;

        public override void OnEnter() {
            // Only the current weapon reference decides the branch, unlike
            // CheckFatalityWeaponType, which asks HasAny.
            Fsm.Event(playerCtrl.FatalityWeaponSlot.GetCurrentWeapon() != null ? ifTrue : ifFalse);
            Finish();
        }
    }

    public class SpawnFatalityWeapon : PlayerStateAction {
        public FsmGameObject prefab;

        public override void OnEnter() {
            if (prefab.Value == null) {
                Debug.Log(LogTag + "Prefab was null");
                Finish();
                return;
            }

            // The instance comes from the pool under the named group, and its specific part is
            // spawned for this player before the slot is assigned.
            var item = PoolManager.instantiate(prefab.Value, true, "Everything");
            var specific = item.GetComponent<ISpecificFatalityWeapon>();
            specific.Spawn(playerCtrl);

            var generic = item.GetComponent<FatalityWeaponCtrl>();
            // The slot is set and the item parented to it before Pickup runs.
            generic.Slot = playerCtrl.FatalityWeaponSlot;

            item.transform.SetParent(playerCtrl.FatalityWeaponSlot.transform);


            var position = playerCtrl.transform.position;
            item.transform.position = position;

            var pickup = item.GetComponent<IGenericFatalityWeapon>();
            pickup.Pickup();

            Finish();
        }
    }

    public class ThrowFatalityWeapon : PlayerStateAction {
        public FsmVector3 forceMultiplier;

        public FsmVector3 launchPositionOffset;

        private Rigidbody _rb;

        public override void OnEnter() {
            var item = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon();
            if (item == null) {
                return;
            }

            var generic = item as IGenericFatalityWeapon;

            playerCtrl.FatalityWeaponSlot.ReleaseCurrentWeapon();

            var offset = launchPositionOffset.Value;
            // The offset's x is mirrored when the player faces left; for example, an offset x of
            // 0.5 becomes -0.5.
            offset.x = playerCtrl.facingRight ? offset.x : -offset.x;
            item.transform.position += offset;

            var force = forceMultiplier.Value;
            // The force is mirrored the same way, so its x component is measured in the facing
            // direction.
            force.x = playerCtrl.facingRight ? force.x : -force.x;
            generic.ThrowForward(force);

            Finish();
        }
    }

    public class ThrowFatalityWeaponIfUsedTooMuch : PlayerStateAction { }

    public class TriggerFatalityWeaponAttack : PlayerStateAction {
        public override void OnEnter() {
            var item = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon();
            if (item == null) {
                return;
            }

            // Returns without Finish when the weapon does not implement the specific interface.
            var specific = item as ISpecificFatalityWeapon;
            if (specific == null) {
                return;
            }

            specific.Attack();

            Finish();
        }
    }

    public class TriggerFatalityWeaponRelease : PlayerStateAction {
        public FsmVector3 forceMultiplier;

        private Rigidbody _rb;

        public override void OnEnter() {
            var item = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon();
            if (item == null) {
                return;
            }

            var generic = item as IGenericFatalityWeapon;

            playerCtrl.FatalityWeaponSlot.ReleaseCurrentWeapon();
            generic.ThrowAway(forceMultiplier.Value.Mul(Vector3.up));

            Finish();
        }
    }

    public class UpdateFatalityWeaponUsage : PlayerStateAction {
        private FatalityWeaponCtrl _w;

        public override void OnEnter() {
            _w = playerCtrl.FatalityWeaponSlot.GetCurrentWeapon();
            // UpdateUsage is called once for each entry into the state.
            _w.UpdateUsage();

            Finish();
        }
    }
}
