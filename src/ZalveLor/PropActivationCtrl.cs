using DarkTonic.MasterAudio;
using ZalveLor.Sensors;
using UnityEngine;
using Utilities;

namespace ZalveLor
{
	/// <summary>
	/// Empty base that groups prop activators.
	/// </summary>
	public abstract class PropActivationCtrl : BaseBehaviour
	{
	}
}
