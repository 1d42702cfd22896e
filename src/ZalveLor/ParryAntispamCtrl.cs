/*
 * Holds a minimum interval between Tech presses and the last parry time.
 */
using UnityEngine;

namespace ZalveLor
{
	public class ParryAntispamCtrl : PlayerBehaviour
	{
		public float minTimeBetweenTechPress;

		public float LastTimeParried{ get; set; }
	}
}
