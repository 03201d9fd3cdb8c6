/*
 * Button targets for the map's menu. Each one opens a screen or service, and the shop, credits and
 * play-services handlers then dispatch a matching event. The leaderboard opens directly when its
 * data can be loaded; otherwise a leaderboard dialog is shown first.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Gameplay.PlayServices;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using JetBrains.Annotations;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	public class MapControlsBehaviour : MonoBehaviour
	{
		[UsedImplicitly]
		public void OpenShop()
		{
			GameApplication.Instance.ShopScreen.Open();
			EventSystem.Dispatch<ShopOpened>();
		}

		[UsedImplicitly]
		public void OpenCredits()
		{
			GameApplication.Instance.CreditsScreen.Open();
			EventSystem.Dispatch<CreditsOpened>();
		}

		[UsedImplicitly]
		public void OpenPlayServices()
		{
			PlayServicesManager.Instance.Open();
			EventSystem.Dispatch<PlayServicesOpened>();
		}

		[UsedImplicitly]
		public void OpenLeaderboard()
		{
			if (!GameApplication.Instance.LeaderboardScreen.CanLoadData())
			{
				var dialogConfig = DialogConfigurations.Leaderboard;
				DialogSystem.ShowGenericDialog(dialogConfig);
				// The first button's action is assigned after the dialog is shown. Pressing that
				// button opens the leaderboard screen whatever CanLoadData said.
				dialogConfig.Buttons[0].Action = () => GameApplication.Instance.LeaderboardScreen.Open();
			}
			else
			{
				GameApplication.Instance.LeaderboardScreen.Open();
			}
		}
	}
}
