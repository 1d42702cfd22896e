/*
 * Sets the chosen AudioSource's volume, ranging 0 to 1 with a default of 1, then plays it and
 * finishes without waiting for the sound to end.
 */
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class PlayAudioSource : FsmStateAction
{
	[ObjectType(typeof(UnityEngine.AudioSource))]
	public FsmObject source;

	[HasFloatSlider(0f,1f)]
	public FsmFloat volume = 1f;

	public override void Reset()
	{
		source = null;
	}

	public override void OnEnter()
	{
		var audioSource = source.Value as UnityEngine.AudioSource;
		audioSource.volume = volume.Value;
		audioSource.Play();

		Finish();
	}
}
