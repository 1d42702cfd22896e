/*
 * Asset holding a shake duration, an intensity and whether the shake runs on unscaled time.
 */
using UnityEngine;

namespace ZalveLor
{
	[CreateAssetMenu(menuName = "ZalveLor/Sheets/Skeleton Shake Profile", fileName = "NewSkeletonShakeProfile")]
	public class SkeletonShakeProfile : ScriptableObject
	{
		public float duration;
		public float intensity;
		public bool unscaledTime;
	}
}
