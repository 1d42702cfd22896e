/*
 * Abstract contract for props: enable, activate with an optional delay, and report use.
 */
using ZalveLor;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
	public abstract class PropCtrl : BaseBehaviour
	{
		public abstract void EnableProp();
		public abstract void ActivateProp(float delay = 0);
		public abstract void PropUsed();
	}
}
