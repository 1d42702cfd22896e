/*
 * An EnemyCtrl subtype that adds no members of its own.
 */
namespace ZalveLor.CharacterSpecific
{
    public class BrixCtrl : EnemyCtrl
    {
    }
}
