/*
 * Static event bus keyed by string and shared by all the timeline behaviours. Callers Subscribe an
 * Action under a name, and Dispatch runs every Action under that name, last subscribed first.
 * Names that were never subscribed are ignored by both Unsubscribe and Dispatch.
 */
namespace com.fenvito.blackbox.Framework.Animations
{
    using System;
    using System.Collections.Generic;
    using com.fenvito.blackbox.Utils;

    public class TimelineEvents
    {
        private static readonly Dictionary<string, List<Action>> Subscriptions;

        static TimelineEvents() { Subscriptions = new Dictionary<string, List<Action>>(); }

        public static void Subscribe(string eventName, Action callback)
        {
            if (!Subscriptions.TryGetValue(eventName, out var list))
            {
                list = new List<Action>();
                Subscriptions[eventName] = list;
            }

            // Duplicates are allowed: a callback added twice runs twice, and one Unsubscribe
            // removes only one copy.
            list.Add(callback);
        }

        public static void Unsubscribe(string eventName, Action callback)
        {
            if (Subscriptions.TryGetValue(eventName, out var list))
            {
                list.Remove(callback);
            }
        }

        public static void Dispatch(string eventName)
        {
            if (Subscriptions.TryGetValue(eventName, out var list))
            {
                // Walking backwards lets a callback unsubscribe itself during the dispatch, as
                // ExitLoop, Skip and ContinuePlayback do, without the loop skipping the next
                // callback. Callbacks added during a dispatch land at the end of the list and are
                // not run in that dispatch.
                for (var i = list.Count - 1; i >= 0; i--)
                {
                    list[i].SafeInvoke();
                }
            }
        }
    }
}
