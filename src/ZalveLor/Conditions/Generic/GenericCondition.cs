/*
 * Base asset for conditions evaluated without any player or object input.
 */
using UnityEngine;

namespace ZalveLor.Conditions.Generic
{
	public abstract class GenericCondition : ScriptableObject {
		public abstract bool Check();
	}
}
