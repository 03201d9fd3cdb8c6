/*
 * Asset-backed singleton that holds the list of level requirement entries and looks them up by id.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Utils.Attributes;
using UnityEngine;


namespace com.fenvito.blackbox.Gameplay.Levels
{
    [CreateAssetMenu(fileName = "LevelRequirementsStorage")]
    [ResourcePath("LevelRequirementsStorage")]
    public class LevelRequirementsStorage : ScriptableSingleton<LevelRequirementsStorage>
    {
        public List<LevelRequirementsData> Requirements = new List<LevelRequirementsData>();

        public LevelRequirementsData Get(int id)
        {
            // Linear search that returns null when no entry has this id and returns the first
            // match when ids repeat.
            return Requirements.Find(l => l.Id == id);
        }
    }
}
