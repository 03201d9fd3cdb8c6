// Stand-in for Unity Analytics: prints one line for each custom event it is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var fields = new Dictionary<string, object>(eventData ?? new Dictionary<string, object>());
            Console.WriteLine("analytics: " + customEventName + " {" +
                string.Join(", ", fields.Select(f => f.Key + "=" + Convert.ToString(f.Value, CultureInfo.InvariantCulture))) + "}");
        }
    }
}
