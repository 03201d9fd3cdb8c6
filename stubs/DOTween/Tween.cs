// Replacement for DOTween written for this project: tweens, value tweeners, sequences and easing.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>Linear, and OutQuad: the default of tweeners.</summary>
    public enum Ease { Linear, OutQuad }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal Ease ease;
        internal bool started;
        internal bool done;
        private Action _onComplete;

        /// <summary>
        /// In DOTween, SetEase and OnComplete return the same type they are called on; in this stub
        /// both return Tween, so a Tweener's or Sequence's own methods cannot be chained after
        /// them.
        /// </summary>
        public Tween SetEase(Ease value)
        {
            ease = value;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        /// <summary>The eased fraction of the running tween (duration above zero).</summary>
        internal float Eased
        {
            get
            {
                float t = elapsed / duration;
                return ease == Ease.Linear ? t : t * (2f - t);
            }
        }

        internal virtual bool TargetLost => false;
        internal abstract void Startup();
        internal abstract void Render(bool complete);

        /// <summary>
        /// Moves the tween to a time, starting it first if needed. True once it is done: completed (its
        /// OnComplete fired), or killed silently because its target was destroyed.
        /// </summary>
        internal bool Goto(float position)
        {
            if (TargetLost)
            {
                return done = true;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed = Math.Min(position, duration);
            bool complete = elapsed >= duration;
            Render(complete);
            if (complete && _onComplete != null)
            {
                try
                {
                    _onComplete();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return done = complete;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Object target;

        internal override bool TargetLost => target == null;

        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1f);
    }

    /// <summary>A tweener of one value, read and written through its target's property.</summary>
    internal sealed class ValueTween<T> : Tweener
    {
        private readonly Func<T> _get;
        private readonly Action<T> _set;
        private readonly Func<T, T, float, T> _lerp;
        private readonly T _end;
        private T _start;
        private bool _startSet;

        internal ValueTween(Object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
        {
            this.target = target;
            this.duration = duration;
            ease = Ease.OutQuad;
            _get = get;
            _set = set;
            _lerp = lerp;
            _end = end;
            DOTween.Add(this);
        }

        /// <summary>
        /// DOTween's ChangeStartValue also rewinds the tween. This stub keeps the elapsed time and
        /// started state as they are, and a start value set after the tween has started applies
        /// from the next step.
        /// </summary>
        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            _start = newStartValue is T value ? value : (T)Convert.ChangeType(newStartValue, typeof(T), CultureInfo.InvariantCulture);
            _startSet = true;
            if (newDuration >= 0f)
            {
                duration = newDuration;
            }
            return this;
        }

        internal override void Startup()
        {
            if (!_startSet)
            {
                _start = _get();
            }
        }

        internal override void Render(bool complete) => _set(complete ? _end : _lerp(_start, _end, Eased));
    }

    /// <summary>Tweens on one timeline: Append after all before it, Join alongside the last one placed.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<(Tween tween, float start)> _items = new List<(Tween, float)>();
        private float _lastStart;

        internal Sequence()
        {
        }

        public Sequence Append(Tween tween) => Place(duration, tween);
        public Sequence Join(Tween tween) => Place(_lastStart, tween);

        private Sequence Place(float start, Tween tween)
        {
            DOTween.Remove(tween);
            _items.Add((tween, start));
            _lastStart = start;
            duration = Math.Max(duration, start + tween.duration);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Render(bool complete)
        {
            float time = complete ? float.PositiveInfinity : Eased * duration;
            foreach (var (tween, start) in _items)
            {
                if (!tween.done && time >= start)
                {
                    tween.Goto(time - start);
                }
            }
        }
    }
}
