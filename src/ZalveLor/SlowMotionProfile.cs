/*
 * Asset wrapping one SlowMotionData value so that slow-motion settings can be shared.
 */
using UnityEngine;

namespace ZalveLor
{
	[CreateAssetMenu(menuName = "ZalveLor/Camera/Slow Motion Profile", fileName = "NewSlowMotionProfile")]
	public class SlowMotionProfile : ScriptableObject
	{
		public SlowMotionData data;
	}
}
