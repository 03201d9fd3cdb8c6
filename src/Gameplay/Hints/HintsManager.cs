/*
 * Connects the hint screen to game data: hint configs come from the challenge's LevelsStorage
 * entry, and reveal flags come from the GameData challenge record. Index 0 maps to the gold hint
 * and indices 1 to 3 to the normal hints. Any other index reads as not revealed and reveals
 * nothing. RevealHint only changes in-memory data, so callers save afterwards.
 */
using System.Collections;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Hints
{
    public class HintsManager
    {
        private readonly GameData _gameData;

        public HintsManager(GameData gameData)
        {
            _gameData = gameData;
        }

        /// <summary>
        /// Dispatches HintsOpened first, then initializes the screen, waits one frame and activates
        /// it, so OnEnable and OpeningRoutine run with the box already set.
        /// </summary>
        public IEnumerator ShowHintScreen(Box challengeBox)
        {
            EventSystem.Dispatch(new HintsOpened(challengeBox.AssignedChallengeId));
            
            HintScreen hintScreen = GameApplication.Instance.HintScreen;
            hintScreen.Init(challengeBox);
            
            yield return null;
            
            hintScreen.gameObject.SetActive(true);
        }

        public Hint GetHint(int challengeId, int hintIndex)
        {
            ChallengeConfig challengeConfig = ScriptableSingleton<LevelsStorage>.Instance.GetChallenge(challengeId);
            // An out-of-range index logs an error and returns null rather than throwing.
            if (hintIndex < 0 || hintIndex >= challengeConfig.Hints.Length)
            {
                Debug.LogError("Something went wrong: hint index is out of range!");
                return null;
            }

            return challengeConfig.Hints[hintIndex];
        }

        /// <summary>
        /// Used by HintScreen.Init to restore each card's revealed state.
        /// </summary>
        public bool IsHintAlreadyRevealed(int challengeId, int hintIndex)
        {
            GameData.ChallengeData challengeData = _gameData.GetChallengeData(challengeId);

            bool isAlreadyRevealed = false;
            switch (hintIndex)
            {
                case 0:
                    isAlreadyRevealed = challengeData.GoldHintRevealed;
                    break;
                case 1:
                    isAlreadyRevealed = challengeData.Hint1Revealed;
                    break;
                case 2:
                    isAlreadyRevealed = challengeData.Hint2Revealed;
                    break;
                case 3:
                    isAlreadyRevealed = challengeData.Hint3Revealed;
                    break;
            }

            return isAlreadyRevealed;
        }

        /// <summary>
        /// True only when all four flags are set, the gold one included; this gates the overboard
        /// bonus dialog in HintScreen.
        /// </summary>
        public bool IsAllHintsForChallengeRevealed(int challengeId)
        {
            GameData.ChallengeData challengeData = _gameData.GetChallengeData(challengeId);

            return challengeData.GoldHintRevealed && challengeData.Hint1Revealed && challengeData.Hint2Revealed && challengeData.Hint3Revealed;
        }
        
        /// <summary>
        /// An index outside 0 to 3 leaves the data unchanged without any error.
        /// </summary>
        public void RevealHint(int challengeId, int hintIndex)
        {
            GameData.ChallengeData challengeData = _gameData.GetChallengeData(challengeId);
            switch (hintIndex)
            {
                case 0:
                    challengeData.GoldHintRevealed = true;
                    break;
                case 1:
                    challengeData.Hint1Revealed = true;
                    break;
                case 2:
                    challengeData.Hint2Revealed = true;
                    break;
                case 3:
                    challengeData.Hint3Revealed = true;
                    break;
            }
        }
    }
}
