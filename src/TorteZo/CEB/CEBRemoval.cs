using System;
using System.Security.Principal;
using LibGacsClientService.Net;
using UpdaterServiceUtility;
using UtilityDotNet;
using TorteZo_UI.CtxAnalytics;
using Analytics;

namespace TorteZo.CEB
{
    // Entry point for the CEB auto-removal feature. All errors are swallowed and logged.
    public static class CEBRemoval
    {
        // Global on/off.
        private static readonly bool FeatureEnabled = false;

        /// <summary>
        /// Never throws. A disabled feature returns before anything is built, and any failure while
        /// building or running the orchestrator is logged and swallowed. The log argument may be
        /// null.
        /// </summary>
        public static void Run(IUpdaterHelper log)
        {
            if (!FeatureEnabled)
            {
                log?.WriteUILog("CEB removal: feature disabled; skipping orchestrator.");
                return;
            }

            try
            {
                bool isSystem = IsRunningAsSystem();
                // Comparing with true makes a null log count as non-admin instead of throwing.
                bool isAdmin = log?.IsUserAdmin() == true;
                var analytics = new AutoUpdateAnalytics(isAdmin, CtxAnalytics.GetAnalytics(), new RegistryServices());

                var orchestrator = new CEBRemovalOrchestrator(
                    isSystem: isSystem,
                    probe: new CEBInstallProbe(),
                    lastActive: new CEBLastActiveReader(),
                    gacsPolicy: new GacsPolicyReader(GacsClientService.SharedService(), log),
                    gpo: new GpoPolicyReader(log),
                    uninstaller: new CEBUninstaller(log),
                    clock: new SystemClock(),
                    analytics: analytics,
                    log: log);

                orchestrator.Run();
            }
            catch (Exception ex)
            {
                log?.WriteUILog("CEB removal: orchestrator failed: " + ex.Message);
            }
        }

        // The Windows LocalSystem SID. Unlike WindowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator)
        // this returns true ONLY for the real LocalSystem account and not for any interactive user,
        // elevated or otherwise. The result selects HKLM vs HKCU for CEB install data.
        private static bool IsRunningAsSystem()
        {
            try
            {
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    var localSystem = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
                    return identity.User?.Equals(localSystem) == true;
                }
            }
            catch
            {
                // Any failure reading the identity counts as not LocalSystem, so the run falls
                // back to the per-user HKCU data.
                return false;
            }
        }
    }
}
