/*
 * Base for the inspector-driven platform tools: each one is a component on its own GameObject that
 * survives scene loads, and Dispose destroys that object.
 */
using com.fenvito.blackbox.Framework.Extensions;
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public abstract class DummyPlatformTool : MonoBehaviour, IPlatformTool
    {
        /// <summary>
        /// Set by OnDestroy, so Dispose does not try to destroy the GameObject a second time.
        /// </summary>
        private bool _isDestroyed;

        public static IPlatformTool Create<T>()
            where T : Component, IPlatformTool
        {
            // Named after the type in brackets, for example "[DummySoundMeter]", and kept across
            // scene loads.
            var gameObject = new GameObject("[" + typeof(T).Name + "]");
            DontDestroyOnLoad(gameObject);
            return gameObject.AddComponent<T>();
        }

        public virtual void Dispose()
        {
            if(!_isDestroyed)
            {
                gameObject.SafeDestroy();
            }
        }

        private void OnDestroy()
        {
            _isDestroyed = true;
        }
    }
}
