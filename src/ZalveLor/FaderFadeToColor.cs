/*
 * On entry, passes fadeTime and forceStartTransparent to Fader.FadeToColor with a final true flag.
 */
namespace ZalveLor
{
	public class FaderFadeToColor : HutongGames.PlayMaker.FsmStateAction
	{
		public HutongGames.PlayMaker.FsmFloat fadeTime;

		public HutongGames.PlayMaker.FsmBool forceStartTransparent;

		public override void OnEnter()
		{
			Fader.FadeToColor(fadeTime.Value, forceStartTransparent.Value, true);
		}
	}
}
