/*
 * Waits for the first edge reported by the player's EdgeDetectionCtrl, copies its contact point
 * and final player Y into the optional outputs, and sends eventIfEdge when the edge's sign matches
 * the chosen direction.
 */
using HutongGames.PlayMaker;

namespace ZalveLor {
	public class RayEdgeListener : PlayerStateAction {
		public EdgeDetectionCtrl.EdgeDetectionDirection direction;
		public FsmEvent eventIfEdge;
		public FsmVector3 storeContactPoint;
		public FsmFloat targetPlayerY;
		EdgeDetectionCtrl _edgeCtrl;

		public override void OnEnter() {
			_edgeCtrl = playerCtrl.GetComponentInChildren<EdgeDetectionCtrl>();
			// Without an edge detector there is nothing to wait for, so the action ends at once.
			if (_edgeCtrl == null) {
				Finish();
				return;
			}

			_edgeCtrl.EdgeDetected += OnEdgeDetected;
		}

		public override void OnExit() {
			if (_edgeCtrl == null) {
				Finish();
				return;
			}

			_edgeCtrl.EdgeDetected -= OnEdgeDetected;
		}

		void OnEdgeDetected(object sender, EdgeDetectionCtrl.EdgeDetectedEventArgs e) {
			if (storeContactPoint != null) {
				storeContactPoint.Value = e.contactPoint;
			}

			if (!targetPlayerY.IsNone) {
				targetPlayerY.Value = e.playerYFinalPos;
			}

			// A sign of zero passes only the Both filter.
			bool canTriggerEvent = false;
			switch (direction) {
				case EdgeDetectionCtrl.EdgeDetectionDirection.Positive:
					if (e.sign > 0) {
						canTriggerEvent = true;
					}

					break;
				case EdgeDetectionCtrl.EdgeDetectionDirection.Negative:
					if (e.sign < 0) {
						canTriggerEvent = true;
					}
					break;
				case EdgeDetectionCtrl.EdgeDetectionDirection.Both:
					canTriggerEvent = true;
					break;
			}

			if (canTriggerEvent) {
				Fsm.Event(eventIfEdge);
			}
			// Finishes even when the sign was filtered out, so only the first detection counts.
			Finish();
		}
	}
}
