using System;
using com.fenvito.blackbox.Utils;
using UnityEngine;

namespace com.fenvito.blackbox.Framework.Utils
{
    /// <summary>
    /// Runs delayed actions for code that has no MonoBehaviour of its own, on a coroutine of one
    /// hidden object that survives scene loads.
    /// </summary>
    public class Scheduler : MonoBehaviour
    {
        private static Scheduler _instance;

        private static Scheduler Instance
        {
            get
            {
                // Unity's == also catches an instance destroyed by the engine.
                if (_instance == null)
                {
                    var gameObject = new GameObject("[" + nameof(Scheduler) + "]");
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<Scheduler>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Runs the action after the given seconds of scaled time.
        /// </summary>
        public static Coroutine Wait(float seconds, Action action)
        {
            return Instance.WaitForSeconds(seconds, action);
        }
    }
}
