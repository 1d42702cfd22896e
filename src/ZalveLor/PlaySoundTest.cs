/*
 * Plays the assigned clip once as a sound effect at the owner's position and finishes at once,
 * with loop, destroy-on-exit and forced 2D off; the clip goes to AudioManager.Play without a null
 * check.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
	public class PlaySoundTest : HutongGames.PlayMaker.FsmStateAction
	{
		public override void Reset()
		{
			this.clip = null;
			this.volume = 1f;
			this.delay = 0f;
			this.cut = 0f;
			this.pitch = 1f;
		}

		public override void OnEnter()
		{
			UnityEngine.Object @object = this.clip.Value as AudioClip;
			AudioManager.Instance.Play(@object as AudioClip, this.volume.Value, this.delay.Value, this.cut.Value, this.pitch.Value, base.Owner.transform.position, this.reverbPreset, AudioType.SFX, false, false, false, false, null);
			base.Finish();
		}

		[HutongGames.PlayMaker.ObjectType(typeof(AudioClip))]
		public HutongGames.PlayMaker.FsmObject clip;

		public AudioReverbPreset reverbPreset;

		[HutongGames.PlayMaker.HasFloatSlider(0f, 1f)]
		public HutongGames.PlayMaker.FsmFloat volume = 1f;

		public HutongGames.PlayMaker.FsmFloat delay = 0f;

		public HutongGames.PlayMaker.FsmFloat cut = 0f;

		public HutongGames.PlayMaker.FsmFloat pitch = 1f;
	}
}
