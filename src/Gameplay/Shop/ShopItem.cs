/*
 * Shows one shop product and starts its purchase. ShopScreen calls Initialize with a ShopItemData
 * to fill in the title, description, a fallback dollar price and the icon. Once the purchase
 * manager reports its store initialized, the store's localized price replaces the fallback. The
 * buy button is enabled only while the manager is initialized. A click both dispatches a
 * ShopItemClicked event and asks the manager to buy the item by its Id.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Purchases;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Shop
{
    public class ShopItem : UIBehaviour
    {
        private ShopItemData _data;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _description;

        [SerializeField]
        private Transform _iconContainer;

        [SerializeField]
        private Text _cost;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private RectTransform _hitPanel;

        protected override void Awake()
        {
            base.Awake();
            _button.onClick.AddListener(OnButtonClick);
            // Unsubscribed in OnDestroy, so a destroyed item gets no further callbacks.
            MonoSingleton<PurchaseManager>.Instance.ShopInitializeComplete += OnShopInitializeComplete;
        }

        public void Initialize(ShopItemData itemData)
        {
            _data = itemData;
            _title.text = MonoSingleton<Localization.LocalizationManager>.Instance.GetString(itemData.TitleTerm);
            _description.text = MonoSingleton<Localization.LocalizationManager>.Instance.GetString(itemData.DescriptionTerm);
            // Fallback price from the configured Cost, shown until the store supplies a localized
            // one.
            _cost.text = string.Format("${0}", itemData.Cost);
            Instantiate(itemData.IconPrefab, _iconContainer, false);

            if (_hitPanel != null)
            {
                _hitPanel.gameObject.SetActive(itemData.Hit);
            }
        }

        protected void OnShopInitializeComplete()
        {
            var purchaseIdCost = MonoSingleton<PurchaseManager>.Instance.GetLocalizedPrice(_data.PurchaseId);
            // A null price from the manager leaves the fallback text in place.
            if (purchaseIdCost != null)
            {
                _cost.text = purchaseIdCost;
            }
        }

        private void Update()
        {
            if (_button != null)
            {
                // Checked every frame, so buttons become usable as soon as the store finishes
                // initializing.
                _button.interactable = PurchaseManager.IsInitialized;
            }
        }

        private void OnButtonClick()
        {
            Framework.Events.EventSystem.Dispatch(new ShopItemClicked(_data));
            MonoSingleton<PurchaseManager>.Instance.BuyShopItem(_data.Id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The manager may already be gone during shutdown, so the unsubscribe is guarded.
            if (MonoSingleton<PurchaseManager>.Instance != null)
            {
                MonoSingleton<PurchaseManager>.Instance.ShopInitializeComplete -= OnShopInitializeComplete;
            }
        }
    }
}
