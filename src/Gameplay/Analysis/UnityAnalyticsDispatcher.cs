/*
 * Reports player activity to Unity Analytics, with each handler turning one gameplay or purchase
 * notification into a named custom event. Initialize runs through RuntimeInitializeOnLoadMethod
 * and subscribes handlers to EventSystem messages and to three PurchaseManager delegates. Handlers
 * resolve the ids a message carries into configs from LevelsStorage, LevelPacksStorage,
 * LevelRequirementsStorage or ShopItemsStorage, and into saved progress from Game.DataKeeper.Data.
 * They then send a parameter dictionary. Every event includes OverallIngameTime as
 * TimeSpentInGame, and localized names pass through GetTermValue so reports read the same whatever
 * language the player uses.
 */
using System;
using System.Collections.Generic;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Gameplay.Purchases;
using com.fenvito.blackbox.Gameplay.Shop;
using I2.Loc;
using UnityEngine;
using UnityEngine.Analytics;

namespace com.fenvito.blackbox.Gameplay.Analysis {
	public static class UnityAnalyticsDispatcher {

		//-----------------------------------------------------------------------------
		// Initialization
		//-----------------------------------------------------------------------------
		
		[RuntimeInitializeOnLoadMethod]
		private static void Initialize() {
			// Unity calls this once, after the first scene loads, which is the default timing for
			// RuntimeInitializeOnLoadMethod. Any message dispatched before then is not reported,
			// and nothing here unsubscribes, so the handlers stay attached for the whole session.
			EventSystem.Subscribe<ChallengeCompleted>(OnChallengeCompleted);
			EventSystem.Subscribe<LevelCompleted>(OnLevelCompleted);
			EventSystem.Subscribe<LevelOpened>(OnLevelOpened);
			EventSystem.Subscribe<CreditsOpened>(OnCreditsOpened);
			EventSystem.Subscribe<PlayServicesOpened>(OnPlayServicesOpened);
			EventSystem.Subscribe<ShopOpened>(OnShopOpened);
			EventSystem.Subscribe<HintsOpened>(OnHintsOpened);
			EventSystem.Subscribe<HintRevealRequested>(OnHintRevealRequested);
			EventSystem.Subscribe<GoldHintOfferShown>(OnGoldHintDetailsShown);
			EventSystem.Subscribe<MapBlockClicked>(OnMapBlockClicked);
			EventSystem.Subscribe<MapBlockUnlocked>(OnMapBlockUnlocked);
			EventSystem.Subscribe<LevelPackOfferShown>(OnLevelPackOfferShown);
			EventSystem.Subscribe<RateCompleted>(OnRateCompleted);
			EventSystem.Subscribe<ShareCompleted>(OnShareCompleted);
			EventSystem.Subscribe<ShareScreenshotClicked>(OnShareScreenshotClicked);
			EventSystem.Subscribe<ShopItemClicked>(OnShopItemClicked);
			// Purchase results arrive as PurchaseManager delegates rather than EventSystem
			// messages, so these handlers take raw ids instead of a message object.
			// PurchaseManager.Instance must already be usable when Initialize runs.
			PurchaseManager.Instance.ShopItemPurchaseComplete += OnShopItemPurchased;
			PurchaseManager.Instance.GoldHintPurchaseComplete += OnGoldHintPurchased;
			PurchaseManager.Instance.PackPurchaseComplete += OnLevelPackPurchased;
		}
		
		//-----------------------------------------------------------------------------
		// Events
		//-----------------------------------------------------------------------------

		private static void OnChallengeCompleted(ChallengeCompleted data) {
			// A challenge message carries only the challenge id, so the owning level is looked up
			// first to read the time stored in that level's save data.
			LevelConfig level = LevelsStorage.Instance.GetLevelByChallengeId(data.ChallengeId);
			GameData.LevelData levelData = Game.DataKeeper.Data.GetLevelData(level.Id);
			ChallengeConfig challenge = LevelsStorage.Instance.GetChallenge(data.ChallengeId);
			// InitialCompletion is true only the first time the challenge is solved, because
			// Box.Complete reads it from the saved flag before setting that flag.
			Analytics.CustomEvent("ChallengeCompleted", new Dictionary<string, object> {
				{ "Id", challenge.Id },
				{ "Name", challenge.Name },
				{ "TimeSpentInLevel", levelData.TimeSpent },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime },
				{ "InitialCompletion", data.InitialCompletion }
			});
		}

		private static void OnLevelCompleted(LevelCompleted data) {
			// Level messages carry the level id directly, so no challenge-to-level lookup is
			// needed here.
			GameData.LevelData levelData = Game.DataKeeper.Data.GetLevelData(data.LevelId);
			LevelConfig level = LevelsStorage.Instance.GetLevel(data.LevelId);
			Analytics.CustomEvent("LevelCompleted", new Dictionary<string, object> {
				{ "Id", level.Id },
				{ "Name", level.Name },
				{ "TimeSpentInLevel", levelData.TimeSpent },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		/// <summary>
		/// Sent before any level time matters, so only the level identity and total play time are
		/// recorded.
		/// </summary>
		private static void OnLevelOpened(LevelOpened data) {
			LevelConfig level = LevelsStorage.Instance.GetLevel(data.LevelId);
			Analytics.CustomEvent("LevelOpened", new Dictionary<string, object> {
				{ "Id", level.Id },
				{ "Name", level.Name },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		/// <summary>
		/// Screen-open messages carry nothing worth sending, so only total play time is recorded.
		/// </summary>
		private static void OnCreditsOpened(CreditsOpened data) {
			Analytics.CustomEvent("CreditsOpened", new Dictionary<string, object> {
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnPlayServicesOpened(PlayServicesOpened data) {
			Analytics.CustomEvent("PlayServicesOpened", new Dictionary<string, object> {
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnShopOpened(ShopOpened data) {
			Analytics.CustomEvent("ShopOpened", new Dictionary<string, object> {
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnHintsOpened(HintsOpened data) {
			LevelConfig level = LevelsStorage.Instance.GetLevelByChallengeId(data.ChallengeId);
			GameData.LevelData levelData = Game.DataKeeper.Data.GetLevelData(level.Id);
			ChallengeConfig challenge = LevelsStorage.Instance.GetChallenge(data.ChallengeId);
			// The saved Complete flag shows whether hints were opened for a challenge the player
			// had already solved.
			GameData.ChallengeData challengeData = Game.DataKeeper.Data.GetChallengeData(data.ChallengeId);
			Analytics.CustomEvent("HintsOpened", new Dictionary<string, object> {
				{ "ChallegenId", challenge.Id },
				{ "ChallegenName", challenge.Name },
				{ "ChallegenCompleted", challengeData.Complete },
				{ "TimeSpentInLevel", levelData.TimeSpent },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnHintRevealRequested(HintRevealRequested data) {
			LevelConfig level = LevelsStorage.Instance.GetLevelByChallengeId(data.ChallengeId);
			ChallengeConfig challenge = LevelsStorage.Instance.GetChallenge(data.ChallengeId);
			GameData.LevelData levelData = Game.DataKeeper.Data.GetLevelData(level.Id);
			GameData.ChallengeData challengeData = Game.DataKeeper.Data.GetChallengeData(data.ChallengeId);
			// Hint index, cost and affordability come straight from the message, so reports can
			// separate reveals the player could pay for from ones they could not.
			Analytics.CustomEvent("HintRevealRequested", new Dictionary<string, object> {
				{ "ChallegenId", challenge.Id },
				{ "ChallegenName", challenge.Name },
				{ "ChallegenCompleted", challengeData.Complete },
				{ "HintIndex", data.HintIndex },
				{ "HintCost", data.Cost },
				{ "IsHintAffordable", data.IsAffordable },
				{ "TimeSpentInLevel", levelData.TimeSpent },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		/// <summary>
		/// Handles GoldHintOfferShown messages despite its name, and forwards the message's
		/// PurchaseCanceled flag as given.
		/// </summary>
		private static void OnGoldHintDetailsShown(GoldHintOfferShown data) {
			LevelConfig level = LevelsStorage.Instance.GetLevelByChallengeId(data.ChallengeId);
			ChallengeConfig challenge = LevelsStorage.Instance.GetChallenge(data.ChallengeId);
			GameData.LevelData levelData = Game.DataKeeper.Data.GetLevelData(level.Id);
			GameData.ChallengeData challengeData = Game.DataKeeper.Data.GetChallengeData(data.ChallengeId);
			Analytics.CustomEvent("GoldHintOfferShown", new Dictionary<string, object> {
				{ "ChallegenId", challenge.Id },
				{ "ChallegenName", challenge.Name },
				{ "ChallegenCompleted", challengeData.Complete },
				{ "PurchaseCanceled", data.PurchaseCanceled },
				{ "TimeSpentInLevel", levelData.TimeSpent },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnLevelPackOfferShown(LevelPackOfferShown data) {
			// Packs are looked up through the static LevelPacksStorage, and the pack's name term
			// is translated to English before sending.
			LevelPackData pack = LevelPacksStorage.GetPackById(data.PackId);
			Analytics.CustomEvent("LevelPackOfferShown", new Dictionary<string, object> {
				{ "PackId", pack.Id },
				{ "PackName", GetTermValue(pack.NameTerm) },
				{ "PurchaseCanceled", data.PurchaseCanceled },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnMapBlockClicked(MapBlockClicked data) {
			// Block messages carry a requirements id, and the requirements record is fetched only
			// to report its Name next to the block's own name.
			LevelRequirementsData requirements = LevelRequirementsStorage.Instance.Get(data.UnlockRequirementsId);
			Analytics.CustomEvent("MapBlockClicked", new Dictionary<string, object> {
				{ "BlockerName", data.Name },
				{ "RequirementsName", requirements.Name },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnMapBlockUnlocked(MapBlockUnlocked data) {
			LevelRequirementsData requirements = LevelRequirementsStorage.Instance.Get(data.UnlockRequirementsId);
			Analytics.CustomEvent("MapBlockUnlocked", new Dictionary<string, object> {
				{ "BlockerName", data.Name },
				{ "RequirementsName", requirements.Name },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		/// <summary>
		/// Rate and share completions likewise carry only total play time.
		/// </summary>
		private static void OnRateCompleted(RateCompleted data) {
			Analytics.CustomEvent("RateCompleted", new Dictionary<string, object> {
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnShareCompleted(ShareCompleted data) {
			Analytics.CustomEvent("ShareCompleted", new Dictionary<string, object> {
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnShareScreenshotClicked(ShareScreenshotClicked data) {
			// Sends the same challenge and timing fields as HintsOpened, resolved through the same
			// level, challenge and save lookups.
			LevelConfig level = LevelsStorage.Instance.GetLevelByChallengeId(data.ChallengeId);
			GameData.LevelData levelData = Game.DataKeeper.Data.GetLevelData(level.Id);
			ChallengeConfig challenge = LevelsStorage.Instance.GetChallenge(data.ChallengeId);
			GameData.ChallengeData challengeData = Game.DataKeeper.Data.GetChallengeData(data.ChallengeId);
			Analytics.CustomEvent("ShareScreenshotClicked", new Dictionary<string, object> {
				{ "ChallegenId", challenge.Id },
				{ "ChallegenName", challenge.Name },
				{ "ChallegenCompleted", challengeData.Complete },
				{ "TimeSpentInLevel", levelData.TimeSpent },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnShopItemClicked(ShopItemClicked data) {
			// The clicked item's data travels inside the message, so no storage lookup is needed.
			// OnShopItemPurchased, by contrast, receives only an id.
			Analytics.CustomEvent("ShopItemClicked", new Dictionary<string, object> {
				{ "Id", data.Data.Id },
				{ "Type", data.Data.ItemType },
				{ "Name", GetTermValue(data.Data.TitleTerm) },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnGoldHintPurchased(int challengeId) {
			// Runs from PurchaseManager.GoldHintPurchaseComplete with just the challenge id, and
			// sends the same fields as HintsOpened.
			LevelConfig level = LevelsStorage.Instance.GetLevelByChallengeId(challengeId);
			GameData.LevelData levelData = Game.DataKeeper.Data.GetLevelData(level.Id);
			ChallengeConfig challenge = LevelsStorage.Instance.GetChallenge(challengeId);
			GameData.ChallengeData challengeData = Game.DataKeeper.Data.GetChallengeData(challengeId);
			Analytics.CustomEvent("GoldHintPurchased", new Dictionary<string, object> {
				{ "ChallegenId", challenge.Id },
				{ "ChallegenName", challenge.Name },
				{ "ChallegenCompleted", challengeData.Complete },
				{ "TimeSpentInLevel", levelData.TimeSpent },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnLevelPackPurchased(int packId) {
			// Runs from PurchaseManager.PackPurchaseComplete and reports the pack's Id and English
			// name.
			LevelPackData pack = LevelPacksStorage.GetPackById(packId);
			Analytics.CustomEvent("LevelPackPurchased", new Dictionary<string, object> {
				{ "Id", pack.Id },
				{ "Name", GetTermValue(pack.NameTerm) },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		private static void OnShopItemPurchased(int shopItemId, string transactionId) {
			// Looks the item up by id to report its type and English title.
			ShopItemData shopItem = ShopItemsStorage.GetShopItemById(shopItemId);
			Analytics.CustomEvent("ShopItemPurchased", new Dictionary<string, object> {
				{ "Id", shopItem.Id },
				{ "Type", shopItem.ItemType },
				{ "Name", GetTermValue(shopItem.TitleTerm) },
				{ "TimeSpentInGame", Game.DataKeeper.Data.OverallIngameTime }
			});
		}

		//-----------------------------------------------------------------------------
		// Miscellaneous
		//-----------------------------------------------------------------------------

		private static string GetTermValue(string term) {
			// Uses I2 Localization's simple translation for the fixed language code "en", so event
			// parameters stay the same whichever language the player has selected.
			return LocalizationManager.GetSimpleTranslation(term, "en");
		}
	}
}
