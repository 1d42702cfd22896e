/// <summary>
/// Holds input trigger names as shared static string fields that can be reassigned.
/// </summary>
public class TransitionTrigger
{
	public static string InputJump = "InputJump";
	public static string InputKick = "InputKick";
	public static string InputPunch = "InputPunch";
	public static string InputComboKick1 = "InputComboKick1";
}
