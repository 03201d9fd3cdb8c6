/*
 * Serializable record of one shop product: lookup Id, store PurchaseId, type and Amount used when
 * granting it, localization terms, icon prefab, fallback Cost and the highlight-panel flag.
 */
using System;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Shop
{
    [Serializable]
    public class ShopItemData
    {
        public int Id;
        public string PurchaseId;
        public ShopItemType ItemType;
        public int Amount;
        public string TitleTerm;
        public string DescriptionTerm;
        public GameObject IconPrefab;
        public float Cost;
        public bool Hit;
    }
}
