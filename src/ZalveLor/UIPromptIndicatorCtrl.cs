/*
 * Configures a prompt indicator in one call by setting its inherited offset, target entity and
 * facing flag.
 */
using UnityEngine;

namespace ZalveLor
{
	public class UIPromptIndicatorCtrl : UIAnimatedWTSIndicatorCtrl
	{
		public void Init(Vector3 offset, EntityCtrl target, bool followFacing, Camera renderCamera = null)
		{
			this.offset = offset;
			this.target = target;
			this.followFacing = followFacing;
		}
	}
}
