// Stand-in for the Flurry Analytics plugin (KHD.FlurryAnalytics): prints each event with its parameters.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace KHD
{
    public class FlurryAnalytics
    {
        static FlurryAnalytics instance;

        public static FlurryAnalytics Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FlurryAnalytics();
                }
                return instance;
            }
        }

        public void StartSession(string iosApiKey, string androidApiKey, bool sendCrashReports)
        {
            Debug.Log("[Analytics] session started (key " + androidApiKey + ", crash reports " + sendCrashReports + ")");
        }

        public void LogEvent(string eventName)
        {
            Add(eventName);
        }

        public void LogEvent(string eventName, bool isTimed)
        {
            Add(isTimed ? eventName + " (timed start)" : eventName);
        }

        public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
        {
            Add(eventName + Format(parameters));
        }

        public void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
        {
            Add(eventName + " (timed end)" + Format(parameters));
        }

        static void Add(string entry)
        {
            Debug.Log("[Analytics] " + entry);
        }

        static string Format(Dictionary<string, string> parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder(" {");
            bool first = true;
            foreach (KeyValuePair<string, string> kv in parameters)
            {
                if (!first) sb.Append(", ");
                sb.Append(kv.Key).Append('=').Append(kv.Value);
                first = false;
            }
            return sb.Append('}').ToString();
        }
    }
}
