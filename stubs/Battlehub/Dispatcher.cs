// Replacement for Battlehub's main-thread dispatcher: actions handed in from any thread run on the
// main loop, in the next Update of a hidden runner object.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace Battlehub.Dispatcher
{
    public class Dispatcher : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> Queue = new ConcurrentQueue<Action>();
        private static Dispatcher _runner;

        public static void Init()
        {
            if (_runner == null)
            {
                var runner = new GameObject("[Dispatcher]");
                DontDestroyOnLoad(runner);
                _runner = runner.AddComponent<Dispatcher>();
            }
        }

        public static void Invoke(Action action)
        {
            Queue.Enqueue(action);
            Init();
        }

        private void Update()
        {
            while (Queue.TryDequeue(out var action))
            {
                action();
            }
        }
    }
}
