/*
 * Game-object condition that passes for objects carrying a PlayerController whose character is not
 * listed in disallowedCharacters; objects without a PlayerController fail.
 */
using UnityEngine;
using System.Linq;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "CharacterTypeCondition", 
		menuName = "ZalveLor/Conditions/Game Object/Character Type Condition")]
	public class CharacterTypeCondition : GameObjectCondition {

		public PlayerController.Character[] disallowedCharacters;

		public override bool Check (GameObject currObject, GameObject otherObject) 
		{
			var otherPlayer = otherObject.GetComponent<PlayerController>();

			// With an empty list, any PlayerController passes.
			return otherPlayer != null &&  !disallowedCharacters.Contains (otherPlayer.character);
		}
	}
}
