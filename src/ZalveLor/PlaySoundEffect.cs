/*
 * Looks up a sound by name in the scene's SoundFXManager, found with FindObjectOfType on each
 * entry, and plays it through AudioManager at the owner's position. The returned source is kept so
 * OnExit can stop it when destroyOnExit is set.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
	public class PlaySoundEffect : HutongGames.PlayMaker.FsmStateAction
	{
		public override void Reset()
		{
			this.volume = 1f;
			this.delay = 0f;
			this.cut = 0f;
			this.pitch = 1f;
		}

		public override void OnEnter()
		{
			this._sfxm = UnityEngine.Object.FindObjectOfType<SoundFXManager>();
			AudioClip sound = this._sfxm.GetSound(this.fxName.Value);
			if (sound == null)
			{
				Debug.Log("Audio clip is null, you fuck!");
				base.Finish();
			}
			this._a = AudioManager.Instance.Play(sound, this.volume.Value, this.delay.Value, this.cut.Value, this.pitch.Value, base.Owner.transform.position, this.reverbPreset, this.type, this.loop.Value, this.destroyOnExit.Value, false, false, null);
			// Stored only when saveInstance is bound, so later actions in the FSM can reach the
			// playing source.
			if (!this.saveInstance.IsNone)
			{
				this.saveInstance.Value = this._a.gameObject;
			}
		}

		public override void OnExit()
		{
			if (this.destroyOnExit.Value)
			{
				AudioManager.Instance.Stop(this._a, true);
			}
		}

		public HutongGames.PlayMaker.FsmString fxName;

		[HutongGames.PlayMaker.HasFloatSlider(0f, 1f)]
		public HutongGames.PlayMaker.FsmFloat volume = 1f;

		public HutongGames.PlayMaker.FsmFloat delay = 0f;

		public HutongGames.PlayMaker.FsmFloat cut = 0f;

		public HutongGames.PlayMaker.FsmFloat pitch = 1f;

		public HutongGames.PlayMaker.FsmBool loop;

		public HutongGames.PlayMaker.FsmBool destroyOnExit;

		public AudioReverbPreset reverbPreset;

		public AudioType type;

		public HutongGames.PlayMaker.FsmGameObject saveInstance;

		private SoundFXManager _sfxm;

		private AudioSourceController _a;
	}
}
