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
            Console.WriteLine("analytics: " + customEventName + " {" +
                string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(f => f.Key + "=" + Convert.ToString(f.Value, CultureInfo.InvariantCulture))) + "}");
        }
    }
}
