/*
 * Enum of the four kinds of item a shop can offer.
 */
using UnityEngine;

namespace ZalveLor
{
    public enum ShopItemType
    {
        ShotgunShell,
        FullBottle,
        EmptyBottle,
        BottleRefill
    }
}
