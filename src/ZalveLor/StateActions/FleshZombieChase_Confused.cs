/*
 * A PlayerStateAction with no members of its own, so it adds nothing to what it inherits.
 */
namespace ZalveLor.StateActions
{
	public class FleshZombieChase_Confused : PlayerStateAction
	{
	}
}
