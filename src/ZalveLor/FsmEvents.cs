/*
 * Names of FSM events kept in one place, so senders and listeners use the same strings. Most
 * values equal their field names; BLOCK, JUGGLE_PUSH and ALREADY_DEAD map to different strings.
 */
namespace ZalveLor
{
	public static class FsmEvents
	{
		public static readonly string RESET = "RESET";
		public static readonly string G_RESET = "G_RESET";
		public static readonly string G_BUSY = "G_BUSY";

		public static readonly string HIT = "HIT";
		public static readonly string BREAK = "BREAK";
		/// <summary>
		/// The field name differs from the string; the FSM sees HIT_BLOCK.
		/// </summary>
		public static readonly string BLOCK = "HIT_BLOCK";
		public static readonly string REACTION = "REACTION";
		public static readonly string AIRBORNE_REACTION = "AIRBORNE_REACTION";
		public static readonly string JUGGLE_PUSH = "R_JUGGLE_PUSH";
		public static readonly string DEATH = "DEATH";
		public static readonly string ALREADY_DEAD = "G_DEAD";
		public static readonly string DISAPPEAR = "DISAPPEAR";

		public static readonly string TGT_ACQUIRED = "TGT_ACQUIRED";
		public static readonly string TGT_CHANGED = "TGT_CHANGED";
		public static readonly string TGT_LOST = "TGT_LOST";

		public static readonly string G_UI_SHOP = "G_UI_SHOP";
		public static readonly string G_UI_TUTORIAL_MESSAGE = "G_UI_TUTORIAL_MESSAGE";
		public static readonly string G_UI_HUD = "G_UI_HUD";
		public static readonly string G_UI_PAUSE_MENU = "G_UI_PAUSE_MENU";
		public static readonly string G_UI_DIALOGUE = "G_UI_DIALOGUE";
	}
}
