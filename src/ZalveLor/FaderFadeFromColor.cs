/*
 * On entry, hands fadeTime, forceStartColor and delay to Fader.FadeToTransparent with a final true
 * flag.
 */
namespace ZalveLor
{
	public class FaderFadeFromColor : HutongGames.PlayMaker.FsmStateAction
	{
		public HutongGames.PlayMaker.FsmFloat fadeTime;

		public HutongGames.PlayMaker.FsmFloat delay;

		public HutongGames.PlayMaker.FsmBool forceStartColor;

		public override void OnEnter()
		{
			Fader.FadeToTransparent(fadeTime.Value, forceStartColor.Value, delay.Value, true);
		}
	}
}
