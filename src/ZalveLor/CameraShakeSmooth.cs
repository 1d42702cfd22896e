/*
 * Shakes the main camera for duration seconds by easing it on each frame toward a random point
 * within one unit of its starting x and y, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;

namespace ZalveLor {
	public class CameraShakeSmooth : PlayerStateAction {
		public FsmFloat stepSpeed = 0.5f;
		public FsmFloat duration = 0.15f;

		private float _currentVelocity;
		
		public override void Reset()
		{
			stepSpeed = 0.5f;
			duration = 0.15f;
		}

		public override void OnEnter()
		{
			StartCoroutine(SmoothShake());
		}

		private IEnumerator SmoothShake()
		{
			float elapsed = 0;
			// Targets are measured from the position at the start rather than the current one, so
			// the camera stays near where it began.
			Vector3 originalCamPos = Camera.main.transform.position;
			Vector3 currentCamPos = originalCamPos;

			while (elapsed < duration.Value)
			{
				elapsed += Time.deltaTime;
				float percentComplete = elapsed / duration.Value;
				float x = Random.value * 2 - 1;
				float y = Random.value * 2 - 1;
				
				Vector3 targetPos = originalCamPos + new Vector3(x, y, 0f);
				currentCamPos = Camera.main.transform.position;
				
				// The lerp fraction stepSpeed * deltaTime is small: 0.5 at 60 fps moves about 0.8%
				// of the way per frame, so each step is short.
				Camera.main.transform.position = Vector3.Lerp(currentCamPos, targetPos, stepSpeed.Value * Time.deltaTime	);
				yield return null;
			}
			
			Finish();
		}
	}
}
