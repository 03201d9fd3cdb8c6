/*
 * Bridges Unity IAP to the game. On Start it registers every shop item as a consumable product,
 * and every level pack and every non-tutorial challenge as a non-consumable, then initializes the
 * store with itself as listener. The Buy methods map a game id to a product id and start a store
 * purchase, or grant it at once in debug mode or the editor. ProcessPurchase maps a product id
 * back to the first matching shop item, pack or challenge and raises the matching event. Pack
 * purchases also record the pack, add bonus coins and save.
 */
using com.fenvito.blackbox.Core;
using UnityEngine.Purchasing;
using System;
using UnityEngine;
using System.Collections.Generic;
using com.fenvito.blackbox.Gameplay.Shop;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Utils;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Challenges;

namespace com.fenvito.blackbox.Gameplay.Purchases
{
	public class PurchaseManager : MonoSingleton<PurchaseManager>, IStoreListener
	{
		// Unity IAP objects 
		private static IStoreController _storeController;
		/// <summary>
		/// Static, so they are shared by every instance. IsInitialized reports ready only once
		/// OnInitialized has stored both.
		/// </summary>
		private static IExtensionProvider _storeExtensionProvider;
		/// <summary>
		/// When set, BuyProductId skips the store and grants the product straight away, as it
		/// always does in the editor.
		/// </summary>
		public bool DebugMode;

		public static bool IsInitialized
		{
			get
			{
				return _storeController != null && _storeExtensionProvider != null;
			}
		}

		private void Start()
		{
			InitializePurchasing();
		}

		public event Action ShopInitializeComplete;

		public event Action<int, string> ShopItemPurchaseComplete;

		public event Action<int> PackPurchaseComplete;

		public event Action<int> GoldHintPurchaseComplete;

        private void InitializePurchasing()
		{
			// Returns early when a controller from an earlier initialization is already held, so
			// products are not registered twice.
			if (IsInitialized)
			{
				return;
			}

			var configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			List<ShopItemData> shopItems = ShopItemsStorage.Instance.ShopItems;
			foreach (var shopItem in shopItems)
			{
				configurationBuilder.AddProduct(shopItem.PurchaseId, ProductType.Consumable);
			}

			List<LevelPackData> levelPacks = LevelPacksStorage.Instance.LevelPacks;
			foreach (var levelPack in levelPacks)
			{
				configurationBuilder.AddProduct(levelPack.PurchaseId, ProductType.NonConsumable);
			}
			
			List<LevelConfig> levels = LevelsStorage.Instance.Levels;

      foreach (var level in levels)
      {
          // Tutorial challenges get no product. ProcessPurchase skips the same level by the same
          // name, so the two loops must stay in step.
          if (level.Name == "Tutorial") continue;

          List<ChallengeConfig> challenges = level.Challenges;

          foreach (var challenge in challenges)
					{
						configurationBuilder.AddProduct(challenge.PurchaseId, ProductType.NonConsumable);
					}
      }

			UnityPurchasing.Initialize(this, configurationBuilder);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_storeController = controller;
			_storeExtensionProvider = extensions;
			
			// Invoked directly rather than through SafeInvoke, so a subscriber must already be
			// attached when the store reports success.
			ShopInitializeComplete.Invoke();

			Debug.Log("PurchaseManager initialized");
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogError("PurchaseManager initialize failed. InitializationFailureReason: " + error);
		}

		public string GetLocalizedPrice(string purchaseId)
		{
			// Returns null before initialization or for an unknown product id, so callers need a
			// fallback label.
			if (_storeController == null)
			{
				return null;
			}

			Product p = _storeController.products.WithID(purchaseId);
			return p == null ? null : p.metadata.localizedPriceString;
		}

		public void BuyShopItem(int shopItemId)
		{
			ShopItemData shopItem = ShopItemsStorage.GetShopItemById(shopItemId);
			if (shopItem != null)
			{
				// An unknown shop item id is ignored without a log; the pack and gold hint methods
				// below behave the same way.
				BuyProductId(shopItem.PurchaseId);
			}
		}
		
		public void BuyLevelPack(int levelPackId)
		{
			LevelPackData levelPack = LevelPacksStorage.GetPackById(levelPackId);
			if (levelPack != null)
			{
				BuyProductId(levelPack.PurchaseId);
			}
		}
		
		public void BuyGoldHint(int challengeId)
		{
			ChallengeConfig challenge = LevelsStorage.Instance.GetChallenge(challengeId);
			if (challenge != null)
			{
				BuyProductId(challenge.PurchaseId);
			}
		}

		private void BuyProductId(string productId)
		{
			// In the editor or debug mode the product is granted immediately with the transaction
			// id "Unity-Transaction", without any store call.
			if (DebugMode || Application.isEditor)
			{
                ProcessPurchase(productId, "Unity-Transaction");
			}
			else if (IsInitialized)
			{
				Product product = _storeController.products.WithID(productId);

				if (product != null && product.availableToPurchase)
				{
					// The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
					_storeController.InitiatePurchase(product);
					Debug.Log(String.Format("Purchasing product: '{0}'", product.definition.id));
				}
				else
				{
					Debug.LogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				Debug.LogError("BuyProductID FAIL. Not initialized.");
			}
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			// Unity IAP calls this for each purchase it delivers. Matching uses the product
			// definition id, the same PurchaseId values registered at initialization.
			return ProcessPurchase(args.purchasedProduct.definition.id, args.purchasedProduct.transactionID);
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			Debug.LogError(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}

		/// <summary>
		/// Searches shop items, then level packs, then challenges, so a PurchaseId shared by two
		/// entries resolves to the first category. For example, an id that equals a pack's
		/// PurchaseId but no shop item's raises PackPurchaseComplete with that pack's id.
		/// </summary>
		private PurchaseProcessingResult ProcessPurchase(string productId, string transactionId)
		{
			List<ShopItemData> shopItems = ShopItemsStorage.Instance.ShopItems;
			foreach (var shopItem in shopItems)
			{
				if (String.Equals(productId, shopItem.PurchaseId, StringComparison.Ordinal))
				{
					OnShopItemPurchaseComplete(shopItem.Id, transactionId);
					return PurchaseProcessingResult.Complete;
				}
			}
			
			List<LevelPackData> levelPacks = LevelPacksStorage.Instance.LevelPacks;
			foreach (var levelPack in levelPacks)
			{
				if (String.Equals(productId, levelPack.PurchaseId, StringComparison.Ordinal))
				{
					OnLevelPackPurchaseComplete(levelPack.Id);
					return PurchaseProcessingResult.Complete;
				}
			}
			
			List<LevelConfig> levels = LevelsStorage.Instance.Levels;
			foreach (var level in levels)
			{
				if (level.Name == "Tutorial")
				{
					continue;
				}
				
				List<ChallengeConfig> challenges = level.Challenges;
				foreach (var challenge in challenges)
				{
					if (string.Equals(productId, challenge.PurchaseId, StringComparison.Ordinal))
					{
						OnGoldHintPurchaseComplete(challenge.Id);
						return PurchaseProcessingResult.Complete;
					}
				}
			}
			
			Debug.LogError(String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", productId));

			// Complete is returned even for unrecognized products, so the store finalizes the
			// transaction instead of delivering it again.
			return PurchaseProcessingResult.Complete;
		}
		
		private void OnShopItemPurchaseComplete(int shopItemId, string transactionId)
		{
			// Granting the shop item is left to subscribers, which also receive the transaction
			// id.
			ShopItemPurchaseComplete.SafeInvoke(shopItemId, transactionId);
		}
		
		private void OnLevelPackPurchaseComplete(int levelPackId)
		{
			// The pack id is recorded before the lookup, even if no pack matches. Coins are added
			// and data saved only when the pack is found.
			Game.DataKeeper.Data.BoughtLevelPacks.Add(levelPackId);
			LevelPackData levelPack = LevelPacksStorage.GetPackById(levelPackId);
			if (levelPack != null)
			{
				// For example, a pack with BonusCoins 500 raises a credit count of 200 to 700
				// before saving.
				Game.DataKeeper.Data.Credits.Count += levelPack.BonusCoins;
				Game.DataKeeper.Save();
			}
			PackPurchaseComplete.SafeInvoke(levelPackId);
		}

		private void OnGoldHintPurchaseComplete(int challengeId)
		{
			// Only raises the event; granting the hint is left to subscribers.
			GoldHintPurchaseComplete.SafeInvoke(challengeId);
		}
	}
}
