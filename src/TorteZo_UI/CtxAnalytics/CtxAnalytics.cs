/*
 * Keeps a single analytics client, created once with the class, that GetAnalytics hands to every
 * caller.
 */
using CtxAnalyticsClient;

namespace TorteZo_UI.CtxAnalytics
{
    public static class CtxAnalytics
    {
        private static readonly AnalyticsClient _analytics = new AnalyticsClient();

        // The product's one analytics client.
        public static AnalyticsClient GetAnalytics()
        {
            return _analytics;
        }
    }
}
