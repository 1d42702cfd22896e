/*
 * Empty abstract base for behaviours that activate props, such as PropCardActivationCtrl.
 */
using DarkTonic.MasterAudio;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
	public abstract class PropActivationCtrl : BaseBehaviour
	{
	}
}
