/*
 * Reads the UninstallCEB value under the HKLM policy key and turns it into a decision that the
 * orchestrator checks before GACS. Every failure becomes NotSet, including a missing key, a
 * missing value or an exception. Each case is logged together with the view that was read.
 */
using UpdaterServiceUtility;
using Microsoft.Win32;


namespace TorteZo.CEB
{
    // GPO wins over GACS when both are present.
    // Only a true DWORD value of 1/0 counts as a decision; any other shape is treated as
    // "not set" so the orchestrator falls through to GACS and then inactivity.
    //
    // Reads the 64-bit registry view first; the 32-bit view is read only when the
    // 64-bit view yields no decision.
    public sealed class GpoPolicyReader : IGpoPolicyReader
    {
        private readonly IUpdaterHelper _log;

        public GpoPolicyReader(IUpdaterHelper log)
        {
            _log = log;
        }

        public PolicyDecision Read()
        {
            // Only NotSet from the 64-bit view leads to the 32-bit read, so a 0 there wins even if
            // the 32-bit view holds 1.
            var fromRegistry64 = ReadFromView(RegistryView.Registry64);
            if (fromRegistry64 != PolicyDecision.NotSet)
            {
                return fromRegistry64;
            }
            return ReadFromView(RegistryView.Registry32);
        }

        private PolicyDecision ReadFromView(RegistryView view)
        {
            var subkey = @"SOFTWARE\Policies\Obrotro\ObrotroEnterpriseBrowser";
            var name = "UninstallCEB";

            // Log label that names the full path and the view, for example ending in \UninstallCEB
            // (Registry64).
            var settingKeyName = $@"HKLM\{subkey}\{name} ({view})";
            try
            {
                using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (var key = hklm.OpenSubKey(subkey))
                {
                    if (key == null)
                    {
                        _log?.WriteUILog($"CEB removal: GPO '{settingKeyName}' not set (subkey missing)");
                        return PolicyDecision.NotSet;
                    }
                    var raw = key.GetValue(name);
                    if (raw == null)
                    {
                        _log?.WriteUILog($"CEB removal: GPO '{settingKeyName}' not set (value missing)");
                        return PolicyDecision.NotSet;
                    }
                    // GetValue returns REG_DWORD data as int. A string "1" or a QWORD 1 is not an
                    // int and becomes NotSet, and so does a DWORD 2.
                    if (raw is int dword)
                    {
                        if (dword == 1)
                        {
                            _log?.WriteUILog($"CEB removal: GPO '{settingKeyName}' = 1 (Remove)");
                            return PolicyDecision.Remove;
                        }
                        if (dword == 0)
                        {
                            _log?.WriteUILog($"CEB removal: GPO '{settingKeyName}' = 0 (Keep - policy authoritative)");
                            return PolicyDecision.Keep;
                        }
                        _log?.WriteUILog($"CEB removal: GPO '{settingKeyName}' has unexpected DWORD value {dword}; treating as NotSet");
                    }
                    else
                    {
                        _log?.WriteUILog($"CEB removal: GPO '{settingKeyName}' has unexpected type {raw.GetType().Name}; treating as NotSet");
                    }
                    // Reached both for an out-of-range DWORD and for a non-int value.
                    return PolicyDecision.NotSet;
                }
            }
            catch (System.Exception ex)
            {
                // Access and other registry errors are logged and treated the same as an unset
                // value.
                _log?.WriteUILog($"CEB removal: exception reading GPO '{settingKeyName}': {ex.Message}. Treating as NotSet");
                return PolicyDecision.NotSet;
            }
        }
    }
}
