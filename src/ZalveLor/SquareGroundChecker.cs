/*
 * Tracks whether a player is on the ground through two routes that both write PlayerController
 * grounded and didJump and raise Grounded or Airborne. Every physics step, a box overlap test at
 * the sensor sets CollidingWithGround, which fires landing or take-off only when the value
 * changes. When useTrigger is on, trigger enter and exit with Ground-tagged colliders also keep a
 * list of touched ground. The first contact sets a flag that Update turns into a landing, and
 * losing the last active collider causes a take-off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Detects when a player touches the ground, with its sensors located near its ground.
	/// Better detection than the Capsule version in some circumstances, but less detailled.
	/// </summary>
	public class SquareGroundChecker : BaseBehaviour
	{
		/// <summary>
		/// An event with no arguments.
		/// </summary>
        public delegate void GroundCheckerEvent();
		/// <summary>
		/// Triggered when the attached player touches any kind of ground.
		/// </summary>
        public event GroundCheckerEvent Grounded;
		/// <summary>
		/// Triggered when the attached player doesn't touch any kind of ground.
		/// </summary>
        public event GroundCheckerEvent Airborne;

		public LayerMask	mask;
        public bool			useTrigger;

        public Vector3 sensorExtents;
		
        private const float GROUNDED_VELOCITY_THRESHOLD = -0.01f;

		/// <summary>
		/// Replaced with an empty list in Start and Refresh, so colliders assigned in the inspector
		/// are discarded.
		/// </summary>
		public List<Collider> groundColliders = new List<Collider>();

		private bool groundFlag;
        private bool _collidingWithGround;
        private bool _enterTriggered;
        private bool _leaveTriggered;
        private PlayerController playerCtrl;
		
        public bool CollidingWithGround
        {
            get { return _collidingWithGround; }
            set
            {
                // Change-only: repeated identical values from FixedUpdate raise no events.
                if (value != _collidingWithGround)
                {
                    _collidingWithGround = value;
                    if (_collidingWithGround)
                    {
                        triggerLand();
                    }
                    else
                    {
                        triggerTakeOff();
                    }
                }
            }
        }

        private int collidersCount
        {
            // Counts only non-null colliders whose objects are active in the hierarchy, so
            // destroyed or deactivated ground no longer keeps the player grounded.
            get { return this.groundColliders == null ? 0 : this.groundColliders.Where(c => c != null).Count(c => c.gameObject.activeInHierarchy); }
        }
		
		void Start()
		{
			playerCtrl = GetComponentInParent<PlayerController>();

			this.groundColliders = new List<Collider>();
			this.groundFlag = false;
		}
		
		void UpdateSphereCollision()
		{
			// The box is centered on this transform with half-size sensorExtents, unrotated, and
			// tested against the mask layers; the gizmo below draws the same box at full size.
			this.CollidingWithGround = Physics.CheckBox(transform.position, this.sensorExtents, Quaternion.identity, this.mask);
        }

		void OnDrawGizmosSelected()
		{
			Gizmos.DrawCube(transform.position, this.sensorExtents * 2f);
		}

		void FixedUpdate() 
		{
            UpdateSphereCollision();
        }
		
		void Update()
		{
			if(!this.useTrigger)
			{
				return;
			}
			
			// falling is true only while moving upward faster than 0.15; a pending landing waits
			// until that stops.
			var falling = this.playerCtrl.rigidbody.velocity.y > 0.15f;
			
			if(this.groundFlag && !falling)
			{
                triggerLand();
			}
			else if(this.playerCtrl.grounded && this.collidersCount == 0)
			{
				triggerTakeOff();

				if (debug)
					Debug.Log(string.Format("{0} - GroundChecker - Falling off deactivated collider.", this.playerCtrl.name));
				
				return;
			}
		}

		void OnDisable()
		{
			if (this.debug) Debug.Log("GroundChecker - disabling groundchecker for: " + playerCtrl.name);
		}
		
		void OnTriggerEnter(Collider other)
		{
			if(!this.useTrigger)
			{
				return;
			}
			
			if(isGround(other.gameObject)) 
			{
				// groundFlag is set only for the first contact, and extra overlapping ground
				// pieces just join the list. The same collider can be added twice; Remove drops
				// one occurrence per exit.
				if(collidersCount == 0)
				{
					groundFlag = true;
				}

				this.groundColliders.Add(other);

                if (debug) Debug.Log(this.name + " landed on " + other.name);
			}
		}
		
		void OnTriggerExit(Collider other)
		{
			CheckExit(other);
		}

        /// <summary>
        /// Entry point for other code to drop a contact through the same path as a trigger exit.
        /// </summary>
        public void OnCollisionAborted(Collider other)
        {
            if (this.debug)
				Debug.LogFormat("{0} - OnTriggerAborted", this.GetType().Name);
			
			CheckExit(other);
        }

		public void OnTriggerAborted(Collider other)
		{
            if (this.debug)
				Debug.LogFormat("{0} - OnTriggerAborted", this.GetType().Name);
			
			CheckExit(other);
		}

        private void CheckExit(Collider other)
        {
            if (!this.useTrigger)
            {
                return;
            }

            if (isGround(other.gameObject))
            {
                this.groundColliders.Remove(other);

                // Take-off happens only when no active ground collider remains; leaving one of two
                // touching platforms keeps the player grounded.
                if (this.collidersCount == 0)
                {
                    this.triggerTakeOff();

                    if (this.debug) Debug.Log(this.name + "jumped off " + other.name);
                }
            }
        }

		public void Refresh()
		{
			this.groundColliders = new List<Collider>();
		}

		/// <summary>
		/// Also clears groundFlag, so a landing still pending from a trigger enter is cancelled.
		/// </summary>
		private void triggerTakeOff()
		{
			if (this.playerCtrl != null)
			{
				this.playerCtrl.grounded = false;
                this.playerCtrl.didJump = true;
			}
			
			this.groundFlag = false;

			if (this.Airborne != null)
				this.Airborne();
		}

		private void triggerLand()
		{
			if (this.playerCtrl != null)
			{
				this.playerCtrl.grounded = true;
                this.playerCtrl.didJump = false;
            }

			// Clearing groundFlag stops Update from landing again every frame.
			this.groundFlag = false;

			if (this.Grounded != null)
				this.Grounded();
        }

		private bool isGround(GameObject go)
		{
			return go.CompareTag(Tags.Ground);
		}
	}
}
