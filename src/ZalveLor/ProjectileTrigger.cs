/*
 * Trigger variant that, on Start, hands its inspector-set player controller to the base Trigger
 * and launches its Rigidbody once at a fixed velocity.
 */
using UnityEngine;

namespace ZalveLor
{
	[RequireComponent(typeof(Rigidbody))]
	public class ProjectileTrigger : Trigger
	{
		public PlayerController playerCtrl;
		public Vector3 velocity;

		protected override void Start()
		{
			base.Start();
			
			base.playerCtrl = this.playerCtrl;

			GetComponent<Rigidbody>().velocity = this.velocity;
		}

		/// <summary>
		/// Overridden with an empty body, so the base disable handling is not run.
		/// </summary>
		protected override void OnActionTriggerDisable(ActionTriggerData triggerData)
		{
		}
	}
}
