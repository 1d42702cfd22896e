/*
 * Plays a random clip through AudioManager at the owner's position, first after startDelay and
 * then every timeBetween seconds, with a pitch between minPitch and maxPitch, until the state
 * exits. OnEnter starts a delay coroutine, which starts the repeat coroutine. _play gates the
 * loop, and OnExit clears it and stops whichever coroutine still runs.
 */
using System.Collections;
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlaySoundRepeatedly:PlayerStateAction
{
	public AudioClip[] clips;
	public FsmFloat timeBetween;
	public FsmFloat startDelay;
	[HasFloatSlider(0, 1)]
	public FsmFloat volume = 1;
	public FsmFloat cut = 0;
	public FsmFloat minPitch = 1;
	public FsmFloat maxPitch = 1.2f;
	public AudioReverbPreset reverbPreset;

	private Coroutine _repeater, _delayer;
	private AudioSource _source;
	private AudioReverbFilter _reverbFilter;
	private bool _play;

	public override void OnEnter() {
		Init();
	}

	public override void OnExit()
	{
		_play = false;
		if(_repeater != null) StopCoroutine(_repeater);
		if(_delayer != null) StopCoroutine(_delayer);
	}

	private IEnumerator StartWithDelay()
	{
		yield return new WaitForSeconds(startDelay.Value);
		
		_play = true;
		_repeater = StartCoroutine(PlayRepeatedly());
		_delayer = null;
	}

	private IEnumerator PlayRepeatedly()
	{
		while (_play)
		{
			PlaySound();
			yield return new WaitForSeconds(timeBetween.Value);
		}
		_repeater = null;
	}

	private void Init()
	{
		_delayer = StartCoroutine(StartWithDelay());
	}

	private void PlaySound()
	{
		// The int overload of Random.Range excludes its maximum, so with 3 clips the index is 0, 1
		// or 2.
		var clip = clips[Random.Range(0, clips.Length)];
		if (clip == null)
		{
			Debug.LogError(LogTag + "Audio clip is null, you fuck!");
			Finish();
			return;
		}

		var pitch = Random.Range(minPitch.Value, maxPitch.Value);
		AudioManager.Instance.Play(clip, volume.Value, 0, cut.Value, pitch, Owner.transform.position, reverbPreset, ZalveLor.AudioType.SFX);
	}
}
