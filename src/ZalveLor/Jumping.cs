/*
 * Declares an empty Jumping class in the ZalveLor namespace.
 */
namespace ZalveLor
{
	public class Jumping
	{
	}
}
