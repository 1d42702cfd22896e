/*
 * Wipes saved progress by saving the fresh-restart identifier as true, then reloading the scene at
 * build index zero.
 */
using ZalveLor.SaveGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;

namespace ZalveLor
{
	public class OptionsPageCtrl : BaseBehaviour
	{
		public void ResetSaveData()
		{
			SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Fresh_Restart, true, string.Empty);
			UnityEngine.SceneManagement.SceneManager.LoadScene(sceneBuildIndex: 0);
		}
	}
}
