using System.Collections.Generic;
using UnityEngine;

namespace com.fenvito.blackbox.Utils
{
    /// <summary>
    /// Moving average over the samples added within the last window seconds of Time.time.
    /// Subclasses compute Value from Samples in Recalculate.
    /// </summary>
    public abstract class Averager<T>
    {
        protected struct Sample
        {
            public T Value;
            public float AddedTime;
        }

        private readonly float _window;

        protected List<Sample> Samples { get; } = new List<Sample>();

        public T Value { get; protected set; }

        protected Averager(float window)
        {
            _window = window;
        }

        /// <summary>
        /// Samples older than the window are dropped first; the new sample always stays.
        /// </summary>
        public void AddSample(T value)
        {
            float now = Time.time;
            Samples.RemoveAll(s => now - s.AddedTime > _window);
            Samples.Add(new Sample { Value = value, AddedTime = now });
            Recalculate();
        }

        /// <summary>
        /// Drops every sample and resets Value to default.
        /// </summary>
        public void Clear()
        {
            Samples.Clear();
            Value = default(T);
        }

        protected abstract void Recalculate();
    }
}
