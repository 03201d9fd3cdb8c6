/*
 * Listens to the hint screen. Every hint index change records its Vector2 in a queue of at most
 * eight, dropping the oldest, and every close compares the queue, oldest first, with the required
 * sequence. Both handlers are attached in Awake and detached in OnDestroy.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    /// <summary>
    /// Completes when the last eight swipes on the hint screen match _requiredSwipes in order,
    /// checked as the screen closes.
    /// </summary>
    public class HintsToCodeLevel : LevelBase
    {
        private const int Capacity = 8;

        private bool _challengeCompleted;

        private readonly List<Vector2> _requiredSwipes = new List<Vector2>
        {
            Vector2.right,
            Vector2.right,
            Vector2.left,
            Vector2.left,
            Vector2.left,
            Vector2.right,
            Vector2.right,
            Vector2.left
        };
        private readonly Queue<Vector2> _lastSwipes = new Queue<Vector2>(Capacity);

        protected override void Awake()
        {
            base.Awake();

            MonoSingleton<GameApplication>.Instance.HintScreen.OnClose += OnHintScreenClose;
            MonoSingleton<GameApplication>.Instance.HintScreen.HintIndexChanged += OnHintIndexChanged;

            AddChallengeProcessor(() => _challengeCompleted);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            MonoSingleton<GameApplication>.Instance.HintScreen.OnClose -= OnHintScreenClose;
            MonoSingleton<GameApplication>.Instance.HintScreen.HintIndexChanged -= OnHintIndexChanged;
        }

        /// <summary>
        /// Fewer than eight recorded swipes never match. A mismatch leaves the queue unchanged, so
        /// later swipes slide the window forward. On a match, completion is set through
        /// WaitForSeconds with 0.5 s. The queue is not cleared, so closing again with no new swipes
        /// repeats the same check.
        /// </summary>
        private void OnHintScreenClose()
        {
            Vector2[] swipes = _lastSwipes.ToArray();

            if (swipes.Length == _requiredSwipes.Count)
            {
                for (int i = 0; i < swipes.Length; i++)
                {
                    if (swipes[i] != _requiredSwipes[i])
                    {
                        return;
                    }
                }

                this.WaitForSeconds(0.5f, () => _challengeCompleted = true);
            }
        }

        private void OnHintIndexChanged(Vector2 vector)
        {
            // Keeps the window at Capacity: the ninth swipe pushes out the first.
            if (_lastSwipes.Count >= Capacity)
            {
                _lastSwipes.Dequeue();
            }

            _lastSwipes.Enqueue(vector);
        }
    }
}
