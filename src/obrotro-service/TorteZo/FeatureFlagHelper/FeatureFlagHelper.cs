/*
 * Loads a native helper DLL on first use and exposes its exported feature-flag queries as static
 * C# methods. The static constructor runs Init. Init tries the executable's folder and then a full
 * path stored in the registry under a value named for the process architecture. It then looks up
 * one export per member of FeatureFlagHelperMethods by that member's name and caches the addresses
 * in _functions. Each query checks _isInitialized, fetches its cached address, wraps it in a
 * matching unmanaged delegate and calls it. Any failure on that path is traced and replaced by a
 * per-method default, so a missing library or export looks to callers like the default answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Text;
using System.Diagnostics;

namespace Obrotro.FeatureFlagsWrapper
{

    /// <summary>
    /// All state lives in static fields set during static initialization, and only the static
    /// constructor calls Init here, so a failed load stays failed for the life of the process.
    /// </summary>
    internal static class FeatureFlagHelper
    {

        public const string CWARegistryLocation = @"Software\Obrotro\Install\ICA Client";

        public const string CWALaunchLocation = @"InstallFolder";

        public const string Receiver = @"Receiver";

        /// <summary>
        /// File name joined to a directory in the first two load attempts; the registry attempt
        /// instead uses a full path exactly as stored.
        /// </summary>
        public const string FeatureFlagHelperDLL = @"FeatureFlagHelper.dll";

        /// <summary>
        /// Subkey read by GetModulePath, first under HKEY_LOCAL_MACHINE and then under
        /// HKEY_CURRENT_USER. Its values are named X64, ARM64 or X86, as produced by
        /// GetModulePathName. Each value's text goes to LoadLibrary unchanged, so it must be a full
        /// DLL path.
        /// </summary>
        public const string FeatureFlagHelperPath = @"Software\Obrotro\Receiver\Modules\FeatureFlagHelper.dll";

        /// <summary>
        /// The path is marshaled as an ANSI string, converted to the system code page before the
        /// call. A zero return means the load failed, which Init treats as a cue to try the next
        /// location. DefaultDllImportSearchPaths limits where kernel32 itself is looked up.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpFileName);

        /// <summary>
        /// Resolves an export by its exact name and returns zero when the module has no such
        /// export. ExactSpelling stops the runtime from trying A or W suffixed variants of
        /// GetProcAddress itself.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        /// <summary>
        /// Handle of the loaded helper DLL. Zero means no load attempt has succeeded yet, and each
        /// later step of Init runs only while it is still Zero. The addresses in _functions point
        /// into this module, so it has to stay loaded as long as they are used.
        /// </summary>
        private static IntPtr _moduleHandle;
        /// <summary>
        /// Becomes true only at the end of a successful Init; while it is false every query returns
        /// its default. It also lets a repeated Init call return at once.
        /// </summary>
        private static bool _isInitialized;

        /// <summary>
        /// Export addresses keyed by enum member, filled once in Init. A member is absent when its
        /// export was not found; the queries detect that with TryGetValue and answer with their
        /// default.
        /// </summary>
        private static readonly Dictionary<FeatureFlagHelperMethods, IntPtr> _functions = new Dictionary<FeatureFlagHelperMethods, IntPtr>();

        /// <summary>
        /// Runs once, before the first use of any member of this class, so the library load happens
        /// on the first query. The empty path makes Init skip the explicit-directory step and start
        /// with the executable folder. Init catches its own exceptions, so a failed load leaves the
        /// class usable, with every query returning defaults instead of throwing a
        /// TypeInitializationException.
        /// </summary>
        static FeatureFlagHelper()
        {
            // Static IntPtr fields already start as Zero; the explicit reset just precedes Init
            // reading the handle.
            _moduleHandle = IntPtr.Zero;

            Init("");
        }

        /// <summary>
        /// Reads one string value from the FeatureFlagHelperPath subkey and returns it, or an empty
        /// string on any failure. The parameter is the name of the registry value, not a path. Init
        /// passes the architecture name, so an x64 process reads the value X64.
        /// </summary>
        private static string GetModulePath(string modulePath)
        {
            // Empty default, used both as the GetValue fallback and as the result on error.
            string path = string.Empty;
            string modulePathVal = string.Empty;
            RegistryKey? key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(FeatureFlagHelperPath);
                // HKEY_CURRENT_USER is read only when the subkey is absent under
                // HKEY_LOCAL_MACHINE. If the machine key exists but lacks the value, the user key
                // is not consulted.
                if (key == null)
                    key = Registry.CurrentUser.OpenSubKey(FeatureFlagHelperPath);
                // Three cases collapse to an empty string: no subkey in either hive (key is null),
                // no such value (GetValue returns the empty default), or a value that is not a
                // string, such as a DWORD, which the as cast turns into null.
                modulePathVal = key?.GetValue(modulePath, path) as string ?? path;

                // Only logs; the empty result is what makes Init skip the registry load.
                if (string.IsNullOrEmpty(modulePathVal))
                    Trace.WriteLine("ERROR: Couldn't read FeatureFlagHelper dll registry path");
            }
            catch
            {
                // Errors such as denied access to the key yield the empty path instead of
                // propagating into Init.
                modulePathVal = path;
                Trace.WriteLine("ERROR: Couldn't read FeatureFlagHelper dll registry path due to exception");
            }
            finally
            {
                // Closes whichever key was opened, on both the success and exception paths; key is
                // still null when neither hive had the subkey.
                key?.Close();
            }

            return modulePathVal;
        }

        /// <summary>
        /// Maps the running process's architecture, not the operating system's, to the registry
        /// value name read by GetModulePath. A 32-bit process on 64-bit Windows therefore reads
        /// X86, matching the DLL bitness it can actually load.
        /// </summary>
        private static string GetModulePathName()
        {
            string architecture;

            switch (RuntimeInformation.ProcessArchitecture)
            {
                case Architecture.X64:
                    architecture = "X64";
                    break;
                case Architecture.Arm64:
                    architecture = "ARM64";
                    break;
                case Architecture.X86:
                // Any other architecture, including 32-bit Arm, falls back to the X86 value name.
                default:
                    architecture = "X86";
                    break;
            }

            return architecture;
        }

        // Initialize FeatureFlagHelper module and method 
        // Init performs below steps,
        // 1. Load FeatureFlagHelper module from the given path, the executable folder or the registry path.
        // 2. Get specified exported function address from FeatureFlagHelper module.

        private static bool Init(string path = "")
        {
            // Init returns true when the DLL is loaded, even if some exports are missing. It
            // returns false when no location yields a module or when any step throws. An exception
            // anywhere in the sequence lands in the final catch, which skips all remaining
            // locations.
            try
            {
                // Guards against a second load. The static constructor is the caller here, so this
                // matters only if Init is invoked again.
                if (_isInitialized)
                {
                    return true;
                }
                // First location, an explicit directory. The static constructor passes an empty
                // string, so this step is skipped on that path.
                if (!string.IsNullOrEmpty(path))
                {
                    _moduleHandle = LoadLibrary(Path.Combine(path, FeatureFlagHelperDLL));
                }
                // Second location, the folder of the running executable's main module. For
                // example, a main module at D:\Tools\host.exe leads to loading
                // D:\Tools\FeatureFlagHelper.dll.
                if (_moduleHandle == IntPtr.Zero)
                {
                    // The using block disposes the Process object once the path is read. Reading
                    // MainModule can throw, for instance when access is denied. Such an exception
                    // ends Init in the catch with false, and the registry step is never reached.
                    using (var processHandle = Process.GetCurrentProcess())
                    {
                        string executablePath = processHandle.MainModule?.FileName ?? string.Empty;
                        // A missing main module or an empty directory name leaves the string
                        // empty, which skips this attempt.
                        if (!string.IsNullOrEmpty(executablePath))
                        {
                            executablePath = Path.GetDirectoryName(executablePath) ?? string.Empty;
                        }
                        if (!string.IsNullOrEmpty(executablePath))
                        {
                            executablePath = Path.Combine(executablePath, FeatureFlagHelperDLL);
                            _moduleHandle = LoadLibrary(executablePath);
                        }
                    }

                }
                // Third location, a full path read from the registry value named for this
                // process's architecture.
                if (_moduleHandle == IntPtr.Zero)
                {
                    string modulePath = GetModulePath(GetModulePathName());

                    // An empty registry result skips LoadLibrary rather than handing it an empty
                    // name.
                    if (!string.IsNullOrEmpty(modulePath))
                    {
                        _moduleHandle = LoadLibrary(modulePath);
                    }
                }
                // All three locations failed. _isInitialized stays false, so every query returns
                // its default.
                if (_moduleHandle == IntPtr.Zero)
                {
                    Trace.WriteLine("ERROR: FeatureFlagHelper.dll could not be loaded.");
                    return false;
                }

                if (_moduleHandle != IntPtr.Zero)
                {
                    // Looks up every member of FeatureFlagHelperMethods, using the member's name
                    // as the export name. Each enum name must therefore match an export's spelling
                    // exactly, including case.
                    foreach (FeatureFlagHelperMethods method in Enum.GetValues(typeof(FeatureFlagHelperMethods)))
                    {
                        IntPtr funcPtr = GetProcAddress(_moduleHandle, method.ToString());
                        // A missing export is logged and skipped rather than failing the whole
                        // load; only the query tied to that export falls back to its default.
                        if (funcPtr == IntPtr.Zero)
                        {
                            Trace.WriteLine($"ERROR: Function {method} not found in {FeatureFlagHelperDLL}.");
                            continue;
                        }

                        _functions[method] = funcPtr;
                    }

                    // Set after the loop however many exports resolved. From then on, an export is
                    // available only if it has an entry in _functions.
                    _isInitialized = true;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Logs only the exception message, not the stack trace, then reports failure.
                Trace.WriteLine("ERROR: Exception occurred while loading feature flag handlers: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Shared path for the parameterless boolean exports. It returns defaultValue when the
        /// class is not initialized, when the export is not in _functions, when no delegate can be
        /// made, or when the call throws; otherwise it returns the native result. The per-flag
        /// wrappers below differ only in the enum member and in this default.
        /// </summary>
        private static bool StandardCallHelper(FeatureFlagHelperMethods method, bool defaultValue = false)
        {
            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                // Wraps the cached address in a StdCall delegate with no arguments; a new delegate
                // object is created on each call.
                StandardDelegate dlgStandard = Marshal.GetDelegateForFunctionPointer<StandardDelegate>(funcPtr);
                if (dlgStandard == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                // The bool return uses default marshaling: the native function's 4-byte BOOL is
                // read, and any nonzero value means true.
                return dlgStandard();
            }
            catch (Exception ex)
            {
                // Unlike Init, logs the whole exception, then falls through to the default.
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }

        /// <summary>
        /// Passing true makes this flag read as enabled whenever the library or export is
        /// unavailable. Wrappers that omit the second argument, such as isIcaFileInMemoryEnabled,
        /// read as disabled in that case.
        /// </summary>
        public static bool isAuthmanLiteEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isAuthmanLiteEnabled, true);
        public static bool isLongLivedTokenEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isLongLivedTokenEnabled, true);
        public static bool isConnectionLeaseEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isConnectionLeaseEnabled, true);
        public static bool isIcaFileInMemoryEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isIcaFileInMemoryEnabled);
        public static bool isSendNetworkInfoToCASEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isSendNetworkInfoToCASEnabled);
        public static bool isDevicePostureEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isDevicePostureEnabled);
        public static bool isSeamlessZtnaSsoEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isSeamlessZtnaSsoEnabled);
        public static bool isCwaToSraIpcEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isCwaToSraIpcEnabled);
        public static bool isCwaToSraCloudStoreEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isCwaToSraCloudStoreEnabled);
        public static bool isCommonGacsLibraryFlowEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isCommonGacsLibraryFlowEnabled);
        public static bool isHTTPRedirectionEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isHTTPRedirectionEnabled, true);
        public static bool isUserAgentControllerEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isUserAgentControllerEnabled, true);
        public static bool isTokenStoringEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isTokenStoringEnabled, true);
        public static bool isConfigAccountFromSelfServiceEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isConfigAccountFromSelfServiceEnabled, true);
        public static bool isSoftwareRenderingEnabledforSelfService() => StandardCallHelper(FeatureFlagHelperMethods.isSoftwareRenderingEnabledforSelfService);
        public static bool isAnalyticsBufferingEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isAnalyticsBufferingEnabled, true);
        public static bool isAccountMigrationEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isAccountMigrationEnabled);
        public static bool isEdgeWebviewEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isEdgeWebviewEnabled, true);
        public static bool isOverLayGreyScreenRemovalEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isOverLayGreyScreenRemovalEnabled, true);
        public static bool isJumpListSupportEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isJumpListSupportEnabled);
        public static bool isStartMenuActionsSupportEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isStartMenuActionsSupportEnabled);
        public static bool isReconnectionPromptEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isReconnectionPromptEnabled);
        public static bool isNewLaunchExpEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isNewLaunchExpEnabled);
        public static bool isPerformanceInstrumentationEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isPerformanceInstrumentationEnabled);
        public static bool isAppProtectionAntiDllInjectionEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isAppProtectionAntiDllInjectionEnabled);
        /// <summary>
        /// Of the three AppProtection-named flags, this one and the next default to true, while
        /// isAppProtectionAntiDllInjectionEnabled defaults to false.
        /// </summary>
        public static bool isAppProtectionHealthCheckerEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isAppProtectionHealthCheckerEnabled, true);
        public static bool isAppProtectionEventsToDirectorEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isAppProtectionEventsToDirectorEnabled, true);
        public static bool isQuickDesktopLaunchEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isQuickDesktopLaunchEnabled);
        public static bool isLaunchCEBFromWSUIEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isLaunchCEBFromWSUIEnabled);
        public static bool isDesktopViewerPowerSavingEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isDesktopViewerPowerSavingEnabled);
        public static bool isNewLaunchExperienceForSFEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isNewLaunchExperienceForSFEnabled);
        public static bool isCompressedGroupsEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isCompressedGroupsEnabled);
        public static bool isDesktopShortcutsViaWSUIEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isDesktopShortcutsViaWSUIEnabled);
        public static bool isQuickDesktopLaunchForSFEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isQuickDesktopLaunchForSFEnabled);
        public static bool isUnifiedAuthenticationEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isUnifiedAuthenticationEnabled);
        public static bool isAADSSOEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isAADSSOEnabled);
        public static bool isAuthenticatedGACSSupportEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isAuthenticatedGACSSupportEnabled);
        public static bool isAuthenticatedGACSSupportForOnPremPostAuthEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isAuthenticatedGACSSupportForOnPremPostAuthEnabled);
        public static bool isSelfServicePerfImprovementEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isSelfServicePerfImprovementEnabled);
        public static bool isBrowserModeForCloudEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isBrowserModeForCloudEnabled);
        public static bool isOnPremFTUPerfImprovementEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isOnPremFTUPerfImprovementEnabled);
        public static bool isStaLeaseFallbackEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isStaLeaseFallbackEnabled);
        public static bool isLocalAppProtectionEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isLocalAppProtectionEnabled);
        public static bool isChromiumTabStyleEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isChromiumTabStyleEnabled);
        public static bool isGoNativeForCloudEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isGoNativeForCloudEnabled, true);
        public static bool isResumableDownloadEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isResumableDownloadEnabled, true);
        public static bool isMultiStoreGACSSupportEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isMultiStoreGACSSupportEnabled);
        public static bool isSingleStoreHybridGACSSupportEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isSingleStoreHybridGACSSupportEnabled);
        public static bool isGacsHybridForBeEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isGacsHybridForBeEnabled);
        public static bool isBatchingFilesForShieldEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isBatchingFilesForShieldEnabled);
        public static bool isVisuallyReadyNotificationsEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isVisuallyReadyNotificationsEnabled);
        public static bool isSimplifyBeaconLogicEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isSimplifyBeaconLogicEnabled);
        public static bool isWorkspaceRestarterEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isWorkspaceRestarterEnabled, true);
        public static bool isConnectionStrengthIndicatorEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isConnectionStrengthIndicatorEnabled, true);
        public static bool isOfflineAvailabilityIndicatorEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isOfflineAvailabilityIndicatorEnabled, true);
        public static bool isSentryForLaunchFailureEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isSentryForLaunchFailureEnabled, true);
        public static bool isSentryForAmEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isSentryForAmEnabled, true);
        public static bool isScheduledAutoUpdateEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isScheduledAutoUpdateEnabled);
        public static bool isDiagnosticToolAsAdminEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isDiagnosticToolAsAdminEnabled);
        public static bool isDSAuthResiliencyEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isDSAuthResiliencyEnabled);
        public static bool isGatewayDNSCachingEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isGatewayDNSCachingEnabled, true);
        public static bool isActiveUserUpdateFeatureEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isActiveUserUpdateFeatureEnabled, true);
        public static bool isSentryForKernelCrashEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isSentryForKernelCrashEnabled, true);
        public static bool isSentryForClientEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isSentryForClientEnabled, true);
        public static bool isUdtRetryThreadEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isUdtRetryThreadEnabled, true);
        public static bool isAudioPLCEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isAudioPLCEnabled, true);
        public static bool isResetSSLContextOnLogonEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isResetSSLContextOnLogonEnabled);
        public static bool isPrinterMonitoringForClientEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isPrinterMonitoringForClientEnabled, true);
        public static bool isInSessionReconnectEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isInSessionReconnectEnabled);
        public static bool isPopSurveyEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isPopSurveyEnabled);
        public static bool isWebLogOffSupportEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isWebLogOffSupportEnabled, true);
        public static bool isUsbRestartDeviceV2Enabled() => StandardCallHelper(FeatureFlagHelperMethods.isUsbRestartDeviceV2Enabled);
        public static bool isNewEndPointSettingsUIEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isNewEndPointSettingsUIEnabled);
        public static bool isNewInSessionSettingsUIEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isNewInSessionSettingsUIEnabled);
        public static bool isNewSettingsUIEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isNewSettingsUIEnabled);
        public static bool isHdxDirectIntelligentRoutingEnabled() => StandardCallHelper(FeatureFlagHelperMethods.isHdxDirectIntelligentRoutingEnabled);
        /// <summary>
        /// Last of the parameterless flags. Changing a default in these wrappers changes only the
        /// fallback, not the value returned when the DLL answers.
        /// </summary>
        public static bool isVdgusbnV2Enabled() => StandardCallHelper(FeatureFlagHelperMethods.isVdgusbnV2Enabled);


        /// <summary>
        /// Looks up an arbitrary flag by key through the isFeatureEnabled export and reports
        /// through found whether the DLL knew that key. found is cleared before any check, so every
        /// failure path, including a missing library, returns false with found false. A key the DLL
        /// knows as off returns false with found true.
        /// </summary>
        public static bool isFeatureEnabled(string strFeatureKey, ref bool found)
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.isFeatureEnabled;

            bool defaultValue = false;
            found = false;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_isFeatureEnabled dlgIsFeatureEnabled = Marshal.GetDelegateForFunctionPointer<Delegate_isFeatureEnabled>(funcPtr);
                if (dlgIsFeatureEnabled == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                // Starts at FLAG_NOTFOUND, so found stays false if the native side leaves the
                // status untouched.
                FEATURE_FLAG_STATUS status = FEATURE_FLAG_STATUS.FLAG_NOTFOUND;
                // The key is copied into a StringBuilder and marshaled as an input-only UTF-16
                // string; the native side reports the lookup result through the ref status.
                bool isEnabled = dlgIsFeatureEnabled(new StringBuilder(strFeatureKey), ref status);
                // FLAG_FOUND is the enum's zero value, so the native side has to write 0 to mean
                // found. The boolean result is returned even when found is false.
                found = (status == FEATURE_FLAG_STATUS.FLAG_FOUND);
                return isEnabled;
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }
        /// <summary>
        /// Same checks as StandardCallHelper, but with one argument and a default of true, so this
        /// reads as enabled whenever the library or export is unavailable. The argument reaches
        /// native code as a 4-byte BOOL.
        /// </summary>
        public static bool isSentryCrashReportingEnabled(Boolean isProcessImpersonationNeeded = false)
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.isSentryCrashReportingEnabled;

            bool defaultValue = true;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_isSentryCrashReportingEnabled dlgIsSentryCrashReportingEnabled = Marshal.GetDelegateForFunctionPointer<Delegate_isSentryCrashReportingEnabled>(funcPtr);
                if (dlgIsSentryCrashReportingEnabled == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                return dlgIsSentryCrashReportingEnabled(isProcessImpersonationNeeded);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads a string-valued flag by key. found is cleared first and then set from the status
        /// the native function returns. The buffer text is returned whether or not the key was
        /// found, so callers should check found before trusting it.
        /// </summary>
        public static string getFeatureFlagStringValue(string strFeatureKey, ref bool found)
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.getFeatureFlagStringValue;

            string defaultValue = string.Empty;
            found = false;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_getFeatureFlagStringValue dlgGetFeatureFlagStringValue = Marshal.GetDelegateForFunctionPointer<Delegate_getFeatureFlagStringValue>(funcPtr);
                if (dlgGetFeatureFlagStringValue == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                // The StringBuilder gets a capacity of 256 characters, and the same number goes to
                // native code as the buffer size. The marshaler sizes the native buffer from that
                // capacity, so the two numbers must stay in step.
                const int bufferSize = 256;
                var keyBuilder = new StringBuilder(strFeatureKey);
                var valueBuilder = new StringBuilder(bufferSize);
                // Unlike isFeatureEnabled, the status comes back as the return value rather than
                // through a ref parameter.
                FEATURE_FLAG_STATUS status = dlgGetFeatureFlagStringValue(keyBuilder, valueBuilder, bufferSize);
                found = status == FEATURE_FLAG_STATUS.FLAG_FOUND;
                return valueBuilder.ToString();

            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads a numeric flag by key, optionally under impersonation with a session token that
        /// defaults to IntPtr.Zero. The integer is returned whatever the status, so 0 can mean a
        /// stored zero or nothing found; found separates the two. Every failure path returns 0 with
        /// found false.
        /// </summary>
        public static int getFeatureFlagDwordValue(string strFeatureKey, ref bool found, bool isProcessImpersonationNeeded = false, IntPtr hSessionToken = default(IntPtr))
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.getFeatureFlagDwordValue;

            int defaultValue = 0;
            found = false;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_getFeatureFlagDwordValue dlgGetFeatureFlagDwordValue = Marshal.GetDelegateForFunctionPointer<Delegate_getFeatureFlagDwordValue>(funcPtr);
                if (dlgGetFeatureFlagDwordValue == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                var keyBuilder = new StringBuilder(strFeatureKey);
                FEATURE_FLAG_STATUS status = FEATURE_FLAG_STATUS.FLAG_NOTFOUND;
                int result = dlgGetFeatureFlagDwordValue(keyBuilder, ref status, isProcessImpersonationNeeded, hSessionToken);
                found = (status == FEATURE_FLAG_STATUS.FLAG_FOUND);
                return result;

            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns the integer from the GetUpdaterChannelingConfig export unchanged, or 0 when the
        /// export cannot be called.
        /// </summary>
        public static int GetUpdaterChannelingConfig(bool isProcessImpersonationNeeded = false)
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.GetUpdaterChannelingConfig;

            int defaultValue = 0;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_GetUpdaterChannelingConfig dlgGetUpdaterChannelingConfig = Marshal.GetDelegateForFunctionPointer<Delegate_GetUpdaterChannelingConfig>(funcPtr);
                if (dlgGetUpdaterChannelingConfig == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                return dlgGetUpdaterChannelingConfig(isProcessImpersonationNeeded);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }

        /// <summary>
        /// Default false, so this reads as off whenever the export cannot be called.
        /// </summary>
        public static bool isSilentAutoUpdateEnabled(bool isProcessImpersonationNeeded = false)
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.isSilentAutoUpdateEnabled;

            bool defaultValue = false;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_isSilentAutoUpdateEnabled dlgIsSilentAutoUpdateEnabled = Marshal.GetDelegateForFunctionPointer<Delegate_isSilentAutoUpdateEnabled>(funcPtr);
                if (dlgIsSilentAutoUpdateEnabled == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                return dlgIsSilentAutoUpdateEnabled(isProcessImpersonationNeeded);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }

        /// <summary>
        /// Asks native code in one call for an enabled state per plugin id and stores the answers
        /// in dictOfPlugins. The ref dictionary is replaced, not merged into. Null or empty input
        /// gives a new empty dictionary. Otherwise a fresh dictionary with every distinct id set to
        /// true is assigned before native code runs, so each early exit leaves all plugins enabled.
        /// </summary>
        public static void GetPluginsFeatureFlagStatus(List<string> pluginIds, ref Dictionary<string, bool> dictOfPlugins, bool isProcessImpersonationNeeded = true)
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.getPluginsFeatureFlagStatusForCsharp;

            if (pluginIds == null || pluginIds.Count == 0)
            {
                Trace.TraceError($"No plugin Ids were provided to {method}.");
                dictOfPlugins = new Dictionary<string, bool>();
                return;
            }

            // Distinct is needed because ToDictionary throws on duplicate keys. With ids a, b, a
            // this yields two entries, a and b, both true.
            Dictionary<string, bool> defaultValue = pluginIds.Distinct().ToDictionary(pluginId => pluginId, pluginId => true);
            dictOfPlugins = defaultValue;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return;
                }

                Delegate_getPluginsFeatureFlagStatusForCsharp dlgGetPluginsFeatureFlagStatusForCsharp = Marshal.GetDelegateForFunctionPointer<Delegate_getPluginsFeatureFlagStatusForCsharp>(funcPtr);
                if (dlgGetPluginsFeatureFlagStatusForCsharp == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return;
                }

                // Native code gets the original list, duplicates included, with its full count,
                // and writes one BOOL per position into pluginStatus.
                int pluginCount = pluginIds.Count;
                bool[] pluginStatus = new bool[pluginCount];

                // pluginStatus is marked Out, so after the call the marshaler copies the native
                // BOOL array back into the managed bool array.
                dlgGetPluginsFeatureFlagStatusForCsharp(pluginCount, pluginIds.ToArray(), pluginStatus, isProcessImpersonationNeeded);

                // Results are applied in list order, so for a repeated id the last position wins.
                // Ids a, b, a with statuses true, false, false end as a false and b false.
                for (int i = 0; i < pluginCount; i++)
                {
                    string pluginId = pluginIds[i];
                    bool isEnabled = pluginStatus[i];
                    dictOfPlugins[pluginId] = isEnabled;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
                // Reassigns the dictionary created before the call; entries the loop already
                // updated stay as they are.
                dictOfPlugins = defaultValue;
            }
        }

        /// <summary>
        /// Returns 1 when the export cannot be called; otherwise the native integer is passed
        /// through unchanged.
        /// </summary>
        public static int GetSelectedUpdaterChannelFromLD(bool isProcessImpersonationNeeded = false)
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.GetSelectedUpdaterChannelFromLD;
            int defaultValue = 1;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_GetSelectedUpdaterChannelFromLD dlgGetSelectedUpdaterChannelFromLD = Marshal.GetDelegateForFunctionPointer<Delegate_GetSelectedUpdaterChannelFromLD>(funcPtr);
                if (dlgGetSelectedUpdaterChannelFromLD == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                return dlgGetSelectedUpdaterChannelFromLD(isProcessImpersonationNeeded);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }

        /// <summary>
        /// Calls an export that takes no arguments and returns nothing. Failures are only traced,
        /// so the caller gets no sign of whether the call happened.
        /// </summary>
        public static void useCEBFeatureFlags()
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.useCEBFeatureFlags;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return;
                }

                Delegate_useCEBFeatureFlags dlgUseCEBFeatureFlags = Marshal.GetDelegateForFunctionPointer<Delegate_useCEBFeatureFlags>(funcPtr);
                if (dlgUseCEBFeatureFlags == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return;
                }

                dlgUseCEBFeatureFlags();
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }
        }

        /// <summary>
        /// Boolean query with an impersonation argument and a false default, going through the same
        /// checks as the other wrappers.
        /// </summary>
        public static bool isAutoUpdateV2Enabled(Boolean isProcessImpersonationNeeded = false)
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.isAutoUpdateV2Enabled;
            bool defaultValue = false;
            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }
                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }
                Delegate_isAutoUpdateV2Enabled delegateIsAutoUpdateV2Enabled = Marshal.GetDelegateForFunctionPointer<Delegate_isAutoUpdateV2Enabled>(funcPtr);
                if (delegateIsAutoUpdateV2Enabled == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }
                return delegateIsAutoUpdateV2Enabled(isProcessImpersonationNeeded);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }
            return defaultValue;
        }

        /// <summary>
        /// Passes both the impersonation choice and a session token handle. When the caller omits
        /// the token, IntPtr.Zero goes to native code as is.
        /// </summary>
        public static bool isAotLogCollectionEnabled(Boolean isProcessImpersonationNeeded = false, IntPtr hSessionToken = default(IntPtr))
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.isAotLogCollectionEnabled;

            bool defaultValue = false;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_isAotLogCollectionEnabled dlgIsAotLogCollectionEnabled = Marshal.GetDelegateForFunctionPointer<Delegate_isAotLogCollectionEnabled>(funcPtr);
                if (dlgIsAotLogCollectionEnabled == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                return dlgIsAotLogCollectionEnabled(isProcessImpersonationNeeded, hSessionToken);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }
            return defaultValue;
        }

        /// <summary>
        /// Looks up a flag by name, passed as a plain string rather than a StringBuilder. Unlike
        /// isFeatureEnabled it reports no found status, so a missing flag and a disabled one both
        /// come back false.
        /// </summary>
        public static bool IsFeatureFlagEnabled(string flagName, bool bIsProcessImpersonationNeeded = false, IntPtr hSessionToken = default(IntPtr))
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.IsFeatureFlagEnabled;
            bool defaultValue = false;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_IsFeatureFlagEnabled dlgIsFeatureFlagEnabled = Marshal.GetDelegateForFunctionPointer<Delegate_IsFeatureFlagEnabled>(funcPtr);
                if (dlgIsFeatureFlagEnabled == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                return dlgIsFeatureFlagEnabled(flagName, bIsProcessImpersonationNeeded, hSessionToken);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns the unsigned value of a named flag, or 0 on any failure. There is no found
        /// output, so 0 cannot be told apart from an absent flag.
        /// </summary>
        public static uint GetFeatureFlagDword(string flagName, bool bIsProcessImpersonationNeeded = false, IntPtr hSessionToken = default(IntPtr))
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.GetFeatureFlagDword;
            uint defaultValue = 0;

            try
            {
                if (!_isInitialized)
                {
                    Trace.TraceError("FeatureFlagHelper is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_GetFeatureFlagDword dlgGetFeatureFlagDword = Marshal.GetDelegateForFunctionPointer<Delegate_GetFeatureFlagDword>(funcPtr);
                if (dlgGetFeatureFlagDword == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                return dlgGetFeatureFlagDword(flagName, bIsProcessImpersonationNeeded, hSessionToken);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads a named string flag into a buffer sized by the caller, 260 characters by default.
        /// Native code returns an int status where 0 means success, and only then is the buffer
        /// text returned. With a nonzero status the result is an empty string, even if text was
        /// written.
        /// </summary>
        public static string GetFeatureFlagString(string flagName, int bufferSize = 260, bool isProcessImpersonationNeeded = false, IntPtr hSessionToken = default(IntPtr))
        {
            FeatureFlagHelperMethods method = FeatureFlagHelperMethods.GetFeatureFlagString;
            string defaultValue = string.Empty;

            try
            {
                if (!_isInitialized)
                {
                    // Gets the class name from typeof instead of a literal; the traced text
                    // matches the other methods.
                    Trace.TraceError($"{typeof(FeatureFlagHelper).Name} is not initialized.");
                    return defaultValue;
                }

                if (!_functions.TryGetValue(method, out IntPtr funcPtr))
                {
                    Trace.TraceError($"Function pointer for {method} was not found.");
                    return defaultValue;
                }

                Delegate_GetFeatureFlagString dlgGetFeatureFlagString = Marshal.GetDelegateForFunctionPointer<Delegate_GetFeatureFlagString>(funcPtr);
                if (dlgGetFeatureFlagString == null)
                {
                    Trace.TraceError($"Failed to get delegate for {method}.");
                    return defaultValue;
                }

                // Capacity equals the size passed to native code, so both change together when
                // bufferSize changes.
                StringBuilder value = new StringBuilder(bufferSize);
                int result = dlgGetFeatureFlagString(flagName, value, bufferSize, isProcessImpersonationNeeded, hSessionToken);

                return result == 0 ? value.ToString() : defaultValue;
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception while trying to execute function {method}: {ex}");
            }

            return defaultValue;
        }

        // Delegate definitions for the native functions
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool StandardDelegate();

        /// <summary>
        /// StdCall must match the export's convention on 32-bit x86; on x64 and ARM64 the platform
        /// has a single convention and the setting has no effect. This signature takes an
        /// impersonation BOOL and a pointer-sized session token.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool Delegate_isAotLogCollectionEnabled([MarshalAs(UnmanagedType.Bool)] bool isProcessImpersonationNeeded, IntPtr hSessionToken);

        /// <summary>
        /// In is already the default for a by-value bool, so it only documents direction; MarshalAs
        /// Bool sends 4 bytes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool Delegate_isSentryCrashReportingEnabled([In][MarshalAs(UnmanagedType.Bool)] Boolean isProcessImpersonationNeeded);

        /// <summary>
        /// CharSet Unicode pairs with the LPWStr key, so keys travel as UTF-16. The status is
        /// passed by reference as a 32-bit enum that the native side writes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool Delegate_isFeatureEnabled(
            [In][MarshalAs(UnmanagedType.LPWStr)] StringBuilder strFlagKey,
            ref FEATURE_FLAG_STATUS FeatureFlagStatus);

        /// <summary>
        /// strFlagVal is Out only, so nothing is copied in. The marshaler allocates a native buffer
        /// from the StringBuilder capacity and copies the result back. FlagValSize carries that
        /// capacity in characters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate FEATURE_FLAG_STATUS Delegate_getFeatureFlagStringValue(
            [In][MarshalAs(UnmanagedType.LPWStr)] StringBuilder strFlagKey,
            [Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder strFlagVal,
            int FlagValSize);

        /// <summary>
        /// Key and status are handled as in Delegate_isFeatureEnabled, plus an impersonation BOOL
        /// and a session token; the return is a signed 32-bit value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int Delegate_getFeatureFlagDwordValue(
            [In][MarshalAs(UnmanagedType.LPWStr)] StringBuilder strFlagKey,
            ref FEATURE_FLAG_STATUS FeatureFlagStatus,
            [In, MarshalAs(UnmanagedType.Bool)] Boolean isProcessImpersonationNeeded, IntPtr hSessionToken);

        /// <summary>
        /// pluginIds is marshaled as an array of pointers to UTF-16 strings, and pluginStatus as an
        /// array of 4-byte BOOLs. Because bool is not blittable, each element is converted back
        /// after the call. No CharSet is set, so LPWStr on the elements alone sets the string
        /// encoding.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void Delegate_getPluginsFeatureFlagStatusForCsharp(int pluginCount, 
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] pluginIds,
            [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Bool)] bool[] pluginStatus,
            [In, MarshalAs(UnmanagedType.Bool)] bool isProcessImpersonationNeeded);

        /// <summary>
        /// Takes only the impersonation flag as a 4-byte BOOL and returns a 32-bit integer, the
        /// same shape as the next two delegates apart from their return types.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int Delegate_GetUpdaterChannelingConfig([In][MarshalAs(UnmanagedType.Bool)] bool isProcessImpersonationNeeded);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool Delegate_isSilentAutoUpdateEnabled([In][MarshalAs(UnmanagedType.Bool)] bool isProcessImpersonationNeeded);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int Delegate_GetSelectedUpdaterChannelFromLD([In][MarshalAs(UnmanagedType.Bool)] bool isProcessImpersonationNeeded);

        /// <summary>
        /// No parameters and no return value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void Delegate_useCEBFeatureFlags();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool Delegate_isAutoUpdateV2Enabled([In][MarshalAs(UnmanagedType.Bool)] Boolean isProcessImpersonationNeeded);

        /// <summary>
        /// The bool parameter has no MarshalAs, so default marshaling sends it as a 4-byte BOOL,
        /// the same as the explicit attributes elsewhere.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool Delegate_IsFeatureFlagEnabled(
            [In][MarshalAs(UnmanagedType.LPWStr)] string flagName,
            bool bIsProcessImpersonationNeeded,
            IntPtr hSessionToken);

        /// <summary>
        /// Returning uint keeps the full unsigned 32-bit range of the native value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate uint Delegate_GetFeatureFlagDword(
            [In][MarshalAs(UnmanagedType.LPWStr)] string flagName,
            bool bIsProcessImpersonationNeeded,
            IntPtr hSessionToken);

        /// <summary>
        /// pstrFlagValue has no In or Out attribute. A StringBuilder passed by value is marshaled
        /// in both directions, so the native side sees the initial empty text and writes its result
        /// back.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int Delegate_GetFeatureFlagString(
            [In][MarshalAs(UnmanagedType.LPWStr)] string flagName,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pstrFlagValue,
            int iFlagValueBuffSize,
            bool bIsProcessImpersonationNeeded,
            IntPtr hSessionToken);

        /// <summary>
        /// Numbering is implicit: FLAG_FOUND is 0 and FLAG_NOTFOUND is 1, and native status codes
        /// must use the same values. Inserting or reordering members would change them.
        /// </summary>
        private enum FEATURE_FLAG_STATUS
        {
            FLAG_FOUND,
            FLAG_NOTFOUND
        }

        /// <summary>
        /// Each member name doubles as the export name resolved in Init, so the names are fixed by
        /// the DLL. Member order and numeric values play no part in the lookup. A new export
        /// becomes callable only after a member is added here and a wrapper uses it.
        /// </summary>
        enum FeatureFlagHelperMethods
        {
            /// <summary>
            /// Members from here through isVdgusbnV2Enabled are the parameterless boolean exports
            /// called through StandardCallHelper.
            /// </summary>
            isAuthmanLiteEnabled,
            isLongLivedTokenEnabled,
            isConnectionLeaseEnabled,
            isIcaFileInMemoryEnabled,
            isSendNetworkInfoToCASEnabled,
            isDevicePostureEnabled,
            isSeamlessZtnaSsoEnabled,
            isCwaToSraIpcEnabled,
            isCwaToSraCloudStoreEnabled,
            isCommonGacsLibraryFlowEnabled,
            isHTTPRedirectionEnabled,
            isUserAgentControllerEnabled,
            isTokenStoringEnabled,
            isConfigAccountFromSelfServiceEnabled,
            isSoftwareRenderingEnabledforSelfService,
            isAnalyticsBufferingEnabled,
            isAccountMigrationEnabled,
            isEdgeWebviewEnabled,
            isOverLayGreyScreenRemovalEnabled,
            isJumpListSupportEnabled,
            isStartMenuActionsSupportEnabled,
            isReconnectionPromptEnabled,
            isNewLaunchExpEnabled,
            isPerformanceInstrumentationEnabled,
            isAppProtectionAntiDllInjectionEnabled,
            isAppProtectionHealthCheckerEnabled,
            isAppProtectionEventsToDirectorEnabled,
            isQuickDesktopLaunchEnabled,
            isLaunchCEBFromWSUIEnabled,
            isDesktopViewerPowerSavingEnabled,
            isNewLaunchExperienceForSFEnabled,
            isCompressedGroupsEnabled,
            isDesktopShortcutsViaWSUIEnabled,
            isQuickDesktopLaunchForSFEnabled,
            isUnifiedAuthenticationEnabled,
            isAADSSOEnabled,
            isAuthenticatedGACSSupportEnabled,
            isAuthenticatedGACSSupportForOnPremPostAuthEnabled,
            isSelfServicePerfImprovementEnabled,
            isBrowserModeForCloudEnabled,
            isOnPremFTUPerfImprovementEnabled,
            isStaLeaseFallbackEnabled,
            isLocalAppProtectionEnabled,
            isChromiumTabStyleEnabled,
            isGoNativeForCloudEnabled,
            isResumableDownloadEnabled,
            isMultiStoreGACSSupportEnabled,
            isSingleStoreHybridGACSSupportEnabled,
            isGacsHybridForBeEnabled,
            isBatchingFilesForShieldEnabled,
            isVisuallyReadyNotificationsEnabled,
            isSimplifyBeaconLogicEnabled,
            isWorkspaceRestarterEnabled,
            isConnectionStrengthIndicatorEnabled,
            isOfflineAvailabilityIndicatorEnabled,
            isSentryForLaunchFailureEnabled,
            isSentryForAmEnabled,
            isScheduledAutoUpdateEnabled,
            isDiagnosticToolAsAdminEnabled,
            isDSAuthResiliencyEnabled,
            isGatewayDNSCachingEnabled,
            isActiveUserUpdateFeatureEnabled,
            isSentryForKernelCrashEnabled,
            isSentryForClientEnabled,
            isUdtRetryThreadEnabled,
            isAudioPLCEnabled,
            isResetSSLContextOnLogonEnabled,
            isPrinterMonitoringForClientEnabled,
            isInSessionReconnectEnabled,
            isPopSurveyEnabled,
            isWebLogOffSupportEnabled,
            isUsbRestartDeviceV2Enabled,
            isNewEndPointSettingsUIEnabled,
            isNewInSessionSettingsUIEnabled,
            isNewSettingsUIEnabled,
            isHdxDirectIntelligentRoutingEnabled,
            isVdgusbnV2Enabled,
            /// <summary>
            /// Members from here on each have their own delegate type and a wrapper with its own
            /// arguments.
            /// </summary>
            isFeatureEnabled,
            isSentryCrashReportingEnabled,
            getFeatureFlagStringValue,
            getFeatureFlagDwordValue,
            GetUpdaterChannelingConfig,
            isSilentAutoUpdateEnabled,
            /// <summary>
            /// The export name differs from its wrapper's name, GetPluginsFeatureFlagStatus; the
            /// member must keep the export's spelling.
            /// </summary>
            getPluginsFeatureFlagStatusForCsharp,
            GetSelectedUpdaterChannelFromLD,
            useCEBFeatureFlags,
            isAutoUpdateV2Enabled,
            isAotLogCollectionEnabled,
            /// <summary>
            /// Differs from isFeatureEnabled only in the case of its first letter. Export lookup is
            /// case-sensitive, so the two resolve to different exports with different signatures.
            /// </summary>
            IsFeatureFlagEnabled,
            GetFeatureFlagDword,
            GetFeatureFlagString
        };
    }
}
