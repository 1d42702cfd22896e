/*
 * Base asset for conditions evaluated against an InputController through check.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	public abstract class InputListenerCondition : ScriptableObject 
	{
		public abstract bool check(InputController inputCtrl);
	}
}
