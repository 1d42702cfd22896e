/*
 * Holds the name string of the bomb collectable.
 */
namespace ZalveLor
{
	public class CollectableItemNames
	{
		public static readonly string Bomb="Bomb";
	}
}
