/*
 * Each check collects TNT sticks within radius of the player and stores the nearest one, or null,
 * in saveStickInstance. It sends stickThrowEvent when the Grab input is above zero and a stick was
 * found. The check runs on entry and then every frame, unless everyFrame is false, in which case
 * the action finishes straight away.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Linq;

namespace ZalveLor
{
    /// <summary>
    /// Calls the corresponding event when the player intends to grab or throw a TNT stick.
    /// Also updates the TNTStick carried by the player.
    /// </summary>
    public class TNTStickGrabListener : PlayerStateAction
    {
        public float radius;
        public bool everyFrame;

        public FsmGameObject saveStickInstance;
        public FsmEvent stickThrowEvent;

        public override void Reset()
        {
            // By default the search radius is 1.7 units and the check repeats every frame.
            radius = 1.7f;
            everyFrame = true;
        }

        public override void OnEnter()
        {
            CheckForStick();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            CheckForStick();        
        }

        private void CheckForStick()
        {
            GameObject stick = GetClosestStick();
            float grabInput = playerCtrl.inputCtrl.getInput(InputManager.InputAction.Grab);

            // The result is stored even when it is null, so the variable clears once no stick is
            // in range.
            saveStickInstance.Value = stick;

            if (grabInput > 0 && stick != null)
            {
                Fsm.Event(stickThrowEvent);
            }

        }

        private GameObject GetClosestStick()
        {
            // The sphere is centred on the player. Any collider whose object has a TNTStickCtrl
            // counts as a stick.
            Collider[] stickCollider = Physics.OverlapSphere(playerCtrl.transform.position, radius);
            var sticks = from o in stickCollider
                         where o.GetComponent<TNTStickCtrl>() != null
                         select o.gameObject;

            // The distance for choosing the nearest stick is measured from Owner.
            return Utilities.GetClosestObject(Owner, sticks.ToArray());
        }
    }
}
