/*
 * Builds one analytics event and hands it to each chosen receiver. A caller fills a
 * CustomEventData with a name, up to two st values, a parameter dictionary and target flags.
 * LogCustomEvent first lets the active BaseAnalyticsController add its own parameters. It then
 * flattens all of these into one fresh dictionary and calls Send on every receiver whose flag is
 * set.
 */
using System;
using System.Collections.Generic;
using H.Common.Analytics;
using Services;

namespace H.Common
{
    /// <summary>
    /// Sends an event, with the parameters the active analytics controller adds, to each receiver
    /// named in its targets.
    /// </summary>
    public class AnalyticsApi
    {
        public void LogCustomEvent(CustomEventData customEventData)
        {
            // With no active controller, the event still goes out, just without the controller's
            // parameters.
            if (BaseAnalyticsController.Active != null)
            {
                // The event is passed by ref, so everything read below comes from whatever object
                // the controller leaves in customEventData.
                BaseAnalyticsController.Active.AddParametersTo(ref customEventData);
            }

            // This copies the dictionary, so the caller's Parameters dictionary is never changed.
            // A null Parameters throws here, before any receiver is called.
            var parameters = new Dictionary<string, object>(customEventData.Parameters);
            // Later writes win over earlier ones. If Parameters holds "st1" = "a" and St1 is "b",
            // the sent value is "b". AdditionalParameters is copied last, so it overrides both of
            // these.
            if (customEventData.St1 != null) parameters["st1"] = customEventData.St1;
            if (customEventData.St2 != null) parameters["st2"] = customEventData.St2;
            foreach (KeyValuePair<string, object> kvp in customEventData.AdditionalParameters)
            {
                parameters[kvp.Key] = kvp.Value;
            }

            // Each flag is tested on its own. Targets 5 (HBI | AppsFlyer) sends to those two
            // receivers, and 0 sends nowhere. Every receiver gets the same dictionary instance.
            if (customEventData.Targets.HasFlag(AnalyticsTarget.HBI)) AnalyticsReceiver.HBI.Send(customEventData.EventName, parameters);
            if (customEventData.Targets.HasFlag(AnalyticsTarget.Firebase)) AnalyticsReceiver.Firebase.Send(customEventData.EventName, parameters);
            if (customEventData.Targets.HasFlag(AnalyticsTarget.AppsFlyer)) AnalyticsReceiver.AppsFlyer.Send(customEventData.EventName, parameters);
        }
    }
}

namespace H.Common.Analytics
{
    /// <summary>
    /// The values are powers of two so they can be combined with OR; for example, 3 means HBI and
    /// Firebase.
    /// </summary>
    [Flags]
    public enum AnalyticsTarget
    {
        HBI = 1,
        Firebase = 2,
        AppsFlyer = 4
    }

    public static class AnalyticsConst
    {
        public const string VALUE_GAMEPLAY = "gameplay";
        public const string PARAM_INGAME_ADDONS = "ingame_addons";
        public const string PARAM_MENU_ADDONS = "menu_addons";
        public const string PARAM_VALUE = "value";
        public const string PARAM_CHIPS = "chips";
        public const string PARAM_GAMES = "games";
        public const string PARAM_BEST_SCORE = "best_score";
    }

    public class CustomEventData
    {
        public string EventName { get; private set; }
        public string St1 { get; private set; }
        public string St2 { get; private set; }
        public Dictionary<string, object> Parameters { get; private set; }
        public Dictionary<string, object> AdditionalParameters { get; private set; }
        public AnalyticsTarget Targets { get; private set; }

        public CustomEventData(string eventName, string st1, string st2, Dictionary<string, object> parameters, AnalyticsTarget targets)
        {
            EventName = eventName;
            St1 = st1;
            St2 = st2;
            Parameters = parameters;
            // This dictionary starts empty and is never null. Entries added to it later override
            // every other key in LogCustomEvent.
            AdditionalParameters = new Dictionary<string, object>();
            Targets = targets;
        }

        /// <summary>
        /// A null St2 adds no "st2" key when the event is logged.
        /// </summary>
        public CustomEventData(string eventName, string st1, Dictionary<string, object> parameters, AnalyticsTarget targets)
            : this(eventName, st1, null, parameters, targets)
        {
        }
    }
}
