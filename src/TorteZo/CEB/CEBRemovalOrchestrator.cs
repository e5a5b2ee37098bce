/*
 * Picks the registry hive from the caller's identity and confirms CEB is installed there. It then
 * consults three layers in a fixed order: the GPO reader, the GACS reader and an idle-time check.
 * The first layer that returns Remove triggers an uninstall. A Keep from GPO or GACS ends the run
 * and skips every later layer, while NotSet falls through to the next one. An uninstall always
 * sends an analytics event and then writes attempt markers to the same hive, whatever the
 * uninstaller's result. When no layer decides to remove, nothing is uninstalled, reported or
 * written.
 */
using System;
using Analytics;
using Microsoft.Win32;
using UpdaterServiceUtility;
using TorteZo_UI.CtxAnalytics;


namespace TorteZo.CEB
{
    // Decides whether to uninstall CEB and calls the Uninstaller. All dependencies are
    // injected so the decision matrix can be exercised in isolation.
    public sealed class CEBRemovalOrchestrator
    {
        /// <summary>
        /// Marker values are written under this subkey, in the 32-bit registry view of the chosen
        /// hive.
        /// </summary>
        private const string MarkerSubkey = @"SOFTWARE\Obrotro\Updater\CEBRemoval";
        /// <summary>
        /// Compared against fractional elapsed days, so 29.9 days still counts as active and 30.0
        /// counts as inactive.
        /// </summary>
        private const int InactivityTimeoutDays = 30;

        private readonly ICEBInstallProbe _probe;
        private readonly ICEBLastActiveReader _lastActive;
        private readonly IGacsPolicyReader _gacsPolicy;
        private readonly IGpoPolicyReader _gpo;
        private readonly ICEBUninstaller _uninstaller;
        private readonly IClock _clock;
        private readonly AutoUpdateAnalytics _analytics;
        private readonly IUpdaterHelper _log;
        private readonly bool _isSystem;

        /// <summary>
        /// Every dependency except the log must be non-null. A null log is allowed and only turns
        /// logging off, because every log call goes through ?.
        /// </summary>
        public CEBRemovalOrchestrator(
            bool isSystem,
            ICEBInstallProbe probe,
            ICEBLastActiveReader lastActive,
            IGacsPolicyReader gacsPolicy,
            IGpoPolicyReader gpo,
            ICEBUninstaller uninstaller,
            IClock clock,
            AutoUpdateAnalytics analytics,
            IUpdaterHelper log)
        {
            _isSystem = isSystem;
            _probe = probe ?? throw new ArgumentNullException(nameof(probe));
            _lastActive = lastActive ?? throw new ArgumentNullException(nameof(lastActive));
            _gacsPolicy = gacsPolicy ?? throw new ArgumentNullException(nameof(gacsPolicy));
            _gpo = gpo ?? throw new ArgumentNullException(nameof(gpo));
            _uninstaller = uninstaller ?? throw new ArgumentNullException(nameof(uninstaller));
            _clock = clock ?? throw new ArgumentNullException(nameof(clock));
            _analytics = analytics ?? throw new ArgumentNullException(nameof(analytics));
            _log = log;
        }

        public void Run()
        {
            // SYSTEM targets machine-wide (HKLM) install data and any other identity targets HKCU.
            // The same hive is handed to the probe, the uninstaller and the marker writer.
            var hive = _isSystem ? RegistryHive.LocalMachine : RegistryHive.CurrentUser;
            _log?.WriteUILog(
                $"CEB removal: orchestrator start (isSystem={_isSystem}, hive={hive})");

            if (!_probe.IsInstalled(hive))
            {
                _log?.WriteUILog(
                    $"CEB removal: CEB not installed under {hive}; nothing to do");
                return;
            }

            // GPO layer.
            var gpo = _gpo.Read();
            // There is no default branch, so NotSet leaves the switch and continues to GACS. Only
            // an explicit Remove or Keep stops here.
            switch (gpo)
            {
                case PolicyDecision.Remove:
                    Uninstall(hive, CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_POLICY_GPO);
                    return;
                case PolicyDecision.Keep:
                    _log?.WriteUILog("CEB removal: GPO says Keep; will not uninstall (GACS and inactivity suppressed)");
                    return;
            }

            // GACS layer.
            var gacs = _gacsPolicy.Read();
            // Same pattern as the GPO layer. It is reached only when GPO returned NotSet.
            switch (gacs)
            {
                case PolicyDecision.Remove:
                    Uninstall(hive, CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_POLICY_GACS);
                    return;
                case PolicyDecision.Keep:
                    _log?.WriteUILog("CEB removal: GACS says Keep; will not uninstall (inactivity suppressed)");
                    return;
            }

            // Inactivity layer.
            if (IsInactive(hive))
            {
                Uninstall(hive, CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_INACTIVITY);
                return;
            }
        }

        /// <summary>
        /// Prefers the latest last-active time across users and falls back to the install time. For
        /// example, with no last-active data and an install 45 days ago, 45 &gt;= 30 gives
        /// Inactive.
        /// </summary>
        private bool IsInactive(RegistryHive hive)
        {
            var installDir = _probe.GetInstallDir(hive);

            var lastActiveAcrossUsers = _lastActive.GetMaxAcrossUsers();
            var installTime = _probe.GetInstallTimeUtc(installDir);
            DateTime? reference = lastActiveAcrossUsers ?? installTime;
            // With neither timestamp the check returns false, so an install with no usable dates
            // is never removed for inactivity.
            if (reference == null)
            {
                _log?.WriteUILog(
                    "CEB removal: inactivity check - no reference timestamp available; skipping");
                return false;
            }

            // A reference later than the clock yields a negative idle count, which is always below
            // the threshold.
            double idleDays = (_clock.UtcNow - reference.Value).TotalDays;
            string source = lastActiveAcrossUsers != null ? "last-active" : "install-time";
            bool inactive = idleDays >= InactivityTimeoutDays;
            _log?.WriteUILog(
                $"CEB removal: inactivity check - reference={reference.Value:o} ({source}), days idle={idleDays:F1}, " +
                $"threshold={InactivityTimeoutDays} -> {(inactive ? "Inactive" : "Active")}");
            return inactive;
        }

        /// <summary>
        /// The reason label is passed unchanged into both the analytics event and the LastReason
        /// marker.
        /// </summary>
        private void Uninstall(RegistryHive hive, string reason)
        {
            _log?.WriteUILog("CEB removal: uninstalling with reason=" + reason);
            var installDir = _probe.GetInstallDir(hive);
            var version = _probe.GetVersion(hive);

            // ExitCode is -1 whenever setup.exe did not run to completion, following the
            // uninstaller's contract.
            var (succeeded, exitCode) = _uninstaller.Run(hive, installDir, version);

            string status = succeeded
                ? CtxAnalyticsConst.LABEL_CEB_UNINSTALL_STATUS_SUCCESS
                : CtxAnalyticsConst.LABEL_CEB_UNINSTALL_STATUS_FAILURE;
            // Scope follows the process identity, not the outcome: admin for SYSTEM, user
            // otherwise.
            string scope = _isSystem
                ? CtxAnalyticsConst.LABEL_CEB_UNINSTALL_SCOPE_ADMIN
                : CtxAnalyticsConst.LABEL_CEB_UNINSTALL_SCOPE_USER;

            // Sent for failures as well as successes. The status label carries the outcome.
            _analytics.SendCebUninstallContextEvent(reason, scope, status, exitCode);
            WriteMarkers(hive, reason, status);
        }

        private void WriteMarkers(RegistryHive hive, string reason, string status)
        {
            try
            {
                // Registry32 keeps the markers in the same view whatever the process bitness.
                // CreateSubKey opens the key if it exists or creates it.
                using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry32))
                using (var key = baseKey.CreateSubKey(MarkerSubkey))
                {
                    if (key == null) return;
                    // The round-trip "o" format stores the UTC time as an ISO 8601 string.
                    key.SetValue("LastAttemptUtc", _clock.UtcNow.ToString("o"), RegistryValueKind.String);
                    key.SetValue("LastReason", reason ?? string.Empty, RegistryValueKind.String);
                    key.SetValue("LastResult", status ?? string.Empty, RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                // Marker failures are only logged, because the analytics event for this attempt
                // has already been sent.
                _log?.WriteUILog("CEB removal: failed to write markers: " + ex.Message);
            }
        }
    }
}
