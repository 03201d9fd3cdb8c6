/*
 * Owns the loaded GameData, reading it through a JsonDataKeeper bound to a file named Data under
 * the persistent data path at construction, and writing it back on Save. Completion checks go
 * through GameData.GetChallengeData, so querying an unseen challenge adds an empty record.
 */
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Data.Keepers;

namespace com.fenvito.blackbox.Gameplay.Data
{
	public class GameDataKeeper
	{
		public const string FileName = "Data";
		
		private readonly JsonDataKeeper<GameData> _keeper;

		public GameData Data { get; private set; }

		public GameDataKeeper()
		{
			_keeper = new JsonDataKeeper<GameData>(UnityEngine.Application.persistentDataPath + "/"+ FileName, true);
			Reload();
		}

		public void Reload()
		{
			Data = _keeper.Load();
		}

		public void Save()
		{
			_keeper.Save(Data);
		}
		
		public bool IsLevelComplete(int levelId)
		{
			var levelData = ScriptableSingleton<Levels.LevelsStorage>.Instance.GetLevel(levelId);
			// A level counts as complete only if every one of its challenges is complete. A level
			// with no challenges returns true.
			foreach (var challenge in levelData.Challenges)
			{
				if (!IsChallengeComplete(challenge.Id)) return false;
			}
			return true;
		}

		public bool IsChallengeComplete(int challengeId)
		{
			return Data.GetChallengeData(challengeId).Complete;
		}
		
		public bool IsLevelPackPurchased(int packId)
		{
			return Data.BoughtLevelPacks.Contains(packId);
		}
	}
}
