// Stand-in for the Firebase SDK's Firebase.Analytics (not the real SDK): events are written to the log and kept in
// FirebaseAnalytics.LoggedEvents for tests to read.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; }
        public string Value { get; }

        /// <summary>
        /// This stub takes only string values; the Firebase SDK's Parameter also has constructors
        /// for long and double values.
        /// </summary>
        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    public class LoggedAnalyticsEvent
    {
        public string Name { get; }
        public IReadOnlyList<Parameter> Parameters { get; }

        public LoggedAnalyticsEvent(string name, IReadOnlyList<Parameter> parameters)
        {
            Name = name;
            Parameters = parameters;
        }
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<LoggedAnalyticsEvent> LoggedEvents = new List<LoggedAnalyticsEvent>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var kept = parameters.ToArray();
            LoggedEvents.Add(new LoggedAnalyticsEvent(name, kept));

            Debug.Log("FirebaseAnalytics.LogEvent: " + name + " (" + string.Join(", ", kept.Select(p => p.Name + "=" + p.Value)) + ")");
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }
    }
}
