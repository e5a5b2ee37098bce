/*
 * Label values for the reason, scope and status fields of the CEB uninstall event.
 */
namespace TorteZo_UI.CtxAnalytics
{
    public static class CtxAnalyticsConst
    {
        // CEB auto-removal: why, for whom and with what result the browser was uninstalled.
        public const string LABEL_CEB_UNINSTALL_REASON_POLICY_GPO = "PolicyGPO";
        public const string LABEL_CEB_UNINSTALL_REASON_POLICY_GACS = "PolicyGACS";
        public const string LABEL_CEB_UNINSTALL_REASON_INACTIVITY = "Inactivity";
        /// <summary>
        /// Scope labels tell for whom the uninstall ran: an admin or a single user.
        /// </summary>
        public const string LABEL_CEB_UNINSTALL_SCOPE_ADMIN = "Admin";
        public const string LABEL_CEB_UNINSTALL_SCOPE_USER = "User";
        /// <summary>
        /// Status has only two values; finer detail goes in the event's separate exit code.
        /// </summary>
        public const string LABEL_CEB_UNINSTALL_STATUS_SUCCESS = "Success";
        public const string LABEL_CEB_UNINSTALL_STATUS_FAILURE = "Failure";
    }
}
