/*
 * Holds the player's saved progress as one serializable tree. It stores flags, total play time, a
 * credits balance, bought pack ids, and per-level and per-challenge records kept in lists keyed by
 * Id. Lookups by Id create and append any missing record, so reading a level or challenge that was
 * never touched grows its list. Timestamps come from the NtpDate singleton's clock.
 */
using System;
using System.Collections.Generic;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Utils;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Data
{
	[Serializable]
	public class GameData
	{
		public bool InitialTutorialComplete;
		public bool ReturnGiftReceived;
		public float OverallIngameTime;
		public bool ShopWasOpened;
		public CreditsData Credits = new CreditsData();
		public List<int> BoughtLevelPacks = new List<Int32>();
		public List<LevelData> Levels = new List<LevelData>();
		public List<ChallengeData> Challenges = new List<ChallengeData>();
		public TimeData LastGameLaunch = new TimeData();
		public TimeData LastVideoAdsLaunch = new TimeData();

		/// <summary>
		/// This is a linear search by Id. On a miss, a record with zero TimeSpent is appended to
		/// Levels and returned, so later edits to it land in the saved list.
		/// </summary>
		public LevelData GetLevelData(int levelId)
		{
			var levelData = Levels.Find(c => c.Id == levelId);

			if (levelData == null)
			{
				levelData = new LevelData {Id = levelId};
				Levels.Add(levelData);
			}
			
			return levelData;
		}

		public ChallengeData GetChallengeData(int challengeId)
		{
			var challengeData = Challenges.Find(c => c.Id == challengeId);

			if (challengeData == null)
			{
				challengeData = new ChallengeData {Id = challengeId};
				Challenges.Add(challengeData);
			}
			
			return challengeData;
		}

		/// <summary>
		/// Counts records flagged Complete, so challenges never looked up are not counted.
		/// </summary>
		public int GetCompletedChallengesCount()
		{
			var completedChallenges = 0;
			
			Challenges.ForEach(challenge =>
			{
				if (challenge.Complete)
				{
					completedChallenges++;
				}
			});
			
			return completedChallenges;
		}

		[Serializable]
		public class LevelData
		{
			public int Id;
			public float TimeSpent;
		}

		[Serializable]
		public class ChallengeData
		{
			public int Id;
			public bool Complete;
			public bool Hint1Revealed;
			public bool Hint2Revealed;
			public bool Hint3Revealed;
			public bool GoldHintRevealed;
			public bool Hint1Shown;
			public bool Hint2Shown;
			public bool Hint3Shown;
			public bool GoldHintShown;
		}

		[Serializable]
		public class CreditsData
		{
			/// <summary>
			/// New saves start with 5 credits. The setter raises CountChanged on every assignment,
			/// even when the value does not change.
			/// </summary>
			[UnityEngine.SerializeField] private Int32 _count = 5;
			public event Action CountChanged;

			public Int32 Count
			{
				get { return _count; }
				set
				{
					_count = value;
					CountChanged.SafeInvoke();
				}
			}
		}

		[Serializable]
		public class TimeData
		{
			[SerializeField] private string _lastLaunchTime;
			[SerializeField] private bool _isCaptured;

			public bool IsCaptured() => _isCaptured;

			public void Capture()
			{
				// DateTime.ToBinary packs ticks and Kind into one long, which is stored as a
				// decimal string and parsed back with Convert.ToInt64 in Get.
				_lastLaunchTime = MonoSingleton<NtpDate>.Instance.Date.ToBinary().ToString();
				_isCaptured = true;
			}

			public DateTime Get()
			{
				// Before the first Capture, or with an empty string, this returns the current
				// NtpDate time instead of a stored one.
				if (!_isCaptured || String.IsNullOrEmpty(_lastLaunchTime)) return MonoSingleton<NtpDate>.Instance.Date;
				return DateTime.FromBinary(Convert.ToInt64(_lastLaunchTime));
			}
		}
	}
}
