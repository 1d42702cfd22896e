/*
 * Locks the player to a trash bin for the duration of the state. The player moves to the x/z of
 * the nearer of the bin's two grab points and turns to face the bin. Both velocities are cleared,
 * and a FixedJoint joins the player's body to the bin's before the bin is told grabbing has
 * started. The joint and the Airborne subscription last for the state. OnExit undoes them, and if
 * the bin becomes airborne first, OnAirborne ends the grab early and sends grabInterruptedEvent.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System;
using ZalveLor.CharacterSpecific;

namespace ZalveLor
{
    /// <summary>
    /// Grabs <see cref="TrashBinCtrl"/> and makes the player slave to it while it's moving.
    /// </summary>
    public class GrabbingTrashBin : PlayerStateAction
    {
        public FsmGameObject trashBinInstance;
        public FsmEvent grabInterruptedEvent;

        private FixedJoint _joint;
        private TrashBinCtrl _tb;

        public override void OnEnter()
        {
            _tb = trashBinInstance.Value.GetComponent<TrashBinCtrl>();
            _tb.Airborne += OnAirborne;

            var grabPoints = new GameObject[] { _tb.frontGrabPoint, _tb.backGrabPoint };
            var closestGrabPointToPlayer = Utilities.GetClosestObject(playerCtrl.gameObject, grabPoints);
            var position = playerCtrl.transform.position;
            // Only x and z are taken from the grab point, so the player keeps their own height.
            position.x = closestGrabPointToPlayer.transform.position.x;
            position.z = closestGrabPointToPlayer.transform.position.z;
            playerCtrl.transform.position = position;
            Utilities.FaceGameObject(playerCtrl, _tb.gameObject);

            Rigidbody binRb = _tb.GetComponent<Rigidbody>();
            // Both bodies are stopped before the joint is created, so the joint starts from rest.
            binRb.velocity = Vector3.zero;
            playerCtrl.rigidbody.velocity = Vector3.zero;

            _joint = playerCtrl.gameObject.AddComponent<FixedJoint>();
            _joint.connectedBody = binRb;

            _tb.StartGrabbing();
        }

        public override void OnExit()
        {
            _tb.Airborne -= OnAirborne;        
            _tb.EndGrabbing();
            UnityEngine.Object.Destroy(_joint);
        }

        private void OnAirborne(object sender, EventArgs e)
        {
            _tb.EndGrabbing();
            UnityEngine.Object.Destroy(_joint);
            // The interrupt event is sent before Finish.
            Fsm.Event(grabInterruptedEvent);
            Finish();
        }
    }
}
