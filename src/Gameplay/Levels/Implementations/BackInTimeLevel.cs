/*
 * Completes when the system clock reads earlier than it did when the level woke. That means either
 * an earlier date, or the same date with a time of day at least MinTimeThreshold minutes earlier.
 * Meanwhile the arrow ticks like a second hand.
 */
using System;
using System.Collections;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class BackInTimeLevel : LevelBase
    {
        /// <summary>
        /// Degrees per tick: 360 degrees over 60 seconds.
        /// </summary>
        private const float AngleStep = 6f;

        private bool _challengeCompleted;
        private DateTime _startDateTime;
        private int _startTimeInSeconds;
        private Coroutine _rotateCoroutine;

        public GameObject Arrow;
        public GameObject Clock;
        public float MinTimeThreshold;

        protected override void Awake()
        {
            base.Awake();

            _challengeCompleted = false;
            _startDateTime = DateTime.Now;
            _startTimeInSeconds = _startDateTime.Hour * 3600 + _startDateTime.Minute * 60 + _startDateTime.Second;
            AddChallengeProcessor(() => _challengeCompleted);

            // The arrow starts at the current second; for example, second 15 turns it 90 degrees
            // around the clock's center.
            Arrow.transform.RotateAround(Clock.transform.position, Vector3.back, _startDateTime.Second * AngleStep);

            _rotateCoroutine = StartCoroutine(RotateArrow());
        }

        protected override void Update()
        {
            base.Update();

            if (_challengeCompleted)
            {
                return;
            }

            DateTime currentDateTime = DateTime.Now;
            int currentTimeInSeconds = currentDateTime.Hour * 3600 + currentDateTime.Minute * 60 + currentDateTime.Second;
            // Example: a start of 14:30:00 is 52200 s. With MinTimeThreshold 5, a clock reading of
            // 14:25:00 (51900 s) gives a 300 s difference, which meets 300 and completes. Moving
            // forward past midnight makes the date later, which never completes.
            if (IsDateDecreased(_startDateTime, currentDateTime) || (IsSameDate(_startDateTime, currentDateTime) && _startTimeInSeconds - currentTimeInSeconds >= MinTimeThreshold * 60))
            {
                _challengeCompleted = true;
            }
        }
        
        private bool IsDateDecreased(DateTime startDateTime, DateTime currentDateTime)
        {
            return currentDateTime.Date < startDateTime.Date;
        }

        private bool IsSameDate(DateTime startDateTime, DateTime currentDateTime)
        {
            return currentDateTime.Day == startDateTime.Day && currentDateTime.Month == startDateTime.Month && currentDateTime.Year == startDateTime.Year;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_rotateCoroutine != null)
            {
                StopCoroutine(_rotateCoroutine);
                _rotateCoroutine = null;
            }
        }

        /// <summary>
        /// Counts its own one-second waits instead of reading the clock, so changing the device
        /// time does not move the hand.
        /// </summary>
        private IEnumerator RotateArrow()
        {
            WaitForSeconds secondWaiter = new WaitForSeconds(1);

            while (true)
            {
                yield return secondWaiter;
                Arrow.transform.RotateAround(Clock.transform.position, Vector3.back, AngleStep);
            }
        }
    }
}
