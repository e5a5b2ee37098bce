/*
 * Stops the browser process, runs the versioned setup.exe with uninstall arguments, and judges
 * success by whether the browser executable remains in the install directory. Only once that
 * executable is gone does it clean registry residue for the hive, Start Menu shortcuts, per-user
 * data and the empty install root. The ADP MSI product is removed last. A setup.exe failure, a
 * surviving executable or a failed ADP removal each return false, while the shortcut, profile and
 * folder cleanups only log their errors. For HKLM runs, the per-user cleanup impersonates the
 * logged-on user to find their profile, then reverts and closes the token in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using UpdaterServiceUtility;
using UpdaterServiceUtility.Models;
using UpdaterServiceUtility.ProcessLaunch;
using UtilityDotNet;


namespace TorteZo.CEB
{
    public sealed class CEBUninstaller : ICEBUninstaller
    {
        // Only the browser process itself is stopped before running setup.exe.
        private const string BrowserProcessName = "ObrotroEnterpriseBrowser";
        /// <summary>
        /// Checked after setup.exe exits; its presence in the install directory means the uninstall
        /// failed.
        /// </summary>
        private const string BrowserExeName = "ObrotroEnterpriseBrowser.exe";
        /// <summary>
        /// Appended to installDir\version, so install directory D and version V give
        /// D\V\Installer\setup.exe.
        /// </summary>
        private const string SetupExeRelative = @"Installer\setup.exe";

        /// <summary>
        /// Grace period after asking each browser window to close, before the process is killed.
        /// </summary>
        private const int CleanExitTimeoutMs = 10_000;
        /// <summary>
        /// Used after both a browser kill and a setup.exe kill. A process still alive after 5 s is
        /// not waited on any further.
        /// </summary>
        private const int KillWaitTimeoutMs = 5_000;
        /// <summary>
        /// setup.exe gets five minutes. After that it is killed and the run counts as failed with
        /// exit code -1.
        /// </summary>
        private const int SetupExeTimeoutMs = 300_000;

        // Default install level for MsiConfigureProductEx.
        private const int InstallLevelDefault = 0;
        // INSTALLSTATE_ABSENT.
        private const int InstallStateAbsent = 2;

        // MSI return codes handled by the ADP uninstall branch.
        private const int MsiSuccess = 0;
        /// <summary>
        /// Treated as success for ADP; the REBOOT=ReallySuppress property prevents the reboot
        /// itself.
        /// </summary>
        private const int MsiSuccessRebootRequired = 3010;

        // ERROR_NO_MORE_ITEMS: returned by MsiEnumRelatedProducts when the UpgradeCode is not installed.
        private const int ErrorNoMoreItems = 259;

        // UpgradeCode of the ADP package.
        private const string AdpUpgradeCode = "{28A3F02D-C683-422B-8E37-D66832FF687E}";

        // Property overrides passed to MsiConfigureProductEx for the ADP uninstall.
        private const string AdpUninstallCommandLine = "MSIRESTARTMANAGERCONTROL=0 REBOOTRETURNCODE=YES REBOOT=ReallySuppress";

        // Start Menu shortcut file name.
        private const string CebShortcutFileName = "Obrotro Enterprise Browser.lnk";

        // Per-user Start Menu folder relative to a profile root.
        private const string StartMenuUserRelativePath = @"AppData\Roaming\Microsoft\Windows\Start Menu\Programs";

        // Per-user browser data folder relative to a profile root.
        private const string CebUserDataRelativePath = @"AppData\Local\Obrotro\ObrotroEnterpriseBrowser";

        // ProfileList lookup for resolving a user's profile root.
        private const string ProfileListRegSubkey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList";
        /// <summary>
        /// Value under ProfileList\&lt;SID&gt; that holds the profile root used for per-user
        /// cleanup.
        /// </summary>
        private const string ProfileImagePathValue = "ProfileImagePath";

        private readonly IUpdaterHelper _log;

        public CEBUninstaller(IUpdaterHelper log)
        {
            // Unlike the orchestrator, this class requires a log and calls it without null checks.
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        // Uninstalls CEB via setup.exe, post-verifies binaries gone, deletes Obrotro install-tracker
        // residuals, deletes the per-user shortcut + browser data folder, and uninstalls ADP as
        // the LAST step.
        public (bool Succeeded, int ExitCode) Run(RegistryHive hive, string installDir, string version)
        {
            // Runs first so that no browser process holds the program's files open while setup.exe
            // removes them.
            KillRunningBrowser();

            var setupExe = ResolveSetupExe(installDir, version);
            // Empty means a blank directory or version, or a missing file. The log line recomposes
            // the path to show where setup.exe was expected.
            if (string.IsNullOrEmpty(setupExe))
            {
                _log.WriteUILog("CEB uninstall: setup.exe not found at " + ComposeSetupPath(installDir, version));
                // Nothing beyond stopping the browser has changed yet.
                return (false, -1);
            }

            int exitCode;
            try
            {
                // UseShellExecute must be false for CreateNoWindow to take effect; it also starts
                // the executable path directly.
                var psi = new ProcessStartInfo
                {
                    FileName = setupExe,
                    Arguments = BuildUninstallArguments(),
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };
                using (var process = Process.Start(psi))
                {
                    if (process == null)
                    {
                        _log.WriteUILog("CEB uninstall: Process.Start returned null");
                        return (false, -1);
                    }
                    // WaitForExit returns false while setup.exe is still running. In that case the
                    // process is killed and briefly awaited, and any error from the kill is
                    // ignored.
                    if (!process.WaitForExit(SetupExeTimeoutMs))
                    {
                        _log.WriteUILog($"CEB uninstall: setup.exe did not exit within {SetupExeTimeoutMs / 1000}s; killing");
                        try { process.Kill(); process.WaitForExit(KillWaitTimeoutMs); } catch { }
                        return (false, -1);
                    }
                    // Read inside the using block, before the process object is disposed.
                    exitCode = process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                _log.WriteUILog("CEB uninstall: failed to run setup.exe: " + ex.Message);
                return (false, -1);
            }

            _log.WriteUILog($"CEB uninstall: setup.exe exited with {exitCode}");

            // Post-verify binaries are gone.
            var browserExePath = Path.Combine(installDir, BrowserExeName);
            // The exit code does not decide success. A nonzero code with the executable gone
            // succeeds, and a zero code with it still present fails.
            bool succeeded = !File.Exists(browserExePath);
            _log.WriteUILog($"CEB uninstall: post-condition success={succeeded}");

            if (!succeeded)
            {
                // Keep ADP installed; the next run retries.
                _log.WriteUILog("CEB uninstall: skipping residual + ADP cleanup; setup.exe left binaries so next run will retry");
                // Returning here leaves registry residue, shortcuts, the install root and ADP
                // untouched.
                return (false, exitCode);
            }

            // Browser is gone; split system vs user cleanup.
            DeleteResidualKeys(hive);
            // Per-user residuals are removed for both hives; for HKLM this goes through
            // impersonation.
            DeleteCurrentUserResiduals(hive);

            // Remove the install root if setup.exe left it empty.
            TryDeleteEmptyCebRoot(installDir);

            // ADP is uninstalled last, after the rest of the teardown has completed.
            if (!UninstallAppDataProtection())
            {
                // The browser is gone but ADP remains, so the overall result is failure and a
                // machine-wide marker records the ADP state.
                _log.WriteUILog("CEB uninstall: ADP uninstall did not complete cleanly; overall status = failure");
                WriteAdpOrphanedMarker();
                return (false, exitCode);
            }

            // The returned ExitCode is always setup.exe's code. MSI codes from the ADP step are
            // only logged.
            return (true, exitCode);
        }

        // Explicit ADP uninstall.
        //   - MsiEnumRelatedProducts resolves the ProductCode from the ADP UpgradeCode.
        //   - MsiConfigureProductEx(action=ABSENT) removes the product.
        //   - Tracker cleanup gates registry deletion on confirmed-success (0 or 3010) so the next run retries on failure.
        private bool UninstallAppDataProtection()
        {
            // Every failure path returns false, exceptions included. Only an absent product or an
            // accepted MSI code returns true.
            try
            {
                // A braced GUID is 38 characters, plus one for the terminator.
                var productCodeBuffer = new System.Text.StringBuilder(39); // GUID string + null terminator
                // Reserved 0 and index 0 ask for the first product registered under the
                // UpgradeCode; only that one product is handled.
                int rc = WinApi.MsiEnumRelatedProducts(
                    AdpUpgradeCode,
                    0,
                    0,
                    productCodeBuffer);

                if (rc == ErrorNoMoreItems)
                {
                    _log.WriteUILog("CEB uninstall: ADP not installed (MsiEnumRelatedProducts returned ERROR_NO_MORE_ITEMS); nothing to do");
                    // Having nothing to remove counts as success, so Run can still report overall
                    // success.
                    return true;
                }
                if (rc != MsiSuccess)
                {
                    _log.WriteUILog($"CEB uninstall: MsiEnumRelatedProducts failed for ADP (rc={rc}); cannot determine install state, treating as failure");
                    // Any other error leaves the install state unknown; the tracker keys stay in
                    // place.
                    return false;
                }

                string productCode = productCodeBuffer.ToString();
                if (string.IsNullOrEmpty(productCode))
                {
                    _log.WriteUILog("CEB uninstall: ADP UpgradeCode resolved to empty ProductCode; skipping");
                    return false;
                }

                // INSTALLSTATE_ABSENT at the default install level removes the whole product, with
                // the property overrides applied to this call only.
                int uninstallRc = WinApi.MsiConfigureProductEx(
                    productCode,
                    InstallLevelDefault,
                    InstallStateAbsent,
                    AdpUninstallCommandLine);

                // 0 = success, 3010 = success but reboot required (suppressed by REBOOT=ReallySuppress).
                // Any other code leaves the Obrotro tracker keys in place so the next run retries.
                if (uninstallRc == MsiSuccess || uninstallRc == MsiSuccessRebootRequired)
                {
                    _log.WriteUILog($"CEB uninstall: ADP uninstalled (ProductCode {productCode}, rc {uninstallRc})");
                    // Tracker keys are cleared only after MSI confirms removal, so a failed
                    // removal keeps them.
                    DeleteAdpTrackerKeys();
                    return true;
                }

                _log.WriteUILog($"CEB uninstall: ADP MsiConfigureProductEx returned non-success code {uninstallRc}; leaving tracker keys intact for retry");
                return false;
            }
            catch (Exception ex)
            {
                _log.WriteUILog("CEB uninstall: exception during ADP uninstall: " + ex.Message);
                return false;
            }
        }

        // Records that ADP could not be uninstalled.
        private void WriteAdpOrphanedMarker()
        {
            try
            {
                // Same marker subkey and 32-bit view as the orchestrator's markers.
                const string markerSubkey = @"SOFTWARE\Obrotro\Updater\CEBRemoval";
                // Always HKLM, whichever hive is being cleaned. CreateSubKey creates the subkey if
                // needed, and key? covers a null return.
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (var key = baseKey.CreateSubKey(markerSubkey))
                {
                    // Stored as DWORD 1; this class only ever sets it.
                    key?.SetValue("AdpUninstallFailed", 1, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                _log.WriteUILog("CEB uninstall: failed to write ADP-orphaned marker: " + ex.Message);
            }
        }

        // Deletes HKLM subkeys Obrotro set during ADP install; called AFTER MsiConfigureProductEx
        // confirms success so the tracker is only cleared once native state is gone.
        private void DeleteAdpTrackerKeys()
        {
            var keys = new[]
            {
                @"SOFTWARE\Obrotro\Install\AppDataProtection",
                @"SOFTWARE\Obrotro\PluginPackages\XenAppSuite\AppDataProtection",
            };

            // Uses the same 32-bit view as the residual and marker keys.
            using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                foreach (var subkeyPath in keys)
                {
                    try
                    {
                        // A missing key does not throw, so the "deleted" log line is also written
                        // when the key was already absent.
                        hklm.DeleteSubKeyTree(subkeyPath, throwOnMissingSubKey: false);
                        _log.WriteUILog("CEB uninstall: deleted ADP tracker key " + subkeyPath);
                    }
                    catch (Exception ex)
                    {
                        _log.WriteUILog("CEB uninstall: failed to delete ADP tracker key " + subkeyPath + ": " + ex.Message);
                    }
                }
            }
        }

        // Per-user residuals. For an HKLM (admin) invocation we impersonate the interactive user so
        // <loggedInUser>\AppData\...Start Menu\Programs\Obrotro Enterprise Browser.lnk and
        // <loggedInUser>\AppData\Local\Obrotro\ObrotroEnterpriseBrowser get cleaned too.
        // Best-effort: failure is logged but does not change the uninstall result.
        private void DeleteCurrentUserResiduals(RegistryHive hive)
        {
            // The machine-wide shortcut is removed for both hives, before the hive-specific
            // branch.
            TryDeleteCommonStartMenuShortcut();

            if (hive == RegistryHive.CurrentUser)
            {
                // In an HKCU run the process already is the user, so USERPROFILE names their
                // profile. A null value is handled by the callee.
                var profilePath = Environment.GetEnvironmentVariable("USERPROFILE");
                DeleteUserProfileResiduals(profilePath);
                return;
            }

            // Both variables record what was acquired, so the finally block undoes only that.
            IntPtr token = IntPtr.Zero;
            bool impersonated = false;
            try
            {
                // A zero handle means no logged-on user token was obtained, and the cleanup is
                // skipped.
                token = new CWAHelper().GetTokenOfLoggedOnUserUtil();
                if (token == IntPtr.Zero)
                {
                    _log.WriteUILog("CEB uninstall: no interactive user token available; skipping per-user residual cleanup");
                    return;
                }

                // From here until RevertToSelf, file and registry access use the logged-on user's
                // token.
                impersonated = AppLaunchApis.ImpersonateLoggedOnUser(token);
                if (!impersonated)
                {
                    _log.WriteUILog("CEB uninstall: ImpersonateLoggedOnUser failed; skipping per-user residual cleanup");
                    return;
                }

                // Resolve the profile root from the registry so the impersonated user's profile is used.
                var profilePath = ResolveImpersonatedUserProfilePath();
                DeleteUserProfileResiduals(profilePath);
            }
            catch (Exception ex)
            {
                _log.WriteUILog("CEB uninstall: exception during per-user residual cleanup: " + ex.Message);
            }
            finally
            {
                // Reverts first so the thread returns to its own identity, then closes the token
                // handle. Each step runs only if its resource was acquired.
                if (impersonated)
                {
                    AppLaunchApis.RevertToSelf();
                }
                if (token != IntPtr.Zero)
                {
                    AppLaunchApis.CloseHandle(token);
                }
            }
        }

        // Must be called while impersonating: WindowsIdentity.GetCurrent inside the lookup picks up the logged-on user's SID.
        private string ResolveImpersonatedUserProfilePath()
        {
            try
            {
                using (var identity = System.Security.Principal.WindowsIdentity.GetCurrent())
                {
                    // Under impersonation, GetCurrent returns the thread's impersonated identity,
                    // so this is the logged-on user's SID string.
                    var sid = identity?.User?.Value;
                    if (string.IsNullOrEmpty(sid))
                        return null;

                    // Reads ProfileList\<SID>\ProfileImagePath; a missing key or value yields
                    // null.
                    using (var profileList = Registry.LocalMachine.OpenSubKey(ProfileListRegSubkey))
                    using (var subkey = profileList?.OpenSubKey(sid))
                    {
                        return subkey?.GetValue(ProfileImagePathValue) as string;
                    }
                }
            }
            catch
            {
                // Any error returns null, which DeleteUserProfileResiduals logs and then skips.
                return null;
            }
        }

        /// <summary>
        /// Deletes the roaming Start Menu shortcut and the local browser data folder under the
        /// given profile root.
        /// </summary>
        private void DeleteUserProfileResiduals(string profilePath)
        {
            if (string.IsNullOrEmpty(profilePath))
            {
                _log.WriteUILog("CEB uninstall: could not resolve target profile path; skipping per-user residuals");
                return;
            }

            try
            {
                // For example, profile root P gives P\AppData\Roaming\Microsoft\Windows\Start
                // Menu\Programs\ followed by the shortcut file name.
                var roaming = Path.Combine(profilePath, StartMenuUserRelativePath, CebShortcutFileName);
                if (File.Exists(roaming))
                {
                    File.Delete(roaming);
                    _log.WriteUILog("CEB uninstall: deleted per-user shortcut " + roaming);
                }
            }
            catch (Exception ex)
            {
                _log.WriteUILog("CEB uninstall: failed to delete per-user shortcut: " + ex.Message);
            }

            // A separate try block, so a failed shortcut delete does not stop the data folder
            // delete.
            try
            {
                var folder = Path.Combine(profilePath, CebUserDataRelativePath);
                if (Directory.Exists(folder))
                {
                    // A recursive delete removes the whole tree. A locked file makes it throw, and
                    // part of the tree may remain.
                    Directory.Delete(folder, recursive: true);
                    _log.WriteUILog("CEB uninstall: deleted per-user browser data " + folder);
                }
            }
            catch (Exception ex)
            {
                _log.WriteUILog("CEB uninstall: failed to delete per-user browser data: " + ex.Message);
            }
        }

        // Common Start Menu is per-machine, not per-user; deletion does not depend on impersonation.
        private void TryDeleteCommonStartMenuShortcut()
        {
            try
            {
                // Returns an empty string when the folder cannot be resolved, which ends the
                // method quietly.
                var commonStartMenu = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
                if (string.IsNullOrEmpty(commonStartMenu))
                {
                    return;
                }
                // CommonStartMenu IS the root; the machine-wide shortcut lives one level down at .\Programs.
                var shortcut = Path.Combine(commonStartMenu, "Programs", CebShortcutFileName);
                if (File.Exists(shortcut))
                {
                    File.Delete(shortcut);
                    _log.WriteUILog("CEB uninstall: deleted common shortcut " + shortcut);
                }
            }
            catch (Exception ex)
            {
                _log.WriteUILog("CEB uninstall: failed to delete common shortcut: " + ex.Message);
            }
        }

        // Best-effort removal of the install root once setup.exe has emptied it.
        // Non-empty folders are left alone.
        private void TryDeleteEmptyCebRoot(string installDir)
        {
            if (string.IsNullOrWhiteSpace(installDir))
            {
                return;
            }
            try
            {
                if (!Directory.Exists(installDir))
                {
                    return;
                }
                // Any remaining file or subfolder leaves the root in place.
                if (Directory.GetFileSystemEntries(installDir).Length != 0)
                {
                    _log.WriteUILog("CEB uninstall: install root " + installDir + " not empty; leaving for reboot cleanup");
                    return;
                }
                // A non-recursive delete. If an entry appears after the emptiness check, it throws
                // and the error is logged.
                Directory.Delete(installDir);
                _log.WriteUILog("CEB uninstall: deleted empty install root " + installDir);
            }
            catch (Exception ex)
            {
                _log.WriteUILog("CEB uninstall: failed to delete empty install root " + installDir + ": " + ex.Message);
            }
        }

        private void KillRunningBrowser()
        {
            // Dispose every process handle returned by GetProcessesByName.
            try
            {
                // The name is given without the .exe extension, as GetProcessesByName expects.
                foreach (var proc in Process.GetProcessesByName(BrowserProcessName))
                {
                    try
                    {
                        // Processes that have already exited are skipped, but the finally block
                        // still disposes them.
                        if (proc.HasExited)
                        {
                            continue;
                        }

                        // Asks for a normal window close first. Errors here are ignored so that
                        // the kill path still runs.
                        try { proc.CloseMainWindow(); } catch { }
                        if (!proc.WaitForExit(CleanExitTimeoutMs))
                        {
                            // A process still running after 10 s is killed and given up to 5 s
                            // more to exit.
                            proc.Kill();
                            proc.WaitForExit(KillWaitTimeoutMs);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.WriteUILog("CEB uninstall: failed to stop ObrotroEnterpriseBrowser: " + ex.Message);
                    }
                    finally
                    {
                        proc.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches errors from the enumeration itself; per-process errors are handled
                // inside the loop.
                _log.WriteUILog("CEB uninstall: enumerating processes failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the full setup.exe path only when the file exists, otherwise an empty string.
        /// </summary>
        internal static string ResolveSetupExe(string installDir, string version)
        {
            var path = ComposeSetupPath(installDir, version);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return string.Empty;
            }
            return path;
        }

        private static string ComposeSetupPath(string installDir, string version)
        {
            // Either blank input gives an empty path, which ResolveSetupExe turns into a not-found
            // result.
            if (string.IsNullOrWhiteSpace(installDir) || string.IsNullOrWhiteSpace(version))
            {
                return string.Empty;
            }
            return Path.Combine(installDir, version, SetupExeRelative);
        }

        private static string BuildUninstallArguments()
        {
            // Logs go in a Logs folder under the returned install location, or in the temp folder
            // when that location is empty.
            var programFilesObrotro = new CWAUtility().GetProgramFilesObrotroLocation();
            var logDir = string.IsNullOrEmpty(programFilesObrotro)
                ? Path.GetTempPath()
                : Path.Combine(programFilesObrotro, @"Logs");
            // A failure to create the folder is ignored; setup.exe receives the log path either
            // way.
            try { Directory.CreateDirectory(logDir); } catch { }
            var logPath = Path.Combine(logDir, @"Uninstall-CEB.log");

            // --verbose-logging + --log-file=<path> leave a diagnostic trail of the setup.exe run.
            return "--uninstall --delete-profile --verbose-logging --log-file=\"" + logPath + "\"";
        }

        // Deleted under the 32-bit registry view.
        private static readonly string[] ResidualSubkeys = new string[]
        {
            @"SOFTWARE\Obrotro\Install\ObrotroEnterpriseBrowser",
            @"SOFTWARE\Obrotro\ObrotroEnterpriseBrowser",
            @"SOFTWARE\Obrotro\PluginPackages\XenAppSuite\ObrotroEnterpriseBrowser",
        };

        /// <summary>
        /// Each subkey is deleted on its own in the 32-bit view of the given hive. One failure does
        /// not stop the others, and missing keys are ignored.
        /// </summary>
        private void DeleteResidualKeys(RegistryHive hive)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry32))
            {
                foreach (var subkeyPath in ResidualSubkeys)
                {
                    try
                    {
                        baseKey.DeleteSubKeyTree(subkeyPath, throwOnMissingSubKey: false);
                    }
                    catch (Exception ex)
                    {
                        _log.WriteUILog("CEB uninstall: failed to delete residual keys under " + subkeyPath + ": " + ex.Message);
                    }
                }
            }
        }
    }
}
