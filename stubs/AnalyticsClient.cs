// Stand-in for the product's analytics service client: instead of sending each event to the analytics
// server, it records it as one JSON line in the file that ANALYTICS_EVENTS_FILE names (nowhere when unset).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CtxAnalyticsClient
{
    public sealed class AnalyticsClient
    {
        public const string EventsFileVariable = "ANALYTICS_EVENTS_FILE";

        public void SendEvent(string eventName, IDictionary<string, object> properties)
        {
            var path = Environment.GetEnvironmentVariable(EventsFileVariable);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            var record = JObject.FromObject(properties);
            record.AddFirst(new JProperty("event", eventName));
            File.AppendAllText(path, record.ToString(Formatting.None) + Environment.NewLine);
        }
    }
}
