/*
 * Shop purchase that gives the buyer one bottle, empty when isEmpty is set, and deducts the item's
 * cost. It refuses when limited stock is used up or coins fall short; ShopItemCtrl lowers the
 * stock on a true result.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(fileName = "NewBottlePurchaseAction", menuName = "ZalveLor/Shop Purchase Actions/Bottle")]
    public class BottlePurchaseAction : ShopItemPurchaseAction
    {
        public bool isEmpty;

        public override bool OnPurchase(PlayerController buyer, ShopItemCtrl item)
        {
            if (item.availableStocks <= 0 && !item.HasInfiniteStocks())
                return false;

            if (buyer.Coins < item.cost)
                return false;

            buyer.HealCtrl.AddBottle(isEmpty);
            buyer.AddCoins(-item.cost);

            return true;
        }
    }
}
