/*
 * Plays a clip through AudioManager at the owner's position on state entry and keeps the returned
 * source controller, so OnExit can stop it when destroyOnExit is set. A successful play does not
 * call Finish, so the action stays active until the state is left.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class PlaySound : PlayerStateAction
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
		Object @object = this.clip.Value as AudioClip;
		if (@object == null)
		{
			Debug.Log(this.LogTag + "Audio clip is null, you fuck!");
			base.Finish();
			return;
		}
		this._a = AudioManager.Instance.Play(@object as AudioClip, this.volume.Value, this.delay.Value, this.cut.Value, this.pitch.Value, base.Owner.transform.position, this.reverbPreset, this.type, this.loop.Value, this.destroyOnExit.Value, this.force2DAudio.Value, false, null);
		if (this.parentInstance.Value)
		{
			// Parenting to the player makes the sound follow the player rather than stay where it
			// started.
			this._a.transform.SetParent(this.playerCtrl.transform);
		}
		// Written only when the field is bound to an FSM variable.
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

	[ObjectType(typeof(AudioClip))]
	public FsmObject clip;

	[HasFloatSlider(0f, 1f)]
	public FsmFloat volume = 1f;

	public FsmFloat delay = 0f;

	public FsmFloat cut = 0f;

	public FsmFloat pitch = 1f;

	public FsmBool loop;

	public FsmBool destroyOnExit;

	public AudioReverbPreset reverbPreset;

	public ZalveLor.AudioType type;

	public FsmBool force2DAudio;

	public FsmBool parentInstance;

	public FsmGameObject saveInstance;

	private AudioSourceController _a;
}
