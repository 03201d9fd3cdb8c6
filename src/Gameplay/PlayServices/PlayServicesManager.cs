/*
 * Wraps Google Play Games for a single challenges leaderboard. Awake configures and activates the
 * Play Games platform as Unity's Social backend. Open signs the user in if needed, then reports
 * the completed challenge count and shows the leaderboard.
 */
using System;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Utils;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace com.fenvito.blackbox.Gameplay.PlayServices
{
	public class PlayServicesManager : MonoSingleton<PlayServicesManager>
	{
		private const string ChallengesLeaderboardId = "YOUR_CHALLENGES_LEADERBOARD_ID";

		public bool Authenticated
		{
			get { return Social.localUser.authenticated; }
		}
		
		protected override void Awake()
		{
			base.Awake();
			// Built with the default configuration, with no extra options set.
			var config = new PlayGamesClientConfiguration.Builder().Build();
			
			PlayGamesPlatform.InitializeInstance(config);
			// Enable debugging output (recommended)
			PlayGamesPlatform.DebugLogEnabled = true;
			// Initialize and activate the platform
			PlayGamesPlatform.Activate();
		}

		public void ReportChallengesProgress()
		{
			// Skipped without notice when not signed in. A failed report is not logged either.
			if (Authenticated)
			{
				var challengesCompleted = Game.DataKeeper.Data.GetCompletedChallengesCount();
				Social.ReportScore(
					challengesCompleted, 
					ChallengesLeaderboardId,
					(bool success) =>
					{
						if (success)
						{
							Debug.Log("Challenges progress was reported.");
						}
					});	
			}
		}
		
		public void Open()
		{
			if (Authenticated == false)
			{
				// The report and leaderboard run only after a successful sign-in; on failure
				// nothing is shown and only a log line is written.
				Authenticate(() =>
				{
					ReportChallengesProgress();
					PlayGamesPlatform.Instance.ShowLeaderboardUI(ChallengesLeaderboardId);
				});	
			}
			else
			{
				PlayGamesPlatform.Instance.ShowLeaderboardUI(ChallengesLeaderboardId);
			}

		}
		
		private void Authenticate(Action successCallback)
		{
			Social.localUser.Authenticate(success =>
			{
				if (success == true)
				{
					Debug.Log("Play Services login successfully completed.");
					successCallback.SafeInvoke();
				}
				else
				{
					Debug.Log("Play Services login failed.");
				}
			});
		}
	}
}
