/*
 * Carries the item list and name of the shop about to open: a shop trigger stores them here, and
 * the shop's controller and items read them back. ShopItemData pairs an item type with a stock
 * count.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    public class ShopDataManager : BaseBehaviour
    {
        [System.Serializable]
        public class ShopItemData
        {
            public ShopItemType type;
            public int availability;
        }

        public ShopDataManager.ShopItemData[] nextShopAvailableItems;

        public string nextShopName;

        public void SetAvailableItems(ShopDataManager.ShopItemData[] availableItemsRequested)
        {
            nextShopAvailableItems = availableItemsRequested;
        }
    }
}
