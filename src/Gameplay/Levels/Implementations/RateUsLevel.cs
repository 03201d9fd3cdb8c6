/*
 * Completes when the most recently opened levels match, in order, the levels of the requirement
 * boxes followed by this level. The match is checked once, when loading finishes. Until then, a
 * coroutine highlights the requirement boxes and then the challenge box in a repeating sequence.
 * Update stops that animation once the challenge is met.
 */
using System.Collections;
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.UI;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Observers;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class RateUsLevel : LevelBase
    {
        public List<Box> RequirementBoxes;
        public Box ChallengeBox;

        private bool _challengeCompleted;
        private List<int> _requirementLevels;

        private Coroutine _animationCoroutine;

        protected override void Awake()
        {
            base.Awake();
            
            // Nothing in this class clears the flag after the loading check sets it, so a met
            // challenge stays met.
            _challengeCompleted = false;
            
            // Capacity is one more than the box count to leave room for this level's own id.
            _requirementLevels = new List<int>(RequirementBoxes.Count + 1);
            for (int i = 0; i < RequirementBoxes.Count; i++)
            {
                LevelConfig config = ScriptableSingleton<LevelsStorage>.Instance.GetLevelByChallengeId(RequirementBoxes[i].AssignedChallengeId);
                // Boxes whose challenge id has no level config are skipped, so the list can be
                // shorter than the box count plus one.
                if (config != null)
                {
                    _requirementLevels.Add(config.Id);
                }
            }
            // This level's id is always the last element, so the player must open it after the
            // required levels.
            _requirementLevels.Add(Config.Id);
            
            AddChallengeProcessor(() => _challengeCompleted);

            _animationCoroutine = StartCoroutine(AnimateBoxes());
        }

        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();
            
            int[] lastOpenedLevels = LevelNavigationObserver.GetLastOpenedLevels();
            // Both the length and every position must match; e.g. requirement ids 3 and 7 with
            // this level 12 need the last opened levels to be exactly 3, 7, 12.
            if (lastOpenedLevels.Length == _requirementLevels.Count)
            {
                for (int i = 0; i < lastOpenedLevels.Length; i++)
                {
                    if (lastOpenedLevels[i] != _requirementLevels[i])
                    {
                        return;
                    }
                }

                _challengeCompleted = true;
            }
        }

        protected override void Update()
        {
            base.Update();
            
            // The highlight loop stops in the first Update after the challenge is met.
            if (_challengeCompleted && _animationCoroutine != null)
            {
                StopCoroutine(_animationCoroutine);
                _animationCoroutine = null;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            if (_animationCoroutine != null)
            {
                StopCoroutine(_animationCoroutine);
                _animationCoroutine = null;
            }
        }

        /// <summary>
        /// Each cycle waits 1 s, highlights the requirement boxes 0.1 s apart, then the challenge
        /// box, so 3 boxes give a cycle of about 1.3 s; it only ends when stopped from outside.
        /// </summary>
        private IEnumerator AnimateBoxes()
        {
            WaitForSeconds secWaiter = new WaitForSeconds(1f);
            WaitForSeconds mlsecWaiter = new WaitForSeconds(0.1f);
            
            while (true)
            {
                yield return secWaiter;
                for (int i = 0; i < RequirementBoxes.Count; i++)
                {
                    RequirementBoxes[i].Highlight();
                    yield return mlsecWaiter;
                }
                ChallengeBox.Highlight();
            }
        }
    }
}
