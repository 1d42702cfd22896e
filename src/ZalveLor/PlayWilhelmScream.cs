/*
 * Plays a clip at most once per save: on entry, only in the allowed scene and on a 1-in-100 roll,
 * after which a flag is saved through SaveGameManager so later loads skip it.
 */
using ZalveLor.SaveGame;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveLor
{
	public class PlayWilhelmScream : PlayerStateAction
	{
		public override void Awake()
		{
			this._screamPlayed = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_Wilhelm_Scream_Done, false, string.Empty);
		}

		public override void OnEnter()
		{
			string name = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			// Integer Range excludes its maximum, so values run 0 to 99 and only 0 passes.
			bool screamRolled = Random.Range(0, 100) == 0;
			if (!this._screamPlayed && name == this.allowedLevel.sceneName && screamRolled)
			{
				AudioManager.Instance.Play(this.clip, 1f, 0f, 0f, 1f, this.playerCtrl.transform.position, AudioReverbPreset.Off, AudioType.SFX, false, false, false, false, null);
				this._screamPlayed = true;
				SaveGameManager.SaveIdentifier<bool>(SaveGameIdentifier.G_Wilhelm_Scream_Done, true, string.Empty);
			}
		}

		public AudioClip clip;

		public Level allowedLevel;

		private bool _screamPlayed;
	}
}
