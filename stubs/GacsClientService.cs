// Stand-in for the GACS client library (LibGacsClientService.Net, CtxGacs.CLI): instead of asking the GACS
// service, it reads the admin's settings from the JSON file that GACS_SETTINGS_FILE names, for example
// {"Browser":{"RemoveObrotroEnterpriseBrowser":true}}.
using System;
using System.IO;
using CtxGacs.CLI;
using Newtonsoft.Json.Linq;

namespace LibGacsClientService.Net
{
    public interface IGacsClientService
    {
        GacsGetSettingResultCLI<bool> GetBoolSetting(string category, string name, string storeUrl);
    }

    public sealed class GacsClientService : IGacsClientService
    {
        public const string SettingsFileVariable = "GACS_SETTINGS_FILE";
        public const int ErrorSettingsUnreadable = 1;
        public const int ErrorWrongType = 2;

        private static readonly GacsClientService _sharedService = new GacsClientService();

        public static IGacsClientService SharedService()
        {
            return _sharedService;
        }

        // A present bool: success with its value. Absent: not success, no error. Unreadable or another type: an error.
        public GacsGetSettingResultCLI<bool> GetBoolSetting(string category, string name, string storeUrl)
        {
            var path = Environment.GetEnvironmentVariable(SettingsFileVariable);
            if (string.IsNullOrEmpty(path))
            {
                return new GacsGetSettingResultCLI<bool>(null, null);
            }

            JToken value;
            try
            {
                value = (JObject.Parse(File.ReadAllText(path))[category] as JObject)?[name];
            }
            catch (Exception ex)
            {
                return new GacsGetSettingResultCLI<bool>(null, new GacsErrorCLI(ErrorSettingsUnreadable, ex.Message));
            }

            if (value == null)
            {
                return new GacsGetSettingResultCLI<bool>(null, null);
            }
            if (value.Type != JTokenType.Boolean)
            {
                return new GacsGetSettingResultCLI<bool>(null, new GacsErrorCLI(ErrorWrongType, $"'{category}/{name}' is {value.Type}, not Boolean"));
            }
            return new GacsGetSettingResultCLI<bool>(value.Value<bool>(), null);
        }
    }
}

namespace CtxGacs.CLI
{
    public sealed class GacsGetSettingResultCLI<T> where T : struct
    {
        public GacsGetSettingResultCLI(T? settingValue, GacsErrorCLI error)
        {
            SettingValue = settingValue;
            Error = error;
        }

        public bool IsSuccess => SettingValue.HasValue;
        public T? SettingValue { get; }
        public GacsErrorCLI Error { get; }
    }

    public sealed class GacsErrorCLI
    {
        public GacsErrorCLI(int code, string description)
        {
            Code = code;
            Description = description;
        }

        public int Code { get; }
        public string Description { get; }
    }
}
