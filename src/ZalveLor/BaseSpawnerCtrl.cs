/*
 * Base behaviour carrying throwForceMultiplier, an inspector float defaulting to 15.
 */
using UnityEngine;

namespace ZalveLor
{
	public class BaseSpawnerCtrl : BaseBehaviour
	{
		public float throwForceMultiplier = 15f;
	}
}
