/*
 * Pushes one or more players toward a named PointCtrl. InitValues gathers the PlayerControllers of
 * toPush and of each non-null alsoToPush entry that has one. It finds the point among the player's
 * children or in the whole scene, caching it across entries. ApplyForce then starts a coroutine
 * that waits for delay and gives each target a velocity change along the unit direction to the
 * point, combined with forceMultiplier.
 */
namespace ZalveLor
{
	public class ForceImpulseTowards : PlayerStateAction
	{
		public HutongGames.PlayMaker.FsmOwnerDefault toPush;

		[HutongGames.PlayMaker.ArrayEditor(HutongGames.PlayMaker.VariableType.GameObject, "", 0, 0, 65536)]
		public HutongGames.PlayMaker.FsmArray alsoToPush;

		public HutongGames.PlayMaker.FsmVector3 forceMultiplier;

		public HutongGames.PlayMaker.FsmBool useVelocity;

		public HutongGames.PlayMaker.FsmFloat velocityMultiplier;

		public HutongGames.PlayMaker.FsmFloat speed;

		/// <summary>
		/// This is the distance that maps to 1 on dampingCurve's input in SetTargetVelocity.
		/// </summary>
		public HutongGames.PlayMaker.FsmFloat dampingRadius = 10f;

		public HutongGames.PlayMaker.FsmAnimationCurve dampingCurve;

		public HutongGames.PlayMaker.FsmFloat delay;

		public HutongGames.PlayMaker.FsmBool targetPointIsOwnerChild;

		public HutongGames.PlayMaker.FsmString targetPointName;

		private System.Collections.Generic.List<PlayerController> _targets;

		private PointCtrl _targetPoint;

		private bool _canSetVelocity;

		public override void OnEnter()
		{
			InitValues();
			ApplyForce();
		}

		/// <summary>
		/// Overwrites t's velocity with the vector to the point, scaled by velocityMultiplier,
		/// speed, fixedDeltaTime and the curve sampled at distance over dampingRadius. For example,
		/// a distance of 5 with a radius of 10 samples the curve at 0.5. The vector isn't
		/// normalized, so farther targets start with larger velocity.
		/// </summary>
		private void SetTargetVelocity(PlayerController t)
		{
			float distance = UnityEngine.Vector3.Distance(t.transform.position, _targetPoint.transform.position);
			float damping = dampingCurve.curve.Evaluate(distance / dampingRadius.Value);
			UnityEngine.Vector3 vector = _targetPoint.transform.position - t.transform.position;
			UnityEngine.Vector3 velocity = velocityMultiplier.Value * damping * speed.Value * UnityEngine.Time.fixedDeltaTime * vector;
			t.rigidbody.velocity = velocity;
		}

		private System.Collections.IEnumerator ApplyForceDelayed()
		{
			// Delays of 0.001 or less skip the wait, so the push happens while StartCoroutine is
			// still running inside OnEnter.
			if (delay.Value > 0.001f)
			{
				yield return new UnityEngine.WaitForSeconds(delay.Value);
			}
			_canSetVelocity = true;
			foreach (PlayerController t in _targets)
			{
				// Normalizing makes the push independent of distance; a target sitting exactly on
				// the point gets a zero vector and no push.
				UnityEngine.Vector3 normalized = (_targetPoint.transform.position - t.transform.position).normalized;
				normalized = Vector3Ext.Mul(normalized, forceMultiplier.Value);
				t.rigidbody.AddForce(normalized, UnityEngine.ForceMode.VelocityChange);
			}
		}

		private void ApplyForce()
		{
			StartCoroutine(ApplyForceDelayed());
		}

		private void InitValues()
		{
			// The list is rebuilt on every entry, so targets from an earlier run are dropped.
			_targets = new System.Collections.Generic.List<PlayerController>();
			UnityEngine.GameObject ownerDefaultTarget = base.Fsm.GetOwnerDefaultTarget(toPush);
			if (ownerDefaultTarget != null)
			{
				PlayerController component = ownerDefaultTarget.GetComponent<PlayerController>();
				_targets.Add(component);
			}
			if (alsoToPush != null && !alsoToPush.IsNone && alsoToPush.Values != null)
			{
				System.Collections.Generic.IEnumerable<UnityEngine.GameObject> enumerable = System.Linq.Enumerable.Cast<UnityEngine.GameObject>(alsoToPush.Values);
				foreach (UnityEngine.GameObject item in enumerable)
				{
					if (!(item == null))
					{
						PlayerController component2 = item.GetComponent<PlayerController>();
						if (!(component2 == null))
						{
							_targets.Add(component2);
						}
					}
				}
			}
			// The cached point is replaced only once it is gone, so a changed targetPointName
			// takes effect only after the old point is destroyed.
			if (_targetPoint == null)
			{
				// No match gives null, and two points with the same name make SingleOrDefault
				// throw.
				_targetPoint = (targetPointIsOwnerChild.Value ? System.Linq.Enumerable.SingleOrDefault<PointCtrl>(playerCtrl.GetComponentsInChildren<PointCtrl>(), (PointCtrl pc) => pc.name == targetPointName.Value) : System.Linq.Enumerable.SingleOrDefault<PointCtrl>(UnityEngine.Object.FindObjectsOfType<PointCtrl>(), (PointCtrl pc) => pc.name == targetPointName.Value));
			}
			if (_targetPoint == null)
			{
				UnityEngine.Debug.LogError(LogTag + "No point named " + targetPointName.Value + " is present in the scene");
				Finish();
			}
		}
	}
}
