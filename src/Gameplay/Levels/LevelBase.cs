/*
 * Base component for levels. Awake maps child IngameBoxes by challenge id, finds the LevelConfig,
 * counts already completed challenges and fetches saved level data; subclasses add processors
 * after base.Awake because the positional overload reads Config. Update manages a no-internet
 * dialog and adds time spent. LateUpdate polls each processor and, on true, completes the matching
 * box and feeds the result to OnChallengeCompleted, which dispatches LevelCompleted once.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.PlayServices;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels
{
    [RequireComponent(typeof(LevelLayout))]
    public class LevelBase : MonoBehaviour
    {
        /// <summary>
        /// Pairs a challenge with the predicate that decides whether it is done.
        /// </summary>
        class ChallengeProcessor
        {
            private readonly Func<bool> _processor;
            public readonly ChallengeConfig Challenge;

            public ChallengeProcessor(ChallengeConfig challenge, Func<bool> processor)
            {
                Challenge = challenge;
                _processor = processor;
            }

            public bool Process()
            {
                return _processor();
            }
        }


        
        /// <summary>
        /// The list order matters: the nth processor added by the positional overload belongs to
        /// Config.Challenges[n].
        /// </summary>
        private readonly List<ChallengeProcessor> _challengeProcessors = new List<ChallengeProcessor>();
        private readonly Dictionary<int, IngameBox> _boxMap = new Dictionary<int, IngameBox>();
        private GameData.LevelData _data;
        private GenericDialog _noConnectionDialog;

        protected bool IsUnloadingStarted { get; private set; }
        protected bool IsComplete { get; private set; }
        protected int CompleteChallengesCount { get; private set; }
        public LevelConfig Config { get; private set; }
        public LevelLayout Layout { get; private set; }


        protected virtual void Awake()
        {
            Layout = GetComponent<LevelLayout>();

            foreach (var b in GetComponent<LevelLayout>().Boxes.GetComponentsInChildren<IngameBox>())
            {
                // If two boxes share a challenge id, the later box replaces the earlier one.
                _boxMap[b.AssignedChallengeId] = b;
            }

            // FindLevelConfig reads _boxMap, so the boxes must be mapped first.
            Config = FindLevelConfig();

            foreach (var challenge in Config.Challenges)
            {
                if (Game.DataKeeper.IsChallengeComplete(challenge.Id))
                {
                    CompleteChallengesCount++;
                }
            }

            // A level already finished in saved data is marked complete without dispatching
            // LevelCompleted again.
            if (CompleteChallengesCount == Config.Challenges.Count)
            {
                IsComplete = true;
            }

            _data = Game.DataKeeper.Data.GetLevelData(Config.Id);
        }

        protected virtual void OnIngameBoxClicked()
        {
        }

        protected virtual void Start()
        {
            if (!IsSupportedByDevice())
            {
                OnNotSupportedByDevice();
            }
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual void OnLoadingFinished()
        {
            EventSystem.Dispatch(new LevelOpened(Config.Id));
        }

        public virtual void OnUnloadingStarted()
        {
            IsUnloadingStarted = true;

            if (_noConnectionDialog != null)
            {
                _noConnectionDialog.Hide();
            }
        }

        /// <summary>
        /// initialCompletion is the result of the box's Complete call; only true results change
        /// counts. IsComplete guards the dispatch so that LevelCompleted is sent once, but progress
        /// is reported on each first completion.
        /// </summary>
        protected virtual void OnChallengeCompleted(bool initialCompletion)
        {
            if (initialCompletion)
            {
                CompleteChallengesCount++;

                if (!IsComplete)
                {
                    if (CompleteChallengesCount >= Config.Challenges.Count)
                    {
                        IsComplete = true;
                        EventSystem.Dispatch(new LevelCompleted(Config.Id));
                    }
                }

                MonoSingleton<PlayServicesManager>.Instance.ReportChallengesProgress();
            }
        }

        /// <summary>
        /// The id overload also takes a list slot, so after one id-based add the next positional
        /// add binds to Config.Challenges[1].
        /// </summary>
        protected void AddChallengeProcessor(int challengeId, Func<bool> processor)
        {
            _challengeProcessors.Add(new ChallengeProcessor(LevelsStorage.Instance.GetChallenge(challengeId), processor));
        }

        /// <summary>
        /// Extra processors beyond the number of configured challenges are logged and dropped.
        /// </summary>
        protected void AddChallengeProcessor(Func<bool> processor)
        {
            if (Config.Challenges.Count > _challengeProcessors.Count)
            {
                ChallengeConfig challenge = Config.Challenges[_challengeProcessors.Count];
                _challengeProcessors.Add(new ChallengeProcessor(challenge, processor));
            }
            else
            {
                Debug.LogError("Can't attach challenge processor. Processors overcap!");
            }
        }

        protected virtual void Update()
        {
            // Skipped once unloading starts, and only for levels that need internet and are
            // supported.
            if (!IsUnloadingStarted && IsInternetRequired() && IsSupportedByDevice())
            {
                if (!InternetConnection.IsAvailable())
                {
                    // Only one dialog is kept; a repeated outage while it exists does not open
                    // another.
                    if (_noConnectionDialog == null)
                    {
                        _noConnectionDialog = DialogSystem.ShowGenericDialog(DialogConfigurations.NoInternetConnection, 0f);
                    }
                }
                else if (_noConnectionDialog != null)
                {
                    _noConnectionDialog.Hide();
                }
            }

            // Time spent is added every frame, whether or not the connection check runs.
            _data.TimeSpent += Time.deltaTime;
        }

        protected virtual void LateUpdate()
        {
            // Every processor runs every frame, even for completed challenges, and each
            // processor's challenge needs a box in _boxMap.
            foreach (var processor in _challengeProcessors)
            {
                if (processor.Process())
                {
                    OnChallengeCompleted(_boxMap[processor.Challenge.Id].Complete());
                }
            }
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual bool IsSupportedByDevice()
        {
            return true;
        }

        protected virtual bool IsInternetRequired()
        {
            return false;
        }

        protected virtual void OnNotSupportedByDevice()
        {
            DialogSystem.ShowGenericDialog(DialogConfigurations.LevelIsNotSupportedByDevice);
        }

        /// <summary>
        /// With boxes present, the first box's challenge id picks the level. Otherwise it picks the
        /// first level whose prefab carries a component of this runtime type.
        /// </summary>
        private LevelConfig FindLevelConfig()
        {
            if (_boxMap.Count > 0)
            {
                return LevelsStorage.Instance.GetLevelByChallengeId(_boxMap.First().Value.AssignedChallengeId);
            }

            return
                LevelsStorage.Instance.Levels.Find(
                    l => l.Prefab != null && l.Prefab.gameObject.GetComponent(GetType()) != null);
        }
    }
}
