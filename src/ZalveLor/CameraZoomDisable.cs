/*
 * On entry, finds a CameraController in the scene and ends the current zoom through
 * DisableZoomStep1.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class CameraZoomDisable : PlayerStateAction
	{
		CameraController _cc;
		
		public override void OnEnter()
		{
			Init();
			DisableZoom();
		}

		void Init()
		{
			_cc = Object.FindObjectOfType<CameraController>();
		}

		void DisableZoom()
		{
			_cc.DisableZoomStep1();
		}
	}
}
