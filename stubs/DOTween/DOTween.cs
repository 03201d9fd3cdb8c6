// Replacement for DOTween written for this project: the tween list, advanced each frame by a hidden manager.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> Active = new List<Tween>();
        private static Updater _updater;

        public static void Init() => EnsureUpdater();

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static void Add(Tween tween)
        {
            EnsureUpdater();
            Active.Add(tween);
        }

        internal static void Remove(Tween tween) => Active.Remove(tween);

        private static void EnsureUpdater()
        {
            if (_updater == null)
            {
                var gameObject = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(gameObject);
                _updater = gameObject.AddComponent<Updater>();
            }
        }

        /// <summary>Advances every running tween by the frame's scaled time; a finished one leaves the list.</summary>
        private sealed class Updater : MonoBehaviour
        {
            private void Update()
            {
                foreach (var tween in Active.ToArray())
                {
                    if (Active.Contains(tween) && tween.Goto(tween.elapsed + Time.deltaTime))
                    {
                        Active.Remove(tween);
                    }
                }
            }
        }
    }
}
