/*
 * Base for purchase effect assets; a true result makes ShopItemCtrl lower limited stock.
 */
using UnityEngine;

namespace ZalveLor
{
    public abstract class ShopItemPurchaseAction : ScriptableObject
    {
        public abstract bool OnPurchase(PlayerController buyer, ShopItemCtrl item);
    }
}
