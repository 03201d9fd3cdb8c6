/*
 * A clock of segments that fill in as the player opens the level during each hour, with one
 * challenge for the daytime half and one for the night half. Completion is stored per hour number
 * in PlayerPrefs, so it persists between sessions. Awake draws the stored progress without
 * animation. After loading finishes, each Update reads the NTP hour, marks the matching segment,
 * syncs the images with stored progress, and checks the current half. When every segment of that
 * half is complete, a sweep animation plays and then that half's challenge flag is set.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    /// <summary>
    /// Pairs each clock position with its daytime and nighttime images and the hour numbers they
    /// stand for.
    /// </summary>
    [Serializable]
    public class ClockSegment
    {
        public Image DaytimeImage;
        public int DaytimeSegment;
        public Image NighttimeImage;
        public int NighttimeSegment;
    }

    public class OpenEveryHourLevel : LevelBase
    {
        /// <summary>
        /// Stores completion per hour number, with the number appended to PrefKey. The keys are
        /// looked up only by hour value, so daytime and nighttime entries share one key space.
        /// </summary>
        private static class OpenEveryHourLevelProgressKeeper
        {
            private const string PrefKey = "_OEHLVLPRGRSS";

            public static void SetSegmentProgress(int segment, bool isCompleted)
            {
                PlayerPrefs.SetInt(PrefKey + segment, isCompleted ? 1 : 0);
                // Each write is saved to disk immediately.
                PlayerPrefs.Save();
            }

            public static bool IsSegmentCompleted(int segment)
            {
                // A missing key defaults to 0, which reads as incomplete.
                return PlayerPrefs.GetInt(PrefKey + segment, 0) == 1;
            }
        }

        public ClockSegment[] ClockSegments;

        private bool _daytimeChallengeCompleted;
        private bool _nighttimeChallengeCompleted;

        private bool _daytimeFinished;
        private bool _nighttimeFinished;
        private bool _isLevelLoaded;

        protected override void Awake()
        {
            base.Awake();

            UpdateLevelView(false);
            AddChallengeProcessor(() => { return _daytimeChallengeCompleted; });
            AddChallengeProcessor(() => { return _nighttimeChallengeCompleted; });
        }

        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();
            
            _isLevelLoaded = true;
        }

        protected override void Update()
        {
            base.Update();

            if (!_isLevelLoaded)
            {
                return;
            }

            var time = NtpDate.Instance.Date;
            // Hours 12 to 23 count as daytime and 0 to 11 as night. The raw hour is compared
            // against segment numbers, so 15:40 matches a DaytimeSegment of 15.
            bool isDaytime = time.Hour >= 12;

            UpdateLevelProgress(time.Hour, isDaytime);
            UpdateLevelView();
            CheckChallengeCompleted(isDaytime);
        }

        private void UpdateLevelProgress(int currentSegment, bool isDaytime)
        {
            for (int i = 0; i < ClockSegments.Length; i++)
            {
                int segment = isDaytime ? ClockSegments[i].DaytimeSegment : ClockSegments[i].NighttimeSegment;
                // Writing only when the segment is not yet stored avoids a PlayerPrefs save on
                // every frame of that hour.
                if (currentSegment == segment && !OpenEveryHourLevelProgressKeeper.IsSegmentCompleted(segment))
                {
                    OpenEveryHourLevelProgressKeeper.SetSegmentProgress(segment, true);
                }
            }
        }

        private void UpdateLevelView(bool playAnimation = true)
        {
            for (int i = 0; i < ClockSegments.Length; i++)
            {
                var segment = ClockSegments[i];
                if (OpenEveryHourLevelProgressKeeper.IsSegmentCompleted(segment.DaytimeSegment))
                {
                    // Images are switched on only when inactive, so the activation animation plays
                    // once, on the frame a segment becomes complete.
                    if (!segment.DaytimeImage.gameObject.activeSelf)
                    {
                        segment.DaytimeImage.gameObject.SetActive(true);

                        // Awake passes false, so progress already earned appears without
                        // animation.
                        if (playAnimation)
                        {
                            segment.DaytimeImage.GetComponent<Animator>().Play("SegmentActivated");
                        }
                    }
                }
                else
                {
                    // Images whose hour is not stored as complete are hidden again.
                    if (segment.DaytimeImage.gameObject.activeSelf)
                    {
                        segment.DaytimeImage.gameObject.SetActive(false);
                    }
                }

                if (OpenEveryHourLevelProgressKeeper.IsSegmentCompleted(segment.NighttimeSegment))
                {
                    if (!segment.NighttimeImage.gameObject.activeSelf)
                    {
                        segment.NighttimeImage.gameObject.SetActive(true);

                        if (playAnimation)
                        {
                            segment.NighttimeImage.GetComponent<Animator>().Play("SegmentActivated");
                        }
                    }
                }
                else
                {
                    if (segment.NighttimeImage.gameObject.activeSelf)
                    {
                        segment.NighttimeImage.gameObject.SetActive(false);
                    }
                }
            }
        }

        private void CheckChallengeCompleted(bool isDaytime)
        {
            for (int i = 0; i < ClockSegments.Length; i++)
            {
                int segment = isDaytime ? ClockSegments[i].DaytimeSegment : ClockSegments[i].NighttimeSegment;
                // Any incomplete segment in the current half stops the check. For example, 11 of
                // 12 daytime segments done leaves the challenge pending.
                if (!OpenEveryHourLevelProgressKeeper.IsSegmentCompleted(segment))
                {
                    return;
                }
            }

            if (isDaytime)
            {
                if (!_daytimeFinished)
                {
                    // The finished flag is set before starting the animation so later frames do
                    // not start it again; the challenge flag itself is set only when the animation
                    // ends.
                    _daytimeFinished = true;
                    StartCoroutine(PlayChallengeCompleteAnimation(true, () => {
                        _daytimeChallengeCompleted = true;
                    }));
                }
            }
            else
            {
                if (!_nighttimeFinished)
                {
                    _nighttimeFinished = true;
                    StartCoroutine(PlayChallengeCompleteAnimation(false, () => {
                        _nighttimeChallengeCompleted = true;
                    }));
                }
            }
        }

        private IEnumerator PlayChallengeCompleteAnimation(bool isDaytime, Action callback)
        {
            // Each step waits 0.15 s. For example, 12 segments plus the extra first-segment step
            // make 13 steps, about 1.95 s before the callback.
            WaitForSeconds waiter = new WaitForSeconds(0.15f);
            for (int i = 0; i < ClockSegments.Length; i++)
            {
                var segment = isDaytime ? ClockSegments[i].DaytimeImage : ClockSegments[i].NighttimeImage;
                segment.GetComponent<Animator>().Play("SegmentActivated");

                yield return waiter;
            }

            // After the sweep, the first segment plays its animation once more.
            var firstSegment = isDaytime ? ClockSegments[0].DaytimeImage : ClockSegments[0].NighttimeImage;
            firstSegment.GetComponent<Animator>().Play("SegmentActivated");

            yield return waiter;

            if (callback != null)
            {
                callback();
            }
        }
    }
}
