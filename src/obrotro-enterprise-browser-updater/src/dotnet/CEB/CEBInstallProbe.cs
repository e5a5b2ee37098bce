/*
 * Reads the install folder and version from registry values under a caller-chosen hive, and
 * derives an install time from the install folder's creation time. Each registry method opens and
 * disposes its own key through OpenSubKey, so no state is shared and the methods can be called in
 * any order.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace TorteZo.CEB {
        /// <summary>
        /// Probes for CEB install presence and version. The CEB install root and version both live under
        /// HKLM (HKLM\SOFTWARE\Obrotro\Install\ObrotroEnterpriseBrowser -> InstallFolder;
        /// HKLM\SOFTWARE\Obrotro\PluginPackages\XenAppSuite\ObrotroEnterpriseBrowser -> Version).
        /// Registry reads use the 32-bit registry view.
        /// </summary>
    public sealed class CEBInstallProbe : ICEBInstallProbe {
        private const string VersionValue = "Version";

        public bool IsInstalled(RegistryHive hive) {
            using RegistryKey? k = OpenSubKey(hive, @"SOFTWARE\Obrotro\Install\ObrotroEnterpriseBrowser");
            string? folder = k?.GetValue("InstallFolder") as string;
            // A folder value that is only whitespace counts as not installed, even though
            // GetInstallDir would still return it unchanged.
            return !string.IsNullOrWhiteSpace(folder);
        }

        public string GetInstallDir(RegistryHive hive) {
            using RegistryKey? k = OpenSubKey(hive, @"SOFTWARE\Obrotro\Install\ObrotroEnterpriseBrowser");
            // A missing key, a missing value or a non-string value all give an empty string rather
            // than null.
            return k?.GetValue("InstallFolder") as string ?? string.Empty;
        }

        public string GetVersion(RegistryHive hive) {
            using RegistryKey? k = OpenSubKey(hive, @"SOFTWARE\Obrotro\PluginPackages\XenAppSuite\ObrotroEnterpriseBrowser");
            return k?.GetValue(VersionValue) as string ?? string.Empty;
        }

        public DateTime? GetInstallTimeUtc(string installDir) {
            // An empty path returns null before the file system is touched, and any exception from
            // the creation-time lookup also gives null.
            if (string.IsNullOrWhiteSpace(installDir)) return null;
            try {
                return Directory.Exists(installDir)
                    ? Directory.GetCreationTimeUtc(installDir)
                    : null;
            } catch { return null; }
        }

        private static RegistryKey? OpenSubKey(RegistryHive hive, string subkey) {
            using RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry32);
            // Opens read-only and returns null when the subkey is missing; the caller disposes the
            // result.
            return baseKey.OpenSubKey(subkey);
        }
    }
}
