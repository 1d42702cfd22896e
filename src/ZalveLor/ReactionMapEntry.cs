/*
 * One record of a ReactionMap; ReactionMap.get returns the animation of the first entry whose
 * reaction matches exactly.
 */
using System;

namespace ZalveLor
{
	[Serializable]
	public class ReactionMapEntry
	{
		public string reaction;
		public string animation;
	}
}
