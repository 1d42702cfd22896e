/*
 * Shop purchase that refills one of the buyer's bottles. It checks stock and coins like the other
 * actions, but charges only when RefillBottle reports success, so a failed refill costs nothing
 * and, returning false, leaves stock untouched.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(fileName = "NewBottleRefillPurchaseAction", menuName = "ZalveLor/Shop Purchase Actions/Bottle Refill")]
    public class BottleRefillPurchaseAction : ShopItemPurchaseAction
    {
        public override bool OnPurchase(PlayerController buyer, ShopItemCtrl item)
        {
            if (item.availableStocks <= 0 && !item.HasInfiniteStocks())
                return false;

            if (buyer.Coins < item.cost)
                return false;

            var didItRefill = buyer.HealCtrl.RefillBottle();

            if (didItRefill)
                buyer.AddCoins(-item.cost);

            return didItRefill;
        }
    }
}
