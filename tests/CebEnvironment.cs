/*
 * Sets up and tears down each test's fake machine. The constructor points the helper log,
 * analytics events, MSI products file and USERPROFILE variables into a fresh temp folder, and
 * seeds an ADP install, the user's data folder and a shortcut. The public helpers add the CEB
 * install, GACS file, GPO value and profiles that a test needs. CreateOrchestrator wires the
 * readers, uninstaller and analytics together with one UpdaterHelper, and Events and Log read back
 * what the run wrote. Dispose must come last: it clears the listed variables, disposes the
 * registry sandbox and deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Analytics;
using CtxAnalyticsClient;
using LibGacsClientService.Net;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using TorteZo.CEB;
using TorteZo_UI.CtxAnalytics;
using UtilityDotNet;

namespace TorteZo.Tests
{
    // A machine for the CEB removal: an empty registry under the keys it uses, a temp folder for the
    // install, the user profile and the stand-ins' files, and the orchestrator that CEBRemoval.Run builds.
    internal sealed class CebEnvironment : IDisposable
    {
        public const string Version = "1.2.3";
        public const string InstallKey = @"SOFTWARE\Obrotro\Install\ObrotroEnterpriseBrowser";
        public const string VersionKey = @"SOFTWARE\Obrotro\PluginPackages\XenAppSuite\ObrotroEnterpriseBrowser";
        public const string BrowserKey = @"SOFTWARE\Obrotro\ObrotroEnterpriseBrowser";
        public const string MarkerKey = @"SOFTWARE\Obrotro\Updater\CEBRemoval";
        public const string AdpInstallKey = @"SOFTWARE\Obrotro\Install\AppDataProtection";
        /// <summary>
        /// Written as the only line of the products file; tests check that it is gone after success
        /// and kept when setup fails.
        /// </summary>
        public const string AdpProduct = "{28A3F02D-C683-422B-8E37-D66832FF687E} {0D3F2B19-5C6E-4A8B-9E21-7F4C3A2D1B60}";
        private const string ProfileListKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList";
        private const string UserDataRelative = "AppData/Local/Obrotro/ObrotroEnterpriseBrowser";
        /// <summary>
        /// Dispose clears each of these, so any variable set through SetVariable must appear here
        /// or it leaks into the next test.
        /// </summary>
        private static readonly string[] Variables =
        {
            "TORTEZO_HELPER_LOG", AnalyticsClient.EventsFileVariable, GacsClientService.SettingsFileVariable, "MSI_PRODUCTS_FILE", "USERPROFILE",
        };

        /// <summary>
        /// Every key that a helper below writes under. A write outside these four would not be
        /// covered by the sandbox's disposal.
        /// </summary>
        private readonly RegistrySandbox _registry = new RegistrySandbox(
            (Registry.LocalMachine, @"SOFTWARE\Obrotro"),
            (Registry.LocalMachine, @"SOFTWARE\Policies\Obrotro"),
            (Registry.LocalMachine, ProfileListKey),
            (Registry.CurrentUser, @"SOFTWARE\Obrotro"));
        /// <summary>
        /// Unique for each instance, so tests never share files.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "ceb-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Counts AddProfile calls and gives each profile its folder number and subkey suffix,
        /// starting at 1.
        /// </summary>
        private int _profiles;

        public CebEnvironment()
        {
            Directory.CreateDirectory(_root);
            SetVariable("TORTEZO_HELPER_LOG", "helper.log");
            SetVariable(AnalyticsClient.EventsFileVariable, "events.jsonl");
            SetVariable("MSI_PRODUCTS_FILE", "products.txt");
            SetVariable("USERPROFILE", "profile");
            // The variable was just set to an absolute path under _root, so the products file
            // starts out holding the ADP product line.
            File.WriteAllText(Environment.GetEnvironmentVariable("MSI_PRODUCTS_FILE"), AdpProduct + "\n");
            using (var adp = Registry.LocalMachine.CreateSubKey(AdpInstallKey))
            {
                // ADP's InstallFolder is the relative name "ADP"; the tests only check whether the
                // key survives.
                adp.SetValue("InstallFolder", "ADP");
            }
            // ProfileDir is the folder USERPROFILE names, so the user data folder and the shortcut
            // sit where a removal for the current user looks for them.
            Directory.CreateDirectory(Path.Combine(ProfileDir, UserDataRelative));
            Directory.CreateDirectory(Path.GetDirectoryName(ShortcutPath));
            File.WriteAllText(ShortcutPath, "shortcut");
        }

        public string InstallDir => Path.Combine(_root, "Obrotro Enterprise Browser");
        public string BrowserExe => Path.Combine(InstallDir, "ObrotroEnterpriseBrowser.exe");
        public string ProfileDir => Path.Combine(_root, "profile");
        public string UserDataDir => Path.Combine(ProfileDir, UserDataRelative);
        public string ShortcutPath => Path.Combine(ProfileDir, "AppData/Roaming/Microsoft/Windows/Start Menu/Programs/Obrotro Enterprise Browser.lnk");
        public string ProductsFile => Environment.GetEnvironmentVariable("MSI_PRODUCTS_FILE");

        // A fake CEB install whose setup.exe, when there is one, exits with the given code and
        // removes the browser's files unless told to leave them.
        public void Install(RegistryKey hive, int setupExitCode = 0, bool withSetup = true, bool setupRemovesBrowser = true)
        {
            // setup.exe lives under InstallDir, in the version folder's Installer subfolder, e.g.
            // .../1.2.3/Installer/setup.exe.
            var setupExe = Path.Combine(InstallDir, Version, "Installer", "setup.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(setupExe));
            File.WriteAllText(BrowserExe, "browser");
            if (withSetup)
            {
                // The removal step deletes the browser exe and the version folder, which includes
                // the script itself. When setupRemovesBrowser is false, the script only exits with
                // the code.
                var removal = setupRemovesBrowser ? $"rm -rf '{BrowserExe}' '{Path.Combine(InstallDir, Version)}'\n" : string.Empty;
                File.WriteAllText(setupExe, $"#!/bin/sh\n{removal}exit {setupExitCode}\n");
                // Waits for chmod so the script is executable before Install returns.
                Process.Start("chmod", $"+x '{setupExe}'").WaitForExit();
            }
            // These three keys are the ones the success test expects to be deleted; BrowserKey is
            // created empty.
            using (var key = hive.CreateSubKey(InstallKey))
            {
                key.SetValue("InstallFolder", InstallDir);
            }
            using (var key = hive.CreateSubKey(VersionKey))
            {
                key.SetValue("Version", Version);
            }
            hive.CreateSubKey(BrowserKey).Dispose();
        }

        public void SetGacs(string json)
        {
            // Always gacs.json under _root, so a second call overwrites the first file.
            SetVariable(GacsClientService.SettingsFileVariable, "gacs.json");
            File.WriteAllText(Environment.GetEnvironmentVariable(GacsClientService.SettingsFileVariable), json);
        }

        public void SetGpo(object value, RegistryValueKind kind)
        {
            // The GPO value always goes under the machine policies key, whichever hive the install
            // used. The kind is explicit so that a test can store the string "1".
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Policies\Obrotro\ObrotroEnterpriseBrowser"))
            {
                key.SetValue("UninstallCEB", value, kind);
            }
        }

        // A user profile whose CEB Local State last saw the browser live the given number of days ago.
        public void AddProfile(double daysAgo)
        {
            // Each profile gets its own folder, for example profiles/1, outside ProfileDir.
            var profile = Path.Combine(_root, "profiles", (++_profiles).ToString());
            var localState = Path.Combine(profile, UserDataRelative, "User Data", "Local State");
            Directory.CreateDirectory(Path.GetDirectoryName(localState));
            // Unix seconds are shifted to the epoch the Local State timestamp counts from, then
            // scaled to microseconds. For daysAgo 40, the Unix time is now minus 3,456,000
            // seconds, shifted by 11,644,473,600 and multiplied by 1,000,000.
            var chromeMicros = (DateTimeOffset.UtcNow.AddDays(-daysAgo).ToUnixTimeSeconds() + 11_644_473_600L) * 1_000_000L;
            File.WriteAllText(localState, "{\"user_experience_metrics\":{\"stability\":{\"browser_last_live_timestamp\":\"" + chromeMicros + "\"}}}");
            // Each profile gets a ProfileList subkey, e.g. S-1-5-21-1000-1, whose ProfileImagePath
            // points at its folder; the inactivity check finds profiles there.
            using (var key = Registry.LocalMachine.CreateSubKey(ProfileListKey + @"\S-1-5-21-1000-" + _profiles))
            {
                key.SetValue("ProfileImagePath", profile);
            }
        }

        public CEBRemovalOrchestrator CreateOrchestrator(bool isSystem = false)
        {
            // One UpdaterHelper serves as the log for every part and supplies the admin flag to
            // the analytics. Its log lines go to the file that TORTEZO_HELPER_LOG names.
            var log = new UpdaterHelper();
            return new CEBRemovalOrchestrator(
                isSystem: isSystem,
                probe: new CEBInstallProbe(),
                lastActive: new CEBLastActiveReader(),
                gacsPolicy: new GacsPolicyReader(GacsClientService.SharedService(), log),
                gpo: new GpoPolicyReader(log),
                uninstaller: new CEBUninstaller(log),
                clock: new SystemClock(),
                analytics: new AutoUpdateAnalytics(log.IsUserAdmin(), CtxAnalytics.GetAnalytics(), new RegistryServices()),
                log: log);
        }

        public List<JObject> Events()
        {
            var path = Environment.GetEnvironmentVariable(AnalyticsClient.EventsFileVariable);
            // Each line of the events file is parsed as one JSON object; a missing file means no
            // event was sent.
            return File.Exists(path) ? File.ReadAllLines(path).Select(JObject.Parse).ToList() : new List<JObject>();
        }

        public string[] Log()
        {
            var path = Environment.GetEnvironmentVariable("TORTEZO_HELPER_LOG");
            // A missing log file gives an empty array, so Contains-style asserts fail rather than
            // throw.
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        public void SetVariable(string name, string fileName)
        {
            // Names a file under _root without creating it.
            Environment.SetEnvironmentVariable(name, Path.Combine(_root, fileName));
        }

        public void Dispose()
        {
            // Variables are cleared before the folder is deleted; Directory.Delete throws if a
            // file in the folder is still in use.
            foreach (var name in Variables)
            {
                Environment.SetEnvironmentVariable(name, null);
            }
            _registry.Dispose();
            Directory.Delete(_root, recursive: true);
        }
    }
}
