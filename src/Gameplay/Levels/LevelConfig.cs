/*
 * Serializable level entry whose ordered Challenges list is what LevelBase binds positional
 * processors to.
 */
using com.fenvito.blackbox.Gameplay.Challenges;
using System.Collections.Generic;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels
{
    [System.Serializable]
    public class LevelConfig
    {
        public int Id;
        public string Name = "Original Name";
        public LevelBase Prefab;
        public Color Color = Color.white;
        public List<ChallengeConfig> Challenges;
    }
}
