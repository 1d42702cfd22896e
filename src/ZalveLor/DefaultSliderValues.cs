/*
 * Display strings for a slider's on and off states.
 */
namespace ZalveLor
{
	public class DefaultSliderValues
	{
		public const string ON="Yes";

		public const string OFF="No";
	}
}
