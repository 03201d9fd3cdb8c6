// Stand-in for Unity Analytics: records the custom events it is sent and prints one line for each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public sealed class Event
        {
            public string Name;
            public Dictionary<string, object> Fields;
        }

        /// <summary>The events sent, in order.</summary>
        public static readonly List<Event> Sent = new List<Event>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var fields = new Dictionary<string, object>(eventData ?? new Dictionary<string, object>());
            Sent.Add(new Event { Name = customEventName, Fields = fields });
            Console.WriteLine("analytics: " + customEventName + " {" +
                string.Join(", ", fields.Select(f => f.Key + "=" + Convert.ToString(f.Value, CultureInfo.InvariantCulture))) + "}");
        }
    }
}
