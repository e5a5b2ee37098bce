/*
 * Reads one boolean GACS setting and maps it to a policy decision. True means Remove and false
 * means Keep. An unsuccessful read or any exception means NotSet, so the orchestrator moves on to
 * the inactivity check.
 */
using LibGacsClientService.Net;
using UpdaterServiceUtility;
using CtxGacs.CLI;


namespace TorteZo.CEB
{
    public sealed class GacsPolicyReader : IGacsPolicyReader
    {
        private readonly IGacsClientService _gacs;
        private readonly IUpdaterHelper _log;

        public GacsPolicyReader(IGacsClientService gacs, IUpdaterHelper log)
        {
            // The service is required; the log may be null.
            _gacs = gacs ?? throw new System.ArgumentNullException(nameof(gacs));
            _log = log;
        }

        public PolicyDecision Read()
        {
            // Used only in log messages; the lookup passes the category and the name separately.
            string settingKeyName = "Browser - RemoveObrotroEnterpriseBrowser";

            try
            {
                _log?.WriteUILog($"CEB removal: reading GACS setting '{settingKeyName}'");
                GacsGetSettingResultCLI<bool> result = this._gacs.GetBoolSetting(
                    "Browser",
                    "RemoveObrotroEnterpriseBrowser",
                    null);
                // A successful read is authoritative either way, so false also stops the later
                // layers.
                if (result.IsSuccess)
                {
                    bool value = result.SettingValue.Value;
                    _log?.WriteUILog($"CEB removal: GACS '{settingKeyName}' = {value} ({(value ? "Remove" : "Keep - setting authoritative")})");
                    return value ? PolicyDecision.Remove : PolicyDecision.Keep;
                }

                // An error result and an unset value both return NotSet; only the log text
                // differs.
                if (result.Error != null)
                    _log?.WriteUILog($"CEB removal: GACS GetBoolSetting failed for '{settingKeyName}'. Error Code: {result.Error.Code}, Description: {result.Error.Description}. Treating as NotSet");
                else
                    _log?.WriteUILog($"CEB removal: GACS '{settingKeyName}' not set");
                return PolicyDecision.NotSet;
            }
            catch (System.Exception ex)
            {
                _log?.WriteUILog($"CEB removal: exception reading GACS setting '{settingKeyName}': {ex.Message}. Treating as NotSet");
                return PolicyDecision.NotSet;
            }
        }
    }
}
