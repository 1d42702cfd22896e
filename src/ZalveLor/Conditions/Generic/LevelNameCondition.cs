/*
 * Passes when the active scene's name contains the configured text, ignoring case by lowering both
 * strings; e.g. a scene named Level_Forest matches a contains value of forest.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveLor.Conditions.Generic
{
	[CreateAssetMenu(fileName = "NewLevelNameCondition", 
		menuName = "ZalveLor/Conditions/Generic/Level Name Condition")]
	public class LevelNameCondition : GenericCondition {

		public string contains;

		public override bool Check () 
		{
			var currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene ();

			var result = currentScene.name.ToLower ().Contains (contains.ToLower ());

			return result;
		}
	}
}
