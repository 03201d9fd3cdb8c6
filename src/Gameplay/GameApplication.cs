/*
 * Boots app-wide services in Awake and holds scene references that other code reaches through the
 * singleton. It adds play time to the saved data each frame. When the app pauses, it schedules
 * return reminders, stamps the last launch time and saves; when it resumes, it cancels the
 * reminders. InFocus follows application focus, except in the editor, where it is always true.
 */
using System.Reflection;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Gameplay.Achievements;
using com.fenvito.blackbox.Gameplay.Credits;
using com.fenvito.blackbox.Gameplay.Hints;
using com.fenvito.blackbox.Gameplay.Leaderboard;
using com.fenvito.blackbox.Gameplay.Observers;
using com.fenvito.blackbox.Gameplay.Shop;
using com.fenvito.blackbox.Gameplay.Socials;
using com.fenvito.blackbox.Localization;
using com.fenvito.blackbox.SimpleAndroidNotifications;
using com.fenvito.blackbox.Utils;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay
{
	public class GameApplication : MonoSingleton<GameApplication>
	{
		public Map Map;
		public LevelLoader LevelLoader;
		public HintScreen HintScreen;
		public ShopScreen ShopScreen;
		public CreditsScreen CreditsScreen;
		public LeaderboardScreen LeaderboardScreen;
		public bool TutorialEnabled = true;

		public bool InFocus { get; private set; }

		protected override void Awake()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			NotificationManager.CancelAll();
			Battlehub.Dispatcher.Dispatcher.Init();
			DOTween.Init();
			GameAchievementsManager.Initialize();
			InitializeObservers();
			SetupGraphics();
			FacebookConnector.Initialize();
			if (Application.isEditor) InFocus = true;
		}

		private void InitializeObservers()
		{
			LevelNavigationObserver.Initialize();
			ChallengeCompletionObserver.Initialize();
		}

		private void SetupGraphics()
		{
			// Reflection replaces Unity's private default UI material with one built from the
			// UI/FastDefault shader. If the field cannot be found, only an error is logged and the
			// default stays.
			var defaultUIField = typeof(Graphic).GetField("s_DefaultUI", BindingFlags.Static | BindingFlags.NonPublic);
			
			if (defaultUIField != null)
			{
				defaultUIField.SetValue(null, new Material(Shader.Find("UI/FastDefault")));
			}
			else
			{
				Debug.LogError("Failed to reflect field \"s_DefaultUI\" of Graphic class");
			}
		}

		private void Start()
		{
			// The tutorial loads automatically only for a save that has not finished it, and the
			// inspector flag can switch this off.
			if (TutorialEnabled && !Game.DataKeeper.Data.InitialTutorialComplete)
			{
				LevelLoader.LoadLevel("Tutorial", true);
			}
		}

		private void Update()
		{
			if (Game.DataKeeper?.Data == null) return;
			// Play time builds up in memory in seconds and reaches disk only when a pause or
			// destroy calls Save.
			Game.DataKeeper.Data.OverallIngameTime += Time.deltaTime;
		}

		private void OnApplicationFocus(bool focusStatus)
		{
			InFocus = focusStatus || Application.isEditor;
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				ScheduleNotifications();
				// Capture runs before Save so the written file holds the pause moment as the last
				// launch time.
				Game.DataKeeper.Data.LastGameLaunch.Capture();
				Game.DataKeeper.Save();
			}
			else
			{
				NotificationManager.CancelAll();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Game.DataKeeper.Save();
		}

		private void ScheduleNotifications()
		{
			var notificationTitle = LocalizationManager.Instance.GetString("LocalNotification.Title");
			NotificationManager.SendWithAppIcon(System.TimeSpan.FromHours(24), notificationTitle, LocalizationManager.Instance.GetString("LocalNotification.MissYouMessage"), new Color(0, 0.6f, 1), NotificationIcon.Event);
			// The second reminder, 48 hours out, is added only while the return gift has not been
			// received. The 24-hour one is always scheduled.
			if (!Game.DataKeeper.Data.ReturnGiftReceived)
				NotificationManager.SendWithAppIcon(System.TimeSpan.FromHours(48), notificationTitle, LocalizationManager.Instance.GetString("LocalNotification.SurpriseMessage"), new Color(0, 0.6f, 1), NotificationIcon.Event);
		}
	}
}
