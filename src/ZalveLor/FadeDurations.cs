/*
 * Shared fade duration for in-game transitions, held in a mutable static.
 */
namespace ZalveLor
{
	public class FadeDurations
	{
		public static float INGAME_TRANSITION=0.3f;
	}
}
