/*
 * Runs the CEB removal end to end through CebEnvironment. Each test lays out an install, policy
 * values and user profiles, runs the orchestrator once, then checks the files and registry keys
 * left behind, the analytics events file, the marker values and the helper log. Together the tests
 * fix the order in which removal is decided: a GPO DWORD of 1 or 0 first, then the GACS bool, then
 * profile inactivity. They also fix how a missing or failing setup.exe, or a failed ADP removal,
 * turns the recorded status to failure. Every test disposes its environment, which clears the
 * variables and registry keys it set.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using TorteZo_UI.CtxAnalytics;
using Xunit;

namespace TorteZo.Tests
{
    public class CEBRemovalOrchestratorTests
    {
        /// <summary>
        /// Settings file content that the GACS reader takes as a positive removal setting, found
        /// under category Browser and name RemoveObrotroEnterpriseBrowser.
        /// </summary>
        private const string GacsRemove = "{\"Browser\":{\"RemoveObrotroEnterpriseBrowser\":true}}";

        [Fact]
        public void GacsRemoveUninstallsForTheUserCleansUpAndRecordsTheResult()
        {
            using (var ceb = new CebEnvironment())
            {
                // Setup exits with 19, and the run still counts as success because the script
                // deletes the browser files; compare
                // SetupExeLeavingTheBrowserFailsAndCleansNothing, where exit 3 and kept files give
                // failure.
                ceb.Install(Registry.CurrentUser, setupExitCode: 19);
                ceb.SetGacs(GacsRemove);

                ceb.CreateOrchestrator().Run();

                Assert.False(Directory.Exists(ceb.InstallDir));
                Assert.False(File.Exists(ceb.ShortcutPath));
                Assert.False(Directory.Exists(ceb.UserDataDir));
                foreach (var key in new[] { CebEnvironment.InstallKey, CebEnvironment.VersionKey, CebEnvironment.BrowserKey })
                {
                    Assert.Null(Registry.CurrentUser.OpenSubKey(key));
                }
                // An empty products file and a missing ADP install key show that a successful
                // user-scope run also removes ADP from the machine.
                Assert.Equal(string.Empty, File.ReadAllText(ceb.ProductsFile));
                Assert.Null(Registry.LocalMachine.OpenSubKey(CebEnvironment.AdpInstallKey));
                // Assert.Single fails on zero or on several events, so the run must record exactly
                // one.
                var uninstall = Assert.Single(ceb.Events());
                Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_POLICY_GACS, (string)uninstall["reason"]);
                Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_SCOPE_USER, (string)uninstall["scope"]);
                Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_STATUS_SUCCESS, (string)uninstall["status"]);
                Assert.Equal(19, (int)uninstall["exitCode"]);
                using (var markers = Registry.CurrentUser.OpenSubKey(CebEnvironment.MarkerKey))
                {
                    // LastAttemptUtc is stored as a string; parsed and converted to UTC, it must
                    // fall within the last minute.
                    Assert.True(DateTime.UtcNow - DateTime.Parse((string)markers.GetValue("LastAttemptUtc")).ToUniversalTime() < TimeSpan.FromMinutes(1));
                    Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_POLICY_GACS, markers.GetValue("LastReason"));
                    Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_STATUS_SUCCESS, markers.GetValue("LastResult"));
                }
            }
        }

        [Fact]
        public void NothingIsDoneWithoutAnInstallFolder()
        {
            using (var ceb = new CebEnvironment())
            {
                ceb.SetGacs(GacsRemove);

                ceb.CreateOrchestrator().Run();

                // Without an install folder, the run only logs and returns, even though GACS asks
                // for removal: it writes no event and creates no marker key.
                Assert.Empty(ceb.Events());
                Assert.Null(Registry.CurrentUser.OpenSubKey(CebEnvironment.MarkerKey));
                Assert.Contains(ceb.Log(), line => line.Contains("CEB not installed"));
            }
        }

        // GACS says remove throughout: only a GPO DWORD of 1 or 0 decides before it.
        [Theory]
        [InlineData(1, RegistryValueKind.DWord, CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_POLICY_GPO)]
        [InlineData(0, RegistryValueKind.DWord, null)]
        [InlineData(2, RegistryValueKind.DWord, CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_POLICY_GACS)]
        [InlineData("1", RegistryValueKind.String, CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_POLICY_GACS)]
        public void GpoDecidesBeforeGacs(object gpoValue, RegistryValueKind kind, string expectedReason)
        {
            // A DWORD of 2 and the string "1" are not taken as a GPO decision, so GACS decides. A
            // DWORD of 0 blocks removal outright and leaves the browser in place.
            using (var ceb = new CebEnvironment())
            {
                ceb.Install(Registry.CurrentUser);
                ceb.SetGacs(GacsRemove);
                ceb.SetGpo(gpoValue, kind);

                ceb.CreateOrchestrator().Run();

                // SingleOrDefault gives null when there is no event, so through the
                // null-conditional the reason is null exactly when nothing was uninstalled.
                Assert.Equal(expectedReason, (string)ceb.Events().SingleOrDefault()?["reason"]);
                Assert.Equal(expectedReason == null, File.Exists(ceb.BrowserExe));
                // Traced: GPO 1 gives reason GPO, the left side is true, so no "reading GACS" line
                // may appear. GPO 0 gives null and the same result. DWORD 2 or the string "1"
                // gives reason GACS, the left side is false, so the log must show GACS was read.
                Assert.Equal(expectedReason != CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_POLICY_GACS, !ceb.Log().Any(line => line.Contains("reading GACS")));
            }
        }

        // The only profile has been idle for 40 days: what GACS does not decide, inactivity does.
        [Theory]
        [InlineData("{\"Browser\":{\"RemoveObrotroEnterpriseBrowser\":false}}", null)]
        [InlineData(null, CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_INACTIVITY)]
        [InlineData("{\"Browser\":{\"RemoveObrotroEnterpriseBrowser\":\"yes\"}}", CtxAnalyticsConst.LABEL_CEB_UNINSTALL_REASON_INACTIVITY)]
        public void GacsDecidesBeforeInactivity(string gacsSettings, string expectedReason)
        {
            // A GACS value of false blocks removal despite 40 idle days. No settings file, or a
            // string "yes" (which the reader gets as a wrong-type error, not as false), leaves the
            // decision to inactivity.
            using (var ceb = new CebEnvironment())
            {
                ceb.Install(Registry.CurrentUser);
                ceb.AddProfile(daysAgo: 40);
                // A null row writes no settings file, so GACS_SETTINGS_FILE stays unset for that
                // case.
                if (gacsSettings != null)
                {
                    ceb.SetGacs(gacsSettings);
                }

                ceb.CreateOrchestrator().Run();

                Assert.Equal(expectedReason, (string)ceb.Events().SingleOrDefault()?["reason"]);
            }
        }

        // The latest activity across profiles counts; with none, the install folder's creation time (now).
        [Theory]
        [InlineData(new double[] { 40 }, true)]
        [InlineData(new double[] { 40, 2 }, false)]
        [InlineData(new double[0], false)]
        public void InactivityOfThirtyDaysUninstalls(double[] profileDaysIdle, bool uninstalled)
        {
            // With {40, 2}, the profile idle for 2 days is the latest activity, so nothing is
            // removed. With no profiles, the install folder was created moments earlier by
            // Install.
            using (var ceb = new CebEnvironment())
            {
                ceb.Install(Registry.CurrentUser);
                foreach (var days in profileDaysIdle)
                {
                    ceb.AddProfile(days);
                }

                ceb.CreateOrchestrator().Run();

                // One event means a removal ran; no event means none was attempted.
                Assert.Equal(uninstalled, ceb.Events().Count == 1);
                Assert.Equal(uninstalled, !File.Exists(ceb.BrowserExe));
            }
        }

        [Fact]
        public void AdminRunUninstallsFromTheMachineHive()
        {
            using (var ceb = new CebEnvironment())
            {
                // The install lives in the machine hive and the run is a system run. The event's
                // scope is admin, the machine-hive install key and markers are used, and with no
                // console session the log notes the missing user token.
                ceb.Install(Registry.LocalMachine);
                ceb.SetGpo(1, RegistryValueKind.DWord);

                ceb.CreateOrchestrator(isSystem: true).Run();

                Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_SCOPE_ADMIN, (string)Assert.Single(ceb.Events())["scope"]);
                Assert.Null(Registry.LocalMachine.OpenSubKey(CebEnvironment.InstallKey));
                using (var markers = Registry.LocalMachine.OpenSubKey(CebEnvironment.MarkerKey))
                {
                    Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_STATUS_SUCCESS, markers.GetValue("LastResult"));
                }
                Assert.Contains(ceb.Log(), line => line.Contains("no interactive user token"));
            }
        }

        [Fact]
        public void MissingSetupExeFailsWithoutRunning()
        {
            using (var ceb = new CebEnvironment())
            {
                // withSetup false writes the browser file and registry keys but no setup.exe. The
                // run fails without starting a process and reports -1 as the exit code.
                ceb.Install(Registry.CurrentUser, withSetup: false);
                ceb.SetGpo(1, RegistryValueKind.DWord);

                ceb.CreateOrchestrator().Run();

                var uninstall = Assert.Single(ceb.Events());
                Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_STATUS_FAILURE, (string)uninstall["status"]);
                Assert.Equal(-1, (int)uninstall["exitCode"]);
                using (var markers = Registry.CurrentUser.OpenSubKey(CebEnvironment.MarkerKey))
                {
                    Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_STATUS_FAILURE, markers.GetValue("LastResult"));
                }
            }
        }

        [Fact]
        public void SetupExeLeavingTheBrowserFailsAndCleansNothing()
        {
            using (var ceb = new CebEnvironment())
            {
                // The script exits 3 and keeps the browser files, so the removal fails and none of
                // the cleanup runs.
                ceb.Install(Registry.CurrentUser, setupExitCode: 3, setupRemovesBrowser: false);
                ceb.SetGpo(1, RegistryValueKind.DWord);

                ceb.CreateOrchestrator().Run();

                var uninstall = Assert.Single(ceb.Events());
                Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_STATUS_FAILURE, (string)uninstall["status"]);
                Assert.Equal(3, (int)uninstall["exitCode"]);
                // The install key, the shortcut and the ADP product line in the products file all
                // remain.
                Assert.NotNull(Registry.CurrentUser.OpenSubKey(CebEnvironment.InstallKey));
                Assert.True(File.Exists(ceb.ShortcutPath));
                Assert.Equal(CebEnvironment.AdpProduct, File.ReadAllText(ceb.ProductsFile).Trim());
            }
        }

        [Fact]
        public void FailedAdpRemovalFailsTheUninstallAndMarksIt()
        {
            using (var ceb = new CebEnvironment())
            {
                ceb.Install(Registry.CurrentUser);
                ceb.SetGpo(1, RegistryValueKind.DWord);
                // The "unreadable" folder under the temp root is never created, so the ADP removal
                // cannot use its products file and fails.
                ceb.SetVariable("MSI_PRODUCTS_FILE", "unreadable/products.txt");

                ceb.CreateOrchestrator().Run();

                // The browser part still succeeds (its install key is gone), yet the status is
                // failure because ADP was not removed.
                Assert.Equal(CtxAnalyticsConst.LABEL_CEB_UNINSTALL_STATUS_FAILURE, (string)Assert.Single(ceb.Events())["status"]);
                Assert.Null(Registry.CurrentUser.OpenSubKey(CebEnvironment.InstallKey));
                Assert.NotNull(Registry.LocalMachine.OpenSubKey(CebEnvironment.AdpInstallKey));
                // AdpUninstallFailed is written under the machine hive even though this run has
                // user scope.
                using (var markers = Registry.LocalMachine.OpenSubKey(CebEnvironment.MarkerKey))
                {
                    Assert.Equal(1, markers.GetValue("AdpUninstallFailed"));
                }
            }
        }
    }
}
