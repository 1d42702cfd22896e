/*
 * Projects the other object's position into the viewport of the camera under the scene's
 * CameraController and compares its horizontal visibility with within.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "WithinCameraViewCondition", 
		menuName = "ZalveLor/Conditions/Game Object/Within Camera View Condition")]
	public class WithinCameraViewCondition : GameObjectCondition 
	{
		public bool within;

		public override bool Check (GameObject currObject, GameObject otherObject) 
		{
			var cameraCtrl = FindObjectOfType<CameraController>();
			var camera = cameraCtrl.GetComponentInChildren<Camera>();

			Vector3 pointPosition = camera.WorldToViewportPoint(otherObject.transform.position);

			// Only x is tested, strictly between 0 and 1, so points above or below the view still
			// count as inside.
			bool isInsideX = pointPosition.x > 0 && pointPosition.x < 1;

			return isInsideX == within;
		}


	}
}
