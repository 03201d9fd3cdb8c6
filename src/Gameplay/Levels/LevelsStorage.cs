/*
 * Asset-backed singleton holding every LevelConfig. Lookups work by id, name or challenge id, and
 * each returns the first match from List.Find, or null if none matches.
 */
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Utils.Attributes;
using System.Collections.Generic;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels
{
    [CreateAssetMenu(fileName = "LevelsStorage")]
    [ResourcePath("LevelsStorage")]
    public class LevelsStorage : ScriptableSingleton<LevelsStorage>
    {
        public List<LevelConfig> Levels = new List<LevelConfig>();

        public LevelConfig GetLevel(int id)
        {
            return Levels.Find(l => l.Id == id);
        }

        public LevelConfig GetLevel(string name)
        {
            return Levels.Find(l => l.Name == name);
        }

        public LevelConfig GetLevelByChallengeId(int challengeId)
        {
            // The challenge id is mapped to its level id through ChallengeUtils, and that level is
            // then searched by id.
            return Levels.Find(l => l.Id == ChallengeUtils.GetLevelIdByChallengeId(challengeId));
        }

        public ChallengeConfig GetChallenge(int challengeId)
        {
            int levelId = ChallengeUtils.GetLevelIdByChallengeId(challengeId);
            // Returns null when the level is found but has no challenge with that id.
            return GetLevel(levelId).Challenges.Find(c => c.Id == challengeId);
        }
    }
}
