/*
 * A Button that plays its clickSound through AudioManager before running the normal pointer-click
 * handling.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ZalveLor
{
	public class CustomButtonCtrl : Button
	{
		public AudioClip clickSound;
		
		public override void OnPointerClick(PointerEventData eventData)
		{
			AudioManager.Instance.Play(clickSound);
			base.OnPointerClick(eventData);
		}
	}
}
