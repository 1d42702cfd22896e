/*
 * Plays one random clip once through AudioManager at the owner's position, with the given volume,
 * delay and cut and a pitch between minPitch and maxPitch, then finishes. A null clip is logged
 * and ends the action without sound.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class PlaySoundRandom:PlayerStateAction
	{
		public AudioClip[] clips;
		
		[HasFloatSlider(0, 1)]
		public FsmFloat volume = 1;

		public FsmFloat delay = 0;
		public FsmFloat cut = 0;
		public FsmFloat minPitch = 1;
		public FsmFloat maxPitch = 1.2f;
		public AudioReverbPreset reverbPreset;

		public override void Reset()
		{
			volume = 1;
			delay = 0;
			cut = 0;
			minPitch = 1;
			maxPitch = 1.2f;
		}

		public override void OnEnter()
		{
			var clip = clips[Random.Range(0, clips.Length)];
			if (clip == null)
			{
				Debug.LogError(LogTag + "Audio clip is null, you fuck!");
				Finish();
				return;
			}

			var pitch = Random.Range(minPitch.Value, maxPitch.Value);
			AudioManager.Instance.Play(clip, volume.Value, delay.Value, cut.Value, pitch, Owner.transform.position, reverbPreset, AudioType.SFX);
			
			Finish();
		}
	}
}
