/*
 * Reports the outcome of an automatic CEB uninstall as one analytics event. The admin flag is
 * fixed when the object is built and goes with every event, while reason, scope, status and exit
 * code come from each call.
 */
using System.Collections.Generic;
using CtxAnalyticsClient;
using UtilityDotNet;

namespace Analytics
{
    // Auto-update events of the updater, sent through the product's analytics client.
    public class AutoUpdateAnalytics
    {
        private const string CebUninstallEventName = "CEBUninstall";

        private readonly bool _isAdmin;
        private readonly AnalyticsClient _analytics;

        public AutoUpdateAnalytics(bool isAdmin, AnalyticsClient analytics, RegistryServices registryServices)
        {
            _isAdmin = isAdmin;
            _analytics = analytics;
        }

        public void SendCebUninstallContextEvent(string reason, string scope, string status, int exitCode)
        {
            // Each call sends exactly one event, and the caller's strings pass through unchanged,
            // so they should be the CtxAnalyticsConst labels.
            _analytics.SendEvent(CebUninstallEventName, new Dictionary<string, object>
            {
                { "reason", reason },
                { "scope", scope },
                { "status", status },
                { "exitCode", exitCode },
                { "isAdmin", _isAdmin },
            });
        }
    }
}
