// Stand-in for the analytics receivers the hub sends events to (HBI, Firebase, AppsFlyer): each
// writes the event it gets, with its parameters, to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Services
{
    public class AnalyticsReceiver
    {
        public static readonly AnalyticsReceiver HBI = new AnalyticsReceiver("HBI");
        public static readonly AnalyticsReceiver Firebase = new AnalyticsReceiver("Firebase");
        public static readonly AnalyticsReceiver AppsFlyer = new AnalyticsReceiver("AppsFlyer");

        readonly string name;

        AnalyticsReceiver(string name) { this.name = name; }

        public void Send(string eventName, IDictionary<string, object> parameters) =>
            Debug.Log($"[{name}] {eventName} {{{string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"))}}}");
    }
}
