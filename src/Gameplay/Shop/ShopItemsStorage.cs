/*
 * Asset listing every ShopItemData the shop builds from. GetShopItemById returns the first entry
 * with a matching Id, or null when none matches, because List.Find returns the default value for
 * reference types.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Utils.Attributes;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Shop
{
    [CreateAssetMenu(fileName = "ShopItemsStorage")]
    [ResourcePath("ShopItemsStorage")]
    public class ShopItemsStorage : ScriptableSingleton<ShopItemsStorage>
    {
        public List<ShopItemData> ShopItems = new List<ShopItemData>();

        public static ShopItemData GetShopItemById(int shopItemId)
        {
            return Instance.ShopItems.Find(s => s.Id == shopItemId);
        }
    }
}
