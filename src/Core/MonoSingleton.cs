/*
 * Lazily gives access to one component of type T. It uses an instance already in the scene; if
 * there is none, it creates a GameObject named after the type and keeps it across scene loads.
 * Awake registers the first instance to wake. After any instance is destroyed, Instance returns
 * null from then on, so nothing is created while objects are being torn down.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Core
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static object _lock = new object();
        private static bool applicationIsQuitting = false;

        private static T _instance;

        /// <summary>
        /// singleton instance.
        /// </summary>
        public static T Instance
        {
            get
            {
                // The flag is only ever set to true, in OnDestroy, so after the first destroy this
                // getter returns null for the rest of the run.
                if (applicationIsQuitting)
                {
                    return null;
                }

                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = (T) FindObjectOfType(typeof(T));
                        // When more than one T exists in the scene, the first one found is
                        // returned and no new object is created.
                        if (FindObjectsOfType(typeof(T)).Length > 1)
                        {
                            return _instance;
                        }
                        if (_instance == null)
                        {
                            var singleton = new GameObject();
                            _instance = singleton.AddComponent<T>();
                            // For example, T = GameApplication gives an object named
                            // "[GameApplication]".
                            singleton.name = "[" + typeof(T).Name + "]";
                            DontDestroyOnLoad(singleton);
                        }
                    }
                    return _instance;
                }
            }
        }

        protected virtual void Awake()
        {
            // Only the first instance to wake is kept; later instances do not replace it.
            if (_instance == null)
                _instance = this as T;
        }

        protected virtual void OnDestroy()
        {
            applicationIsQuitting = true;
        }
    }
}
