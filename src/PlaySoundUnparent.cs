/*
 * Fires a one-shot sound effect at the owner's position and finishes in the same frame, with
 * looping, destroy-on-exit and forced 2D all off and no parenting.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class PlaySoundUnparent : HutongGames.PlayMaker.FsmStateAction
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
		// The as-cast yields null for an unset clip or an object that is not an AudioClip, which
		// takes the error branch that names the owner and the state.
		Object @object = this.clip.Value as AudioClip;
		if (@object == null)
		{
			Debug.LogErrorFormat("{0} - {1} - Audio clip is null, you fuck!", new object[]
			{
				base.Owner.name,
				base.State.Name
			});
			base.Finish();
		}
		ZalveLor.AudioManager.Instance.Play(@object as AudioClip, this.volume.Value, this.delay.Value, this.cut.Value, this.pitch.Value, base.Owner.transform.position, this.reverbPreset, ZalveLor.AudioType.SFX, false, false, false, false, null);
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
