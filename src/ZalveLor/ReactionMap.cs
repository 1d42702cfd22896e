using System.Collections.Generic;
using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Defines, for a given character, the correspondance between the generic reactions wanted and the animations the character
	/// can display in response.
	/// It holds a whole list, where each record defines a reaction and an animation.
	/// It also defines a default animation which will be used in case of unknown or not found reaction.
	/// </summary>
	public class ReactionMap : MonoBehaviour
	{
		public PlayerController.Character character;
		public string defaultAnimation;
		public List<ReactionMapEntry> entries = new List<ReactionMapEntry>();

		private void Awake()
		{
			// Dictionary.Add throws if a second map for the same character wakes while the first
			// is alive, so only one map per character may exist at a time.
			ReactionMap.maps.Add(this.character, this);
		}

		private void OnDestroy()
		{
			// The removal is keyed by character, so a map destroyed while another map holds that
			// key would remove the other one.
			ReactionMap.maps.Remove(this.character);
		}

		private static readonly Dictionary<PlayerController.Character, ReactionMap> maps =
			new Dictionary<PlayerController.Character, ReactionMap>();
		/// <summary>
		/// Returns null when no map is registered for the character, and the default animation when
		/// the reaction name has no entry. If several entries share a name, the first one wins.
		/// </summary>
		public static string get(PlayerController.Character character, string reactionName)
		{
			if(!ReactionMap.maps.ContainsKey(character))
			{
				return null;
			}
			var map = ReactionMap.maps[character];
			var entry = map.entries.Find(e => e.reaction == reactionName);

			if(entry == null)
			{
				return map.defaultAnimation;
			}
			
			return entry.animation;
		}
	}
}
