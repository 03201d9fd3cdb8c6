/*
 * Shows the moon's current phase and completes two challenges when that phase is near new moon or
 * near full moon. Awake and every Update compute the phase from NtpDate's date, or from the
 * inspector Year, Month and Day when SimulateDate is set. Both then show the sprite whose phase
 * bucket contains that value. Update also sets the two completion flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations.MoonPhases
{
    [Serializable]
    public class MoonPhaseState
    {
        [Range(0, 1)]
        public float Phase;
        public Sprite View;
        public bool InvertView;
    }

    public class MoonPhasesLevel : LevelBase
    {
        private bool _newMoonChallengeCompleted;
        private bool _fullMoonChallengeCompleted;

        public Image MoonView;
        public MoonPhaseState[] MoonPhaseStates;

        [Space]
        [Header("Testing")]
        public bool SimulateDate;
        [Range(1990, 2018)]
        public int Year;
        [Range(1, 12)]
        public int Month;
        [Range(1, 30)]
        public int Day;

        protected override void Awake()
        {
            base.Awake();

            float currentMoonPhase;

            if (SimulateDate)
            {
                currentMoonPhase = MoonPhaseCalculator.GetPhase(Year, Month, Day);
            }
            else
            {
                var currentDate = NtpDate.Instance.Date;
                currentMoonPhase = MoonPhaseCalculator.GetPhase(currentDate.Year, currentDate.Month, currentDate.Day);
            }

            UpdateView(currentMoonPhase);

            AddChallengeProcessor(() => { return _newMoonChallengeCompleted; });
            AddChallengeProcessor(() => { return _fullMoonChallengeCompleted; });
        }

        protected override void Update()
        {
            base.Update();

            float currentMoonPhase;

            if (SimulateDate)
            {
                currentMoonPhase = MoonPhaseCalculator.GetPhase(Year, Month, Day);
            }
            else
            {
                var currentDate = NtpDate.Instance.Date;
                currentMoonPhase = MoonPhaseCalculator.GetPhase(currentDate.Year, currentDate.Month, currentDate.Day);
            }

            UpdateView(currentMoonPhase);

            // New moon counts as above 0.96 or below 0.06, wrapping across 0/1. Full moon counts
            // as strictly between 0.45 and 0.56.
            _newMoonChallengeCompleted = currentMoonPhase > 0.96f || currentMoonPhase < 0.06;
            _fullMoonChallengeCompleted = currentMoonPhase > 0.45f && currentMoonPhase < 0.56f;
        }

        private void UpdateView(float phase)
        {
            for (int i = 0; i < MoonPhaseStates.Length; i++)
            {
                if (phase < MoonPhaseStates[i].Phase)
                {
                    // For example, with states at 0, 0.25, 0.5 and 0.75 and a phase of 0.6, index
                    // 3 is the first larger entry, so index 2 is shown. A phase below the first
                    // entry clamps to index 0.
                    MoonPhaseState phaseInfo = MoonPhaseStates[Mathf.Clamp(i - 1, 0, MoonPhaseStates.Length - 1)];
                    MoonView.sprite = phaseInfo.View;
                    // InvertView mirrors the sprite horizontally through a negative x scale.
                    MoonView.transform.localScale = phaseInfo.InvertView ? new Vector3(-1, 1, 1) : Vector3.one;
                    // If the phase is not below any entry's Phase, the loop ends without a match
                    // and the sprite stays unchanged.
                    break;
                }
            }
        }
    }
}
