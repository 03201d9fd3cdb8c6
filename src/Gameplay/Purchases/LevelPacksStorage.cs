/*
 * ScriptableObject singleton that holds the configured level packs, with static lookups through
 * Instance by pack id or by a requirement id that a pack fulfills.
 */
using System.Collections.Generic;
using System.Linq;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Utils.Attributes;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Purchases
{
    [CreateAssetMenu(fileName = "LevelPacksStorage")]
    [ResourcePath("LevelPacksStorage")]
    public class LevelPacksStorage : ScriptableSingleton<LevelPacksStorage>
    {
        [SerializeField]
        private List<LevelPackData> _levelPacks;
        
        public List<LevelPackData> LevelPacks
        {
            get { return _levelPacks; }
        }

        public static LevelPackData GetPackById(int levelPackId)
        {
            // Returns null when no pack has the id. With duplicate ids, the first in list order
            // wins.
            return Instance._levelPacks.Find(p => p.Id == levelPackId);
        }

        public static List<LevelPackData> GetPacksByRequirements(int levelRequirementsId)
        {
            // Returns an empty list when no pack lists the id; the order follows the serialized
            // list.
            return Instance._levelPacks.FindAll(p => p.FullfillsRequirements.Contains(levelRequirementsId));
        }
    }
}
