// Stand-in for the Unity Analytics service: prints one line with the event name and every key=value.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
    public static class Analytics {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Console.WriteLine("analytics " + customEventName + string.Concat(eventData.Select(e => " " + e.Key + "=" + e.Value)));
    }
}
