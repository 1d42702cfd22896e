/*
 * Each frame casts two rays along the local right axis of an upper and a lower anchor to spot a
 * ledge. A ledge means the lower ray hits, the upper ray misses and the player is not close to
 * ground. The code then lowers a ray from the upper anchor until it hits, takes that hit height as
 * the top surface, and raises EdgeDetected with the vertical velocity sign, the lower hit point
 * and a target player Y.
 */
using System;
using System.Linq;
using ZalveLor;
using UnityEngine;

namespace ZalveLor
{
public class EdgeDetectionCtrl : PlayerBehaviour {

	public Transform upperRayStart;
	public Transform lowerRayStart;
	public float rayLenght;
	public LayerMask allowedLayers;
	public enum EdgeDetectionDirection {
		Positive,
		Negative,
		Both,
	}
	public float minDistFromGround;
	/// <summary>
	/// While set, Update returns at once and nothing is cast or raised.
	/// </summary>
	public bool preventEdgeDetection = false;

	[Serializable]
	public class EdgeDetectedEventArgs : EventArgs
	{
		public float sign;
		public Vector3 contactPoint;
		public float playerYFinalPos;
	}
	public event EventHandler<EdgeDetectedEventArgs> EdgeDetected;
	private Vector3 _upperFwd, _lowerFwd;
	private CloseToGroundListener _closeToGroundListener;
	private bool _closeToGround;

	void Awake()
	{
        // The listener is optional; when none is found the player is never treated as close to
        // ground.
        _closeToGroundListener = PlayerCtrl.GetComponentInChildren<CloseToGroundListener>();
	}

	void Update () {

		//prevents edge detection from occuring when activating EvasionState State
		if (preventEdgeDetection)
		{
			return;
		}

		RaycastHit hit, hit1;
		bool rayUpper = false, rayLower = false;

		_upperFwd = upperRayStart.TransformDirection(Vector3.right);
		_lowerFwd = lowerRayStart.TransformDirection(Vector3.right);

		rayUpper = Physics.Raycast(upperRayStart.position, _upperFwd, out hit, rayLenght, (int)allowedLayers);
		rayLower = Physics.Raycast(lowerRayStart.position, _lowerFwd, out hit1, rayLenght, (int)allowedLayers);			
		InputFacingCompareResult res;
		Utilities.FacingAndInputCoincide(PlayerCtrl, GetHorizontalInput(), out res);
		_closeToGround = (_closeToGroundListener == null) ? false : _closeToGroundListener.CloseToGround;

		if (rayLower && !rayUpper && !_closeToGround) {
			var tempRay = new Vector3(upperRayStart.position.x, upperRayStart.position.y, upperRayStart.position.z);
			var direction = upperRayStart.TransformDirection(Vector3.right);
			RaycastHit hit2;
			var finalHeight = PlayerCtrl.transform.position.y;
			bool hasHit;
			// Each pass drops the ray 0.005 units, so a surface 0.3 below the upper anchor takes
			// about 60 casts; the loop exits only on a hit.
			while (true)
			{
				hasHit = Physics.Raycast(tempRay, direction, out hit2, rayLenght, (int) allowedLayers);
				if (hasHit)
				{
					finalHeight = hit2.point.y;
					break;
				}
				tempRay = new Vector3(tempRay.x, tempRay.y - 0.005f, tempRay.z);
			}

			var fromUpperToPlayerY = upperRayStart.transform.position.y - PlayerCtrl.transform.position.y;
			var player2FinalPos = finalHeight - fromUpperToPlayerY;
			if (EdgeDetected != null)
			{
				EdgeDetected(this, new EdgeDetectedEventArgs {
					sign = Mathf.Sign(PlayerCtrl.rigidbody.velocity.y),
					contactPoint = hit1.point,
					playerYFinalPos = finalHeight - (upperRayStart.transform.position.y - PlayerCtrl.transform.position.y)
				});	
			}
		}
	}

	float GetHorizontalInput () {
		return PlayerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
	}

	/// <summary>
	/// Draws the upper ray in blue and the lower one in yellow, both at rayLenght.
	/// </summary>
	void OnDrawGizmosSelected () {
		Vector3 fwd;
		Vector3 lower;
		if (upperRayStart != null) {
			fwd = upperRayStart.TransformDirection(Vector3.right);
			Gizmos.color = Color.blue;
			Gizmos.DrawRay(upperRayStart.position, fwd * rayLenght);
		}
		if (lowerRayStart != null) {
			lower = lowerRayStart.TransformDirection(Vector3.right);
			Gizmos.color = Color.yellow;
			Gizmos.DrawRay(lowerRayStart.position, lower * rayLenght);
		}
	}
}
}
