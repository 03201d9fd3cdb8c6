/*
 * Sends analytics hits to a GoogleAnalyticsV4 tracker found in the loaded scene. On load,
 * Initialize finds the tracker, subscribes handlers to game events and to the purchase manager's
 * completion events, then logs a launch event and a Map screen view. Each handler looks up pack,
 * level, challenge or shop-item data by id and builds one event or item hit, most carrying overall
 * in-game time as custom metric 1. Shop and credits openings are reported only the first time,
 * guarded by flags the nested keeper class stores in PlayerPrefs.
 */
using System;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Gameplay.Purchases;
using com.fenvito.blackbox.Gameplay.Shop;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Analysis
{
    public class GoogleAnalyticsDispatcher
    {
        private static readonly string CategorySystem = "System";
        private static readonly string CategoryGame = "Game";
        /// <summary>
        /// Custom metric and dimension indices. Each hit puts its values at these slots, so
        /// changing a number moves that data to a different index.
        /// </summary>
        private static readonly int MetricTimeSpentInGame = 1;
        private static readonly int MetricTimeSpentInLevel = 2;
        private static readonly int DimensionPackId = 1;
        private static readonly int DimensionChallengeId = 2;
        private static readonly int DimensionLevelId = 3;

        /// <summary>
        /// Shared by every handler and assigned only in Initialize, before any listener is added or
        /// any hit is logged.
        /// </summary>
        private static GoogleAnalyticsV4 _tracker;
        
        /// <summary>
        /// With the attribute's default timing, Unity calls this once after the first scene loads,
        /// so FindObjectOfType can see a tracker placed in that scene. The tracker must be found
        /// first because the launch event and every handler use it.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            _tracker = GameObject.FindObjectOfType<GoogleAnalyticsV4>();
            InitializeListeners();
            LogLaunchEvent();
        }

        private static void InitializeListeners()
        {
            EventSystem.Subscribe<TutorialCompleted>(OnTutorialCompleted);
            EventSystem.Subscribe<ShopOpened>(OnShopOpened);
            EventSystem.Subscribe<CreditsOpened>(OnCreditsOpened);
            EventSystem.Subscribe<LevelCompleted>(OnLevelCompleted);
            EventSystem.Subscribe<LevelOpened>(OnLevelOpened);
            EventSystem.Subscribe<LevelPackUnlocked>(OnLevelPackUnlocked);
            EventSystem.Subscribe<GoldHintOfferShown>(OnGoldHintDetailsShown);
            EventSystem.Subscribe<SecretLevelUnlocked>(OnSecretLevelUnlocked);
            
            // Unlike the event-system subscriptions, these are C# events on the PurchaseManager
            // singleton, so its instance must be reachable when Initialize runs.
            MonoSingleton<PurchaseManager>.Instance.PackPurchaseComplete += OnLevelPackPurchased;
            MonoSingleton<PurchaseManager>.Instance.ShopItemPurchaseComplete += OnShopItemPurchased;
        }

        private static void LogLaunchEvent()
        {
            _tracker.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory(CategorySystem)
                    .SetEventAction("Launch"));
            // start game look at map
            _tracker.LogScreen("Map");
        }

        private static void OnTutorialCompleted(TutorialCompleted data)
        {
            _tracker.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory(CategoryGame)
                    .SetEventAction("TutorialCompleted")
                    .SetCustomMetric(MetricTimeSpentInGame, GetOverallIngameTime()));
        }

        private static void OnShopOpened(ShopOpened data)
        {
            // The early return sends this event only the first time the shop opens. The flag is
            // written after logging and kept in PlayerPrefs, so later sessions skip it too.
            if (GoogleAnalyticsDataKeeper.ShopOpened())
                return;
            _tracker.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory(CategoryGame)
                    .SetEventAction("ShopOpened"));
            GoogleAnalyticsDataKeeper.SetShopOpened(true);
        }

        private static void OnLevelPackPurchased(int packId)
        {
            // The pack name is translated to English so the label does not depend on the player's
            // language, and the pack id goes into dimension 1.
            LevelPackData pack = LevelPacksStorage.GetPackById(packId);
            _tracker.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory(CategoryGame)
                    .SetEventAction("PackPurchased")
                    .SetEventLabel(GetTermValue(pack.NameTerm))
                    .SetCustomDimension(DimensionPackId, pack.Id.ToString())
                    .SetCustomMetric(MetricTimeSpentInGame, GetOverallIngameTime()));
        }

        private static void OnShopItemPurchased(int shopItemId, string transactionId)
        {
            ShopItemData shopItem = ShopItemsStorage.GetShopItemById(shopItemId);
            // Logs an item hit rather than an event, tied to the purchase by its transaction id.
            // Cost is rounded to two decimals (1.999 becomes 2) and sent with quantity 1 in USD.
            _tracker.LogItem(
                new ItemHitBuilder()
                    .SetTransactionID(transactionId)
                    .SetSKU(shopItem.PurchaseId)
                    .SetName(GetTermValue(shopItem.TitleTerm))
                    .SetPrice(Math.Round(shopItem.Cost,2))
                    .SetQuantity(1)
                    .SetCurrencyCode("USD"));
        }

        private static void OnLevelPackUnlocked(LevelPackUnlocked data)
        {
            LevelPackData pack = LevelPacksStorage.GetPackById(data.PackId);
            _tracker.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory(CategoryGame)
                    .SetEventAction("PackUnlocked")
                    .SetEventLabel(GetTermValue(pack.NameTerm))
                    .SetCustomDimension(DimensionPackId, pack.Id.ToString())
                    .SetCustomMetric(MetricTimeSpentInGame, GetOverallIngameTime()));
        }

        private static void OnGoldHintDetailsShown(GoldHintOfferShown data)
        {
            // The level is resolved from the challenge id, then its saved progress supplies time
            // spent in the level as metric 2. The label is the untranslated level config name.
            LevelConfig levelConfig = LevelsStorage.Instance.GetLevelByChallengeId(data.ChallengeId);
            Data.GameData.LevelData levelData = Game.DataKeeper.Data.GetLevelData(levelConfig.Id);
            ChallengeConfig challenge = LevelsStorage.Instance.GetChallenge(data.ChallengeId);
            _tracker.LogEvent(new EventHitBuilder()
                .SetEventCategory(CategoryGame)
                .SetEventAction("GoldenHintShown")
                .SetEventLabel(levelConfig.Name)
                .SetCustomDimension(DimensionChallengeId, challenge.Id.ToString())
                .SetCustomDimension(DimensionLevelId, levelData.Id.ToString())
                .SetCustomMetric(MetricTimeSpentInGame, GetOverallIngameTime())
                .SetCustomMetric(MetricTimeSpentInLevel, levelData.TimeSpent));
        }

        private static void OnCreditsOpened(CreditsOpened data)
        {
            if (GoogleAnalyticsDataKeeper.CreditsOpened())
                return;
            _tracker.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory(CategoryGame)
                    .SetEventAction("CreditsOpened"));
            GoogleAnalyticsDataKeeper.SetCreditsOpened(true);
        }

        private static void OnSecretLevelUnlocked(SecretLevelUnlocked data)
        {
            _tracker.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory(CategoryGame)
                    .SetEventAction("SectetLevelUnlocked")
                    .SetEventLabel(data.LevelName)
                    .SetCustomMetric(MetricTimeSpentInGame, GetOverallIngameTime()));
        }

        private static void OnLevelCompleted(LevelCompleted data)
        {
            // Saved data supplies the level's time spent and the config supplies the label and id,
            // both looked up by the same level id.
            Data.GameData.LevelData levelData = Game.DataKeeper.Data.GetLevelData(data.LevelId);
            LevelConfig levelConfig = LevelsStorage.Instance.GetLevel(data.LevelId);
            _tracker.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory(CategoryGame)
                    .SetEventAction("LevelCompleted")
                    .SetEventLabel(levelConfig.Name)
                    .SetCustomDimension(DimensionLevelId, levelConfig.Id.ToString())
                    .SetCustomMetric(MetricTimeSpentInGame, GetOverallIngameTime())
                    .SetCustomMetric(MetricTimeSpentInLevel, levelData.TimeSpent));
        }

        private static void OnLevelOpened(LevelOpened data)
        {
            LevelConfig levelConfig = LevelsStorage.Instance.GetLevel(data.LevelId);
            _tracker.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory(CategoryGame)
                    .SetEventAction("LevelOpened")
                    .SetEventLabel(levelConfig.Name)
                    .SetCustomDimension(DimensionLevelId, levelConfig.Id.ToString())
                    .SetCustomMetric(MetricTimeSpentInGame, GetOverallIngameTime()));
        }

        /// <summary>
        /// Returns 0 while the data keeper or its data is missing. For example, an event raised
        /// before saved data loads reports metric 1 as 0 instead of failing.
        /// </summary>
        private static float GetOverallIngameTime()
        {
            if (Game.DataKeeper == null || Game.DataKeeper.Data == null)
                return 0;
            return Game.DataKeeper.Data.OverallIngameTime;
        }

        private static string GetTermValue(string term)
        {
            // A fixed "en" language keeps labels identical for all players.
            return I2.Loc.LocalizationManager.GetSimpleTranslation(term,"en");
        }
        
        /// <summary>
        /// Stores the one-time flags as PlayerPrefs ints, where 1 means set and 0 or a missing key
        /// means not set.
        /// </summary>
        private static class GoogleAnalyticsDataKeeper
        {
            private const string ShopOpenedKey = "_GADK_SO";
            private const string CreditsOpenedKey = "_GADK_CO";

            public static bool ShopOpened()
            {
                return PlayerPrefs.GetInt(ShopOpenedKey, 0) == 1;
            }

            public static void SetShopOpened(bool opened)
            {
                // Saving immediately writes the flag out now instead of waiting for a later
                // PlayerPrefs save.
                PlayerPrefs.SetInt(ShopOpenedKey, opened ? 1 : 0);
                PlayerPrefs.Save();
            }

            public static bool CreditsOpened()
            {
                return PlayerPrefs.GetInt(CreditsOpenedKey, 0) == 1;
            }

            public static void SetCreditsOpened(bool opened)
            {
                PlayerPrefs.SetInt(CreditsOpenedKey, opened ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }
}
