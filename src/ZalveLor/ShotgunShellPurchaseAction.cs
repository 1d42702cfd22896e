/*
 * Shop purchase that gives the buyer one shotgun shell and deducts the item's cost. It refuses
 * when limited stock is used up or coins fall short; ShopItemCtrl lowers the stock on a true
 * result.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(fileName = "NewShotgunShellPurchaseAction", menuName = "ZalveLor/Shop Purchase Actions/Shotgun Shell")]
    public class ShotgunShellPurchaseAction : ShopItemPurchaseAction
    {
        public override bool OnPurchase(PlayerController buyer, ShopItemCtrl item)
        {
            if (item.availableStocks <= 0 && !item.HasInfiniteStocks())
                return false;

            if (buyer.Coins < item.cost)
                return false;

            buyer.AddShotgunBullets(1);
            buyer.AddCoins(-item.cost);

            return true;
        }
    }
}
