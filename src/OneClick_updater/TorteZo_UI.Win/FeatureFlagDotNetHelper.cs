/*
 * Lets managed code query feature flags held by a native helper library. The single instance
 * returned by GetFeatureFlagHelper starts with nothing loaded, so Init must run first. Init loads
 * the library, either from a folder the caller gives or from an architecture-specific path read
 * from the registry. It then resolves each named export and, once the exports it checks have all
 * resolved, wraps each pointer in a typed delegate stored in a private field. Every public query
 * calls its delegate when that field is set and otherwise returns a fixed fallback, which is true
 * for some flags, false for others and 0 or 1 for the integer queries. The same fallback comes
 * back when the native call throws, so a failed or skipped Init never surfaces as an exception to
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FeatureFlagDotNetHelper
{
    /// <summary>
    /// The class is sealed and its constructor is private, so GetFeatureFlagHelper is the only way
    /// to get an instance. All loaded state lives in that instance's fields, so Init has to be
    /// called on the object that later answers the queries.
    /// </summary>
    public sealed class FeatureFlagDotNetHelper
    {

        /// <summary>
        /// Status codes exchanged with the native exports. They cross as a 32-bit integer through
        /// ref parameters or return values, so the numeric values 0 and 1 must stay exactly as the
        /// native side defines them. Renumbering either member would make callers read the opposite
        /// result.
        /// </summary>
        public enum FEATURE_FLAG_STATUS
        {
            /// <summary>
            /// Written back by the native query when the key is known to the helper library.
            /// </summary>
            FLAG_FOUND = 0,
            /// <summary>
            /// Written back by the native query when the key is not known to the helper library.
            /// </summary>
            FLAG_NOTFOUND = 1
        }
        /// <summary>
        /// Binds to kernel32 without ExactSpelling under the default ANSI character set, so the
        /// marshaller selects the narrow entry point. The path therefore crosses as a single-byte
        /// ANSI string, which is what the LPStr attribute on the parameter also requests.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "LoadLibrary", SetLastError = true)]
        public static extern IntPtr LoadLibrary([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]string lpFileName); //Loads the given dll into the process and returns its module handle, or zero on failure
        /// <summary>
        /// GetProcAddress exists only in an ANSI form, so ExactSpelling is set together with
        /// CharSet.Ansi. An export that cannot be found yields IntPtr.Zero, which is what the
        /// initialiser tests before creating any delegate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);//Returns the adress of given exported function inside the dll

        /// <summary>
        /// Shape of the generic boolean lookup. The key goes in as a wide string built from a
        /// StringBuilder marked [In], so nothing is copied back into it. The status is passed by
        /// reference so the native side can report whether the key exists. The unadorned bool
        /// return is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        delegate bool isFeatureEnabledHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.Text.StringBuilder strFlagKey, ref FEATURE_FLAG_STATUS FeatureFlagStatus);

        /// <summary>
        /// Shape of the string lookup. The key goes in as a wide string. The native side writes the
        /// value into the caller's [Out] StringBuilder buffer, and FlagValSize tells it how many
        /// characters that buffer holds. The status is the return value here, not a ref parameter
        /// as in the boolean and DWORD lookups.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        delegate FEATURE_FLAG_STATUS getFeatureFlagStringValueHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.Text.StringBuilder strFlagKey, [System.Runtime.InteropServices.Out][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.Text.StringBuilder strFlagVal, int FlagValSize);

        /// <summary>
        /// Shape of the integer lookup. It returns the flag value as an int and reports existence
        /// through the ref status. It also forwards an impersonation switch as a 4-byte BOOL and a
        /// raw session token handle, which the managed wrapper defaults to IntPtr.Zero.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        delegate int getFeatureFlagDwordValueHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.Text.StringBuilder strFlagKey, ref FEATURE_FLAG_STATUS FeatureFlagStatus, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool isProcessImpersonationNeeded, [System.Runtime.InteropServices.In] IntPtr hSessionToken);

        /// <summary>
        /// The first of many parameterless boolean exports. Each one returns a 4-byte BOOL, which
        /// the marshaller turns into a managed bool. The CharSet setting has no effect on a
        /// delegate that passes no strings.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        delegate bool isAuthmanLiteEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        delegate bool isLongLivedTokenEnabledHandler();

        /// <summary>
        /// Like the parameterless shape, but it passes one BOOL argument. The
        /// isSentryCrashReportingEnabled wrapper forwards its optional argument here unchanged.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSentryCrashReportingEnabledHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool isProcessImpersonationNeeded);

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isIcaFileInMemoryEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        delegate bool isConnectionLeaseEnabledHandler();
        
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSendNetworkInfoToCASEnabledHandler();


        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isDevicePostureEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAuthenticatedGACSSupportEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSeamlessZtnaSsoEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isCwaToSraIpcEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isCwaToSraCloudStoreEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isCommonGacsLibraryFlowEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        delegate bool isTokenStoringEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isHTTPRedirectionEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        delegate bool isUserAgentControllerEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isConfigAccountFromSelfServiceEnabledHandler();
        
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isBatchingFilesForShieldEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isWorkspaceRestarterEnabledHandler();
        
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isConnectionStrengthIndicatorEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isOfflineAvailabilityIndicatorEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSoftwareRenderingEnabledforSelfServiceHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSentryForLaunchFailureEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSentryForAmEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAnalyticsBufferingEnabledHandler();

        /// <summary>
        /// Returns a raw int rather than a bool. The wrapper hands the number back to callers
        /// without interpreting it and uses 0 when the export cannot be called.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate int GetUpdaterChannelingConfigHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool isProcessImpersonationNeeded);

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAccountMigrationEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isEdgeWebviewEnabledHandler();

        /// <summary>
        /// Boolean export that takes the impersonation switch. The isSilentAutoUpdateEnabled
        /// wrapper forwards its argument, which defaults to false.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSilentAutoUpdateEnabledHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool isProcessImpersonationNeeded);

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isOverLayGreyScreenRemovalEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isJumpListSupportEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isStartMenuActionsSupportEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isReconnectionPromptEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isNewLaunchExpEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isPerformanceInstrumentationEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAppProtectionAntiDllInjectionEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAppProtectionHealthCheckerEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAppProtectionEventsToDirectorEnabledHandler();

        /// <summary>
        /// Batch plugin lookup. The id list crosses as an array of wide-string pointers.
        /// pluginStatus is a caller-allocated array of 4-byte BOOLs marked [Out], so the marshaller
        /// copies the native results back into the managed bool array after the call. pluginCount
        /// must equal the length of both arrays, because the native side only learns the sizes from
        /// it.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        private delegate void GetPluginsFeatureFlagStatusHandler(int pluginCount, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.LPWStr)] string[] pluginIds, [System.Runtime.InteropServices.Out][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.Bool)] bool[] pluginStatus, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool isProcessImpersonationNeeded);

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isQuickDesktopLaunchEnabledHandler();

        /// <summary>
        /// Integer-returning export that takes the impersonation switch. Its wrapper falls back to
        /// 1 rather than 0 when the export cannot be called.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate int GetSelectedUpdaterChannelFromLDHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool isProcessImpersonationNeeded);

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isLaunchCEBFromWSUIEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isDesktopViewerPowerSavingEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isNewLaunchExperienceForSFEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isCompressedGroupsEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isDesktopShortcutsViaWSUIEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isQuickDesktopLaunchForSFEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isUnifiedAuthenticationEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAADSSOEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSelfServicePerfImprovementEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isBrowserModeForCloudEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isOnPremFTUPerfImprovementEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isStaLeaseFallbackEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isLocalAppProtectionEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isChromiumTabStyleEnabledHandler();

        /// <summary>
        /// The only export with no return value. Calling it triggers native behaviour, and the
        /// wrapper reports nothing back to its caller.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate void useCEBFeatureFlagsHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isGoNativeForCloudEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isResumableDownloadEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isMultiStoreGACSSupportEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSingleStoreHybridGACSSupportEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isGacsHybridForBeEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isVisuallyReadyNotificationsEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSimplifyBeaconLogicEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isDSAuthResiliencyEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isScheduledAutoUpdateEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isDiagnosticToolAsAdminEnabledHandler();

        /// <summary>
        /// Boolean export that takes the impersonation switch. The isAutoUpdateV2Enabled wrapper
        /// forwards its argument, which defaults to false.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAutoUpdateV2EnabledHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool isProcessImpersonationNeeded);

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isGatewayDNSCachingEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isActiveUserUpdateFeatureEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSentryForKernelCrashEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isSentryForClientEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isUdtRetryThreadEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAudioPLCEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isResetSSLContextOnLogonEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isPrinterMonitoringForClientEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isInSessionReconnectEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isPopSurveyEnabledHandler();

        /// <summary>
        /// Takes both the impersonation switch and a session token handle. Unlike the other
        /// token-taking shape, the BOOL parameter here has no In attribute, which does not change
        /// how a by-value argument is marshalled.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isAotLogCollectionEnabledHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]bool isProcessImpersonationNeeded, IntPtr hSessionToken);

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isWebLogOffSupportEnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isUsbRestartDeviceV2EnabledHandler();

        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        delegate bool isNewEndPointSettingsUIEnabledHandler();
        /// <summary>
        /// Registry subkey that GetInstallPath opens, first under LocalMachine and then under
        /// CurrentUser.
        /// </summary>
        public const string CWARegistryLocation = @"Software\Obrotro\Install\ICA Client";
        /// <summary>
        /// Name of the value that GetInstallPath reads under that subkey.
        /// </summary>
        public const string CWALaunchLocation = "InstallFolder";
        public const string Receiver = "Receiver";

        /// <summary>
        /// File name that Step1 of the initialiser joins to a caller-supplied folder.
        /// </summary>
        public const string FeatureFlagHelperDLL = "FeatureFlagHelper.dll";
        /// <summary>
        /// Subkey holding one value per process architecture. The value names come from
        /// GetModulePathName, and each value's data is passed to LoadLibrary as a full path.
        /// </summary>
        public const string FeatureFlagHelperPath = @"Software\Obrotro\Receiver\Modules\FeatureFlagHelper.dll";

        //Memory
        private IntPtr _hFeatureFlagHelper;
        /// <summary>
        /// This field and the delegate fields below stay null until one initialisation pass
        /// succeeds. Each public query checks only its own field, so an unset field simply yields
        /// that method's fallback.
        /// </summary>
        private isFeatureEnabledHandler _ptrisFeatureEnabledHandler;
        private isAuthmanLiteEnabledHandler _ptrisAuthmanLiteEnabledHandler;
        private isLongLivedTokenEnabledHandler _ptrisLongLivedTokenEnabledHandler;
        private isConnectionLeaseEnabledHandler _ptrisConnectionLeaseEnabledHandler;
        private isSentryCrashReportingEnabledHandler _ptrisSentryCrashReportingEnabledHandler;
        private isIcaFileInMemoryEnabledHandler _ptrisIcaFileInMemoryEnabledHandler;
        private isSendNetworkInfoToCASEnabledHandler _ptrisSendNetworkInfoToCASEnabledHandler;
        private isDevicePostureEnabledHandler _ptrisDevicePostureEnabledHandler;
        private isSeamlessZtnaSsoEnabledHandler _ptrisSeamlessZtnaSsoEnabledHandler;
        private isCwaToSraIpcEnabledHandler _ptrisCwaToSraIpcEnabledHandler;
        private isCwaToSraCloudStoreEnabledHandler _ptrisCwaToSraCloudStoreEnabledHandler;
        private isCommonGacsLibraryFlowEnabledHandler _ptrisCommonGacsLibraryFlowEnabledHandler;     
        private isHTTPRedirectionEnabledHandler _ptrisHTTPRedirectionEnabledHandler;
        private isUserAgentControllerEnabledHandler _ptrisUserAgentControllerEnabledHandler;
        private isTokenStoringEnabledHandler _ptrisTokenStoringEnabledHandler;
        /// <summary>
        /// Stored delegate for the string lookup that getFeatureFlagStringValue calls.
        /// </summary>
        private getFeatureFlagStringValueHandler _ptrgetFeatureFlagStringValueHandler;
        /// <summary>
        /// Stored delegate for the integer lookup that getFeatureFlagDwordValue calls.
        /// </summary>
        private getFeatureFlagDwordValueHandler _ptrgetFeatureFlagDwordValueHandler;
        /// <summary>
        /// Holds the single instance. GetFeatureFlagHelper fills it on first use and returns the
        /// same object on every later call.
        /// </summary>
        private static FeatureFlagDotNetHelper _ClassInstance = null;
        private isConfigAccountFromSelfServiceEnabledHandler _ptrisConfigAccountFromSelfServiceEnabledHandler;
        private GetUpdaterChannelingConfigHandler _ptrGetUpdaterChannelingConfigHandler;
        private isSoftwareRenderingEnabledforSelfServiceHandler _ptrisSoftwareRenderingEnabledforSelfServiceHandler;
        private isAnalyticsBufferingEnabledHandler _ptrisAnalyticsBufferingEnabledHandler;
        private isAccountMigrationEnabledHandler _ptrisAccountMigrationEnabledHandler;
        private isEdgeWebviewEnabledHandler _ptrisEdgeWebviewEnabledHandler;
        private isSilentAutoUpdateEnabledHandler _ptrisSilentAutoUpdateEnabledHandler;
        private isOverLayGreyScreenRemovalEnabledHandler _ptrisOverLayGreyScreenRemovalEnabledHandler;
        private isJumpListSupportEnabledHandler _ptrisJumpListSupportEnabledHandler;
        private isStartMenuActionsSupportEnabledHandler _ptrisStartMenuActionsSupportEnabledHandler;
        private isReconnectionPromptEnabledHandler _ptrisReconnectionPromptEnabledHandler;
        private isNewLaunchExpEnabledHandler _ptrisNewLaunchExpEnabledHandler;
        private isPerformanceInstrumentationEnabledHandler _ptrisPerformanceInstrumentationEnabledHandler;
        private isAppProtectionAntiDllInjectionEnabledHandler _ptrisAppProtectionAntiDllInjectionEnabledHandler;
        private isAppProtectionHealthCheckerEnabledHandler _ptrisAppProtectionHealthCheckerEnabledHandler;
        private isAppProtectionEventsToDirectorEnabledHandler _ptrisAppProtectionEventsToDirectorEnabledHandler;
        /// <summary>
        /// Stored delegate for the batch plugin query that GetPluginsFeatureFlagStatus calls. Its
        /// export name differs from the method name; see the lookup during initialisation.
        /// </summary>
        private GetPluginsFeatureFlagStatusHandler _ptrGetPluginsFeatureFlagStatusHandler;
        private isQuickDesktopLaunchEnabledHandler _ptrisQuickDesktopLaunchEnabledHandler;
        private GetSelectedUpdaterChannelFromLDHandler _ptrGetSelectedUpdaterChannelFromLDHandler;
        private isLaunchCEBFromWSUIEnabledHandler _ptrisLaunchCEBFromWSUIEnabledHandler;
        private isDesktopViewerPowerSavingEnabledHandler _ptrisDesktopViewerPowerSavingEnabledHandler;
        private isNewLaunchExperienceForSFEnabledHandler _ptrisNewLaunchExperienceForSFEnabledHandler;
        private isCompressedGroupsEnabledHandler _ptrisCompressedGroupsEnabledHandler;
        private isDesktopShortcutsViaWSUIEnabledHandler _ptrisDesktopShortcutsViaWSUIEnabledHandler;
        private isQuickDesktopLaunchForSFEnabledHandler _ptrisQuickDesktopLaunchForSFEnabledHandler;
        private isUnifiedAuthenticationEnabledHandler _ptrisUnifiedAuthenticationEnabledHandler;
        private isAADSSOEnabledHandler _ptrisAADSSOEnabledHandler;
        private isAuthenticatedGACSSupportEnabledHandler _ptrisAuthenticatedGACSSupportEnabledHandler;
        private isAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler _ptrisAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler;
        private isSelfServicePerfImprovementEnabledHandler _ptrisSelfServicePerfImprovementEnabledHandler;
        private isBrowserModeForCloudEnabledHandler _ptrisBrowserModeForCloudEnabledHandler;
        private isOnPremFTUPerfImprovementEnabledHandler _ptrisOnPremFTUPerfImprovementEnabledHandler;
        private isStaLeaseFallbackEnabledHandler _ptrisStaLeaseFallbackEnabledHandler;
        private isLocalAppProtectionEnabledHandler _ptrisLocalAppProtectionEnabledHandler;
        private isChromiumTabStyleEnabledHandler _ptrisChromiumTabStyleEnabledHandler;
        /// <summary>
        /// Stored delegate for the export that returns nothing, called by useCEBFeatureFlags.
        /// </summary>
        private useCEBFeatureFlagsHandler _ptruseCEBFeatureFlagsHandler;
        private isGoNativeForCloudEnabledHandler _ptrisGoNativeForCloudEnabledHandler;
        private isResumableDownloadEnabledHandler _ptrisResumableDownloadEnabledHandler;
        private isMultiStoreGACSSupportEnabledHandler _ptrisMultiStoreGACSSupportEnabledHandler;
        private isSingleStoreHybridGACSSupportEnabledHandler _ptrisSingleStoreHybridGACSSupportEnabledHandler;
        private isGacsHybridForBeEnabledHandler _ptrisGacsHybridForBeEnabledHandler;
        private isBatchingFilesForShieldEnabledHandler _ptrisBatchingFilesForShieldEnabledHandler;
        private isVisuallyReadyNotificationsEnabledHandler _ptrisVisuallyReadyNotificationsEnabledHandler;
        private isSimplifyBeaconLogicEnabledHandler _ptrisSimplifyBeaconLogicEnabledHandler;
        private isWorkspaceRestarterEnabledHandler _ptrisWorkspaceRestarterEnabledHandler;
        private isConnectionStrengthIndicatorEnabledHandler _ptrisConnectionStrengthIndicatorEnabledHandler;
        private isOfflineAvailabilityIndicatorEnabledHandler _ptrisOfflineAvailabilityIndicatorEnabledHandler;
        private isSentryForLaunchFailureEnabledHandler _ptrisSentryForLaunchFailureEnabledHandler;
        private isSentryForAmEnabledHandler _ptrisSentryForAmEnabledHandler;
        private isScheduledAutoUpdateEnabledHandler _ptrisScheduledAutoUpdateEnabledHandler;
        private isDiagnosticToolAsAdminEnabledHandler _ptrisDiagnosticToolAsAdminEnabledHandler;
        private isAutoUpdateV2EnabledHandler _ptrisAutoUpdateV2EnabledHandler;
        private isDSAuthResiliencyEnabledHandler _ptrisDSAuthResiliencyEnabledHandler;
        private isGatewayDNSCachingEnabledHandler _ptrisGatewayDNSCachingEnabledHandler;
        private isActiveUserUpdateFeatureEnabledHandler _ptrisActiveUserUpdateFeatureEnabled;
        private isSentryForKernelCrashEnabledHandler _ptrisSentryForKernelCrashEnabledHandler;
        private isSentryForClientEnabledHandler _ptrisSentryForClientEnabledHandler;
        private isUdtRetryThreadEnabledHandler _ptrisUdtRetryThreadEnabledHandler;
        private isAudioPLCEnabledHandler _ptrisAudioPLCEnabledHandler;
        private isResetSSLContextOnLogonEnabledHandler _ptrisResetSSLContextOnLogonEnabledHandler;
        private isPrinterMonitoringForClientEnabledHandler _ptrisPrinterMonitoringForClientEnabledHandler;
        private isInSessionReconnectEnabledHandler _ptrisInSessionReconnectEnabledHandler;
        private isPopSurveyEnabledHandler _ptrisPopSurveyEnabledHandler;
        private isAotLogCollectionEnabledHandler _ptrisAotLogCollectionEnabledHandler;
        private isWebLogOffSupportEnabledHandler _ptrisWebLogOffSupportEnabledHandler;
        private isUsbRestartDeviceV2EnabledHandler _ptrisUsbRestartDeviceV2EnabledHandler;
        private isNewEndPointSettingsUIEnabledHandler _ptrisNewEndPointSettingsUIEnabledHandler;

        /// <summary>
        /// Returns the install folder recorded in the registry, or an empty string. LocalMachine is
        /// checked first, and CurrentUser is tried only when the LocalMachine key does not exist at
        /// all. Registry views follow the process bitness, so a 32-bit process reads the redirected
        /// LocalMachine view.
        /// </summary>
        string GetInstallPath()
        {
            try
            {
                string strPath = "";
                // OpenSubKey returns null rather than throwing when the key is absent, which is
                // what drives the fallback branch below.
                using (Microsoft.Win32.RegistryKey keyCO = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(FeatureFlagDotNetHelper.CWARegistryLocation))
                {
                    if (keyCO != null)
                    {
                        // If the key exists but lacks the value, GetValue returns null and
                        // ToString throws. The catch then turns that into an empty string, and
                        // CurrentUser is not consulted.
                        strPath = keyCO.GetValue(CWALaunchLocation).ToString();
                    }
                    else
                    {
                        // Reached only when the LocalMachine key is absent. The same value name is
                        // read from the same subkey under the current user's hive.
                        using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(FeatureFlagDotNetHelper.CWARegistryLocation))
                        {
                            if (key != null)
                            {
                                strPath = key.GetValue(CWALaunchLocation).ToString();
                            }
                        }
                    }
                }
                // An empty result means that neither hive had the key.
                return strPath;
            }
            catch (Exception)
            {
                // Swallows registry access and null-value errors, so callers only need to test for
                // an empty string.
                return "";
            }
        }
        /// <summary>
        /// Leaves the module handle at zero so the initialiser knows no library has been loaded
        /// yet. The delegate fields keep their default null.
        /// </summary>
        private FeatureFlagDotNetHelper()
        {
            _hFeatureFlagHelper = IntPtr.Zero;
        }

        /// <summary>
        /// Maps the process architecture to the registry value name used by GetModulePath. For
        /// example, a 64-bit process on an ARM64 machine gets "ARM64", while an x86 process running
        /// under emulation on the same machine gets "X86", because ProcessArchitecture describes
        /// the process and not the operating system.
        /// </summary>
        private void GetModulePathName(out string featureFlagHelperPathName)
        {
            // Default for any architecture not matched below, including 32-bit x86 and 32-bit Arm.
            featureFlagHelperPathName = "X86";
            if (System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture == System.Runtime.InteropServices.Architecture.X64)
            {
                featureFlagHelperPathName = "X64";
            }
            else if (System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture == System.Runtime.InteropServices.Architecture.Arm64)
            {
                featureFlagHelperPathName = "ARM64";
            }
        }

        /// <summary>
        /// Reads the full library path stored under FeatureFlagHelperPath in the value named by
        /// modulePath. It uses the same LocalMachine-then-CurrentUser order as GetInstallPath, and
        /// CurrentUser is again tried only when the LocalMachine key itself is absent. On any
        /// failure it returns an empty string and writes a trace line, so the initialiser can skip
        /// LoadLibrary.
        /// </summary>
        private string GetModulePath(string modulePath)
        {
            try
            {
                string key = FeatureFlagHelperPath;
                string strModulePath = string.Empty;
                using (Microsoft.Win32.RegistryKey keyCO = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key))
                {
                    if (keyCO != null)
                    {
                        // A key that exists without the requested architecture value makes
                        // ToString throw. The catch below then logs that case and returns an empty
                        // string.
                        strModulePath = keyCO.GetValue(modulePath).ToString();
                    }
                    else
                    {
                        using (Microsoft.Win32.RegistryKey keyCU = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key))
                        {
                            if (keyCU != null)
                            {
                                strModulePath = keyCU.GetValue(modulePath).ToString();
                            }
                        }
                    }
                }
                // An empty value present in the registry is reported the same way as an unreadable
                // one.
                if (string.IsNullOrEmpty(strModulePath))
                {
                    System.Diagnostics.Trace.WriteLine("ERROR: Couldn't read FeatureFlagHelper dll registry path");
                }
                return strModulePath;
            }
            catch
            {
                System.Diagnostics.Trace.WriteLine("ERROR: Couldn't read FeatureFlagHelper dll registry path due to exception");
                return string.Empty;
            }
        }

        /// <summary>
        /// Loads the helper library and binds the delegates. It returns true when the listed
        /// delegates are already bound or when this pass binds them. If any checked export is
        /// absent, no delegate is assigned by this pass and false is returned, although the library
        /// handle stays loaded. Every public query then keeps returning its fallback.
        /// </summary>
        private bool IntializeFeatureFlagLibrary(string path)
        {

            // Fast path for repeated Init calls. When the handle and the delegates named here are
            // already set, nothing is loaded or resolved again. A handle that is set while the
            // delegates are still null, left by a previous failed pass, falls through and retries
            // the load.
            if (_hFeatureFlagHelper != IntPtr.Zero && _ptrisFeatureEnabledHandler != null &&
                _ptrisAuthmanLiteEnabledHandler != null && _ptrisLongLivedTokenEnabledHandler != null &&
                _ptrisConnectionLeaseEnabledHandler != null && _ptrgetFeatureFlagStringValueHandler != null && _ptrgetFeatureFlagDwordValueHandler != null
                && _ptrisSentryCrashReportingEnabledHandler != null && _ptrisIcaFileInMemoryEnabledHandler != null && _ptrisSendNetworkInfoToCASEnabledHandler != null
                && _ptrisDevicePostureEnabledHandler != null
                && _ptrisSeamlessZtnaSsoEnabledHandler != null && _ptrisCwaToSraIpcEnabledHandler != null && _ptrisCwaToSraCloudStoreEnabledHandler != null && _ptrisCommonGacsLibraryFlowEnabledHandler != null
                && _ptrisHTTPRedirectionEnabledHandler != null && _ptrisUserAgentControllerEnabledHandler != null
                && _ptrisTokenStoringEnabledHandler != null
                && _ptrisConfigAccountFromSelfServiceEnabledHandler != null  && _ptrGetUpdaterChannelingConfigHandler != null
                && _ptrisSoftwareRenderingEnabledforSelfServiceHandler != null && _ptrisEdgeWebviewEnabledHandler != null && _ptrisAnalyticsBufferingEnabledHandler != null
                && _ptrisAccountMigrationEnabledHandler != null && _ptrisOverLayGreyScreenRemovalEnabledHandler != null && _ptrisSilentAutoUpdateEnabledHandler != null
                && _ptrisJumpListSupportEnabledHandler != null && _ptrisStartMenuActionsSupportEnabledHandler != null
                && _ptrisReconnectionPromptEnabledHandler != null && _ptrisNewLaunchExpEnabledHandler != null
                && _ptrisPerformanceInstrumentationEnabledHandler != null
                && _ptrisAppProtectionAntiDllInjectionEnabledHandler != null && _ptrisAppProtectionHealthCheckerEnabledHandler != null
                && _ptrisAppProtectionEventsToDirectorEnabledHandler != null
                && _ptrGetPluginsFeatureFlagStatusHandler != null && _ptrisQuickDesktopLaunchEnabledHandler != null &&
                _ptrGetSelectedUpdaterChannelFromLDHandler != null && _ptrisLaunchCEBFromWSUIEnabledHandler != null && _ptrisDesktopViewerPowerSavingEnabledHandler != null
                && _ptrisNewLaunchExperienceForSFEnabledHandler != null
                && _ptrisCompressedGroupsEnabledHandler != null && _ptrisDesktopShortcutsViaWSUIEnabledHandler != null
                && _ptrisQuickDesktopLaunchForSFEnabledHandler != null && _ptrisUnifiedAuthenticationEnabledHandler != null && _ptrisAADSSOEnabledHandler != null
                && _ptrisAuthenticatedGACSSupportEnabledHandler != null && _ptrisSelfServicePerfImprovementEnabledHandler != null
                && _ptrisBrowserModeForCloudEnabledHandler != null && _ptrisOnPremFTUPerfImprovementEnabledHandler != null
                && _ptrisStaLeaseFallbackEnabledHandler != null
                && _ptrisAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler != null
                && _ptrisLocalAppProtectionEnabledHandler != null && _ptruseCEBFeatureFlagsHandler != null
                && _ptrisChromiumTabStyleEnabledHandler != null && _ptrisGoNativeForCloudEnabledHandler != null
                && _ptrisResumableDownloadEnabledHandler != null && _ptrisMultiStoreGACSSupportEnabledHandler != null
                && _ptrisSingleStoreHybridGACSSupportEnabledHandler != null
                && _ptrisGacsHybridForBeEnabledHandler != null && _ptrisBatchingFilesForShieldEnabledHandler != null && _ptrisVisuallyReadyNotificationsEnabledHandler != null
                && _ptrisSimplifyBeaconLogicEnabledHandler != null && _ptrisWorkspaceRestarterEnabledHandler != null
                && _ptrisConnectionStrengthIndicatorEnabledHandler != null && _ptrisSentryForLaunchFailureEnabledHandler != null
                && _ptrisSentryForAmEnabledHandler != null && _ptrisScheduledAutoUpdateEnabledHandler != null && _ptrisDiagnosticToolAsAdminEnabledHandler != null
                && _ptrisAutoUpdateV2EnabledHandler != null && _ptrisDSAuthResiliencyEnabledHandler != null && _ptrisActiveUserUpdateFeatureEnabled != null
                && _ptrisGatewayDNSCachingEnabledHandler != null && _ptrisSentryForKernelCrashEnabledHandler != null && _ptrisSentryForClientEnabledHandler != null
                && _ptrisUdtRetryThreadEnabledHandler != null && _ptrisAudioPLCEnabledHandler != null && _ptrisPrinterMonitoringForClientEnabledHandler != null
                && _ptrisResetSSLContextOnLogonEnabledHandler != null && _ptrisInSessionReconnectEnabledHandler != null && _ptrisPopSurveyEnabledHandler != null
                && _ptrisAotLogCollectionEnabledHandler != null && _ptrisWebLogOffSupportEnabledHandler != null && _ptrisNewEndPointSettingsUIEnabledHandler != null && _ptrisOfflineAvailabilityIndicatorEnabledHandler != null)
            {
                return true;
            }
            // Becomes true only at the end of the binding block. Any early exit or exception
            // leaves it false.
            bool bIsInitialized = false;
            // Everything below, including the native loads and the marshalling of function
            // pointers, runs under a catch-all. A failure therefore shows up only as a false
            // return value.
            try
            {
                //Step1: Load Feature Flag dll from RIDK path
                if (!string.IsNullOrEmpty(path))
                {
                    // Tries the caller's folder first. On failure LoadLibrary returns zero, which
                    // sends control into the registry fallback below.
                    _hFeatureFlagHelper = LoadLibrary(System.IO.Path.Combine(path, FeatureFlagDotNetHelper.FeatureFlagHelperDLL));
                }
                //Step2: Load Feature Flag dll from registry
                if (string.IsNullOrEmpty(path) || _hFeatureFlagHelper == IntPtr.Zero)
                {
                    // Runs when no folder was given or the folder load failed. With an empty path
                    // the load happens here even if an earlier Init had already stored a handle,
                    // and that stored handle is then overwritten.
                    string featureFlagHelperPathName = string.Empty;
                    GetModulePathName(out featureFlagHelperPathName);
                    // An empty result means the registry held no usable path for this
                    // architecture. That case has already been traced by GetModulePath.
                    string modulePath = GetModulePath(featureFlagHelperPathName);
                    if (!string.IsNullOrEmpty(modulePath))
                    {
                        // The registry data is passed as a full file path, so no folder from Step1
                        // is involved.
                        _hFeatureFlagHelper = LoadLibrary(modulePath);
                    }
                    else
                    {
                        // The handle keeps its previous value, which is zero on a first attempt,
                        // so the lookups below are skipped and false is returned.
                        System.Diagnostics.Trace.WriteLine("ERROR: FeatureFlagHelper dll couldn't be loaded..");
                    }
                }
                // Exports are resolved only from a module that actually loaded. Otherwise every
                // delegate stays as it was.
                if (_hFeatureFlagHelper != IntPtr.Zero)
                {
                    // Each export is resolved by its exact exported name. Renaming one of these
                    // strings without a matching native export makes GetProcAddress return zero
                    // and fails the whole binding.
                    IntPtr ptrisFeatureEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isFeatureEnabled");
                    IntPtr ptrisAuthmanLiteEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAuthmanLiteEnabled");
                    IntPtr ptrisLongLivedTokenEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isLongLivedTokenEnabled");
                    IntPtr ptrisConnectionLeaseEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isConnectionLeaseEnabled");
                    IntPtr ptrisSentryCrashReportingEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSentryCrashReportingEnabled");
                    IntPtr ptrisIcaFileInMemoryEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isIcaFileInMemoryEnabled");
                    IntPtr ptrisSendNetworkInfoToCASEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSendNetworkInfoToCASEnabled");
                    IntPtr ptrisDevicePostureEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isDevicePostureEnabled");
                    IntPtr ptrisSeamlessZtnaSsoEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSeamlessZtnaSsoEnabled");
                    IntPtr ptrisCwaToSraIpcEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isCwaToSraIpcEnabled");
                    IntPtr ptrisCwaToSraCloudStoreEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isCwaToSraCloudStoreEnabled");
                    IntPtr ptrisCommonGacsLibraryFlowEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isCommonGacsLibraryFlowEnabled");
                    IntPtr ptrisHTTPRedirectionEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isHTTPRedirectionEnabled");
                    IntPtr ptrisUserAgentControllerEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isUserAgentControllerEnabled");
                    IntPtr ptrisTokenStoringEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isTokenStoringEnabled");
                    // The string and integer lookups are resolved here too, but they are later
                    // cast to their own delegate shapes rather than the parameterless boolean
                    // shape.
                    IntPtr ptrgetFeatureFlagStringValueHandler = GetProcAddress(_hFeatureFlagHelper, "getFeatureFlagStringValue");
                    IntPtr ptrgetFeatureFlagDwordValueHandler = GetProcAddress(_hFeatureFlagHelper, "getFeatureFlagDwordValue");
                    IntPtr ptrisConfigAccountFromSelfServiceEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isConfigAccountFromSelfServiceEnabled");
                    IntPtr ptrGetUpdaterChannelingConfigHandler = GetProcAddress(_hFeatureFlagHelper, "GetUpdaterChannelingConfig");
                    IntPtr ptrisSoftwareRenderingEnabledforSelfServiceHandler = GetProcAddress(_hFeatureFlagHelper, "isSoftwareRenderingEnabledforSelfService");
                    IntPtr ptrisAnalyticsBufferingEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAnalyticsBufferingEnabled");
                    IntPtr ptrisAccountMigrationEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAccountMigrationEnabled");
                    IntPtr ptrisEdgeWebviewEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isEdgeWebviewEnabled");
                    IntPtr ptrisSilentAutoUpdateEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSilentAutoUpdateEnabled");
                    IntPtr ptrisOverLayGreyScreenRemovalEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isOverLayGreyScreenRemovalEnabled");
                    IntPtr ptrisJumpListSupportEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isJumpListSupportEnabled");
                    IntPtr ptrisStartMenuActionsSupportEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isStartMenuActionsSupportEnabled");
                    IntPtr ptrisReconnectionPromptEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isReconnectionPromptEnabled");
                    IntPtr ptrisNewLaunchExpEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isNewLaunchExpEnabled");
                    IntPtr ptrisPerformanceInstrumentationEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isPerformanceInstrumentationEnabled");
                    IntPtr ptrisAppProtectionAntiDllInjectionEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAppProtectionAntiDllInjectionEnabled");
                    IntPtr ptrisAppProtectionHealthCheckerEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAppProtectionHealthCheckerEnabled");
                    IntPtr ptrisAppProtectionEventsToDirectorEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAppProtectionEventsToDirectorEnabled");
                    // This export name carries a suffix that the managed method name lacks, so it
                    // must be kept in sync with the native side and not derived from the method
                    // name.
                    IntPtr ptrGetPluginsFeatureFlagStatusHandler = GetProcAddress(_hFeatureFlagHelper, "getPluginsFeatureFlagStatusForCsharp");
                    IntPtr ptrisQuickDesktopLaunchEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isQuickDesktopLaunchEnabled");
                    IntPtr ptrGetSelectedUpdaterChannelFromLDHandler = GetProcAddress(_hFeatureFlagHelper, "GetSelectedUpdaterChannelFromLD");
                    IntPtr ptrisLaunchCEBFromWSUIEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isLaunchCEBFromWSUIEnabled");
                    IntPtr ptrisDesktopViewerPowerSavingEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isDesktopViewerPowerSavingEnabled");
                    IntPtr ptrisNewLaunchExperienceForSFEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isNewLaunchExperienceForSFEnabled");
                    IntPtr ptrisCompressedGroupsEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isCompressedGroupsEnabled");
                    IntPtr ptrisDesktopShortcutsViaWSUIEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isDesktopShortcutsViaWSUIEnabled");
                    IntPtr ptrisQuickDesktopLaunchForSFEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isQuickDesktopLaunchForSFEnabled");
                    IntPtr ptrisUnifiedAuthenticationEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isUnifiedAuthenticationEnabled");
                    IntPtr ptrisAADSSOEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAADSSOEnabled");
                    IntPtr ptrisAuthenticatedGACSSupportEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAuthenticatedGACSSupportEnabled");
                    IntPtr ptrisAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAuthenticatedGACSSupportForOnPremPostAuthEnabled");
                    IntPtr ptrisSelfServicePerfImprovementEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSelfServicePerfImprovementEnabled");
                    IntPtr ptrisBrowserModeForCloudEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isBrowserModeForCloudEnabled");
                    IntPtr ptrisOnPremFTUPerfImprovementEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isOnPremFTUPerfImprovementEnabled");
                    IntPtr ptrisStaLeaseFallbackEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isStaLeaseFallbackEnabled");
                    IntPtr ptrisLocalAppProtectionEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isLocalAppProtectionEnabled");
                    IntPtr ptrisChromiumTabStyleEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isChromiumTabStyleEnabled");
                    // The export that returns nothing. Its pointer is still checked for zero like
                    // the others.
                    IntPtr ptruseCEBFeatureFlagsHandler = GetProcAddress(_hFeatureFlagHelper, "useCEBFeatureFlags");
                    IntPtr ptrisGoNativeForCloudEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isGoNativeForCloudEnabled");
                    IntPtr ptrisResumableDownloadEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isResumableDownloadEnabled");
                    IntPtr ptrisMultiStoreGACSSupportEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isMultiStoreGACSSupportEnabled");
                    IntPtr ptrisSingleStoreHybridGACSSupportEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSingleStoreHybridGACSSupportEnabled");
                    IntPtr ptrisGacsHybridForBeEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isGacsHybridForBeEnabled");
                    IntPtr ptrisBatchingFilesForShieldEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isBatchingFilesForShieldEnabled");
                    IntPtr ptrisVisuallyReadyNotificationsEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isVisuallyReadyNotificationsEnabled");
                    IntPtr ptrisSimplifyBeaconLogicEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSimplifyBeaconLogicEnabled");
                    IntPtr ptrisWorkspaceRestarterEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isWorkspaceRestarterEnabled");
                    IntPtr ptrisConnectionStrengthIndicatorEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isConnectionStrengthIndicatorEnabled");
                    IntPtr ptrisOfflineAvailabilityIndicatorEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isOfflineAvailabilityIndicatorEnabled");
                    IntPtr ptrisSentryForLaunchFailureEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSentryForLaunchFailureEnabled");
                    IntPtr ptrisSentryForAmEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSentryForAmEnabled");
                    IntPtr ptrisScheduledAutoUpdateEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isScheduledAutoUpdateEnabled");
                    IntPtr ptrisDiagnosticToolAsAdminEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isDiagnosticToolAsAdminEnabled");
                    IntPtr ptrisAutoUpdateV2EnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAutoUpdateV2Enabled");
                    IntPtr ptrisDSAuthResiliencyEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isDSAuthResiliencyEnabled");
                    IntPtr ptrisGatewayDNSCachingEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isGatewayDNSCachingEnabled");
                    IntPtr ptrisActiveUserUpdateFeatureEnabled = GetProcAddress(_hFeatureFlagHelper, "isActiveUserUpdateFeatureEnabled");
                    IntPtr ptrisSentryForKernelCrashEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSentryForKernelCrashEnabled");
                    IntPtr ptrisSentryForClientEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isSentryForClientEnabled");
                    IntPtr ptrisUdtRetryThreadEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isUdtRetryThreadEnabled");
                    IntPtr ptrisAudioPLCEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAudioPLCEnabled");
                    IntPtr ptrisResetSSLContextOnLogonEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isResetSSLContextOnLogonEnabled");
                    IntPtr ptrisPrinterMonitoringForClientEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isPrinterMonitoringForClientEnabled");
                    IntPtr ptrisInSessionReconnectEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isInSessionReconnectEnabled");
                    IntPtr ptrisPopSurveyEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isPopSurveyEnabled");
                    IntPtr ptrisAotLogCollectionEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isAotLogCollectionEnabled");
                    IntPtr ptrisWebLogOffSupportEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isWebLogOffSupportEnabled");
                    IntPtr ptrisUsbRestartDeviceV2EnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isUsbRestartDeviceV2Enabled");
                    IntPtr ptrisNewEndPointSettingsUIEnabledHandler = GetProcAddress(_hFeatureFlagHelper, "isNewEndPointSettingsUIEnabled");

                    // Every lookup named here must be non-zero before any delegate is created. For
                    // example, a helper library that lacks only isPopSurveyEnabled binds nothing,
                    // and even isFeatureEnabled then returns its fallback. Adding a new export
                    // means adding its pointer here, in the fast-path test and in the assignments
                    // below.
                    if ((ptrisFeatureEnabledHandler != IntPtr.Zero) && (ptrgetFeatureFlagStringValueHandler != IntPtr.Zero) && (ptrgetFeatureFlagDwordValueHandler != IntPtr.Zero) && (ptrisAuthmanLiteEnabledHandler != IntPtr.Zero) && (ptrisLongLivedTokenEnabledHandler != IntPtr.Zero) && (ptrisConnectionLeaseEnabledHandler != IntPtr.Zero) &&
                    (ptrisSentryCrashReportingEnabledHandler != IntPtr.Zero) && (ptrisIcaFileInMemoryEnabledHandler != IntPtr.Zero) && ptrisSendNetworkInfoToCASEnabledHandler != IntPtr.Zero
                    && ptrisDevicePostureEnabledHandler != IntPtr.Zero
                    && ptrisSeamlessZtnaSsoEnabledHandler != IntPtr.Zero && ptrisCwaToSraIpcEnabledHandler != IntPtr.Zero && ptrisCwaToSraCloudStoreEnabledHandler != IntPtr.Zero
                    && ptrisCommonGacsLibraryFlowEnabledHandler != IntPtr.Zero
                        && ptrisHTTPRedirectionEnabledHandler != IntPtr.Zero && ptrisUserAgentControllerEnabledHandler != IntPtr.Zero
                        && ptrisTokenStoringEnabledHandler != IntPtr.Zero
                        && ptrisConfigAccountFromSelfServiceEnabledHandler != IntPtr.Zero && ptrGetUpdaterChannelingConfigHandler != IntPtr.Zero
                        && ptrisSoftwareRenderingEnabledforSelfServiceHandler != IntPtr.Zero  && ptrisEdgeWebviewEnabledHandler != IntPtr.Zero
                        && ptrisAnalyticsBufferingEnabledHandler != IntPtr.Zero && ptrisAccountMigrationEnabledHandler != IntPtr.Zero && ptrisSilentAutoUpdateEnabledHandler != IntPtr.Zero
                        && ptrisOverLayGreyScreenRemovalEnabledHandler != IntPtr.Zero && ptrisJumpListSupportEnabledHandler != IntPtr.Zero && ptrisStartMenuActionsSupportEnabledHandler != IntPtr.Zero
                        && ptrisReconnectionPromptEnabledHandler != IntPtr.Zero && ptrisNewLaunchExpEnabledHandler != IntPtr.Zero && ptrisPerformanceInstrumentationEnabledHandler != IntPtr.Zero
                        && ptrisAppProtectionAntiDllInjectionEnabledHandler != IntPtr.Zero && ptrisAppProtectionHealthCheckerEnabledHandler != IntPtr.Zero
                        && ptrisAppProtectionEventsToDirectorEnabledHandler != IntPtr.Zero
                        && ptrGetPluginsFeatureFlagStatusHandler != IntPtr.Zero && ptrisQuickDesktopLaunchEnabledHandler != IntPtr.Zero
                        && ptrGetSelectedUpdaterChannelFromLDHandler != IntPtr.Zero && ptrisLaunchCEBFromWSUIEnabledHandler != IntPtr.Zero && ptrisDesktopViewerPowerSavingEnabledHandler != IntPtr.Zero
                        && ptrisNewLaunchExperienceForSFEnabledHandler != IntPtr.Zero
                        && ptrisCompressedGroupsEnabledHandler != IntPtr.Zero && ptrisDesktopShortcutsViaWSUIEnabledHandler != IntPtr.Zero
                        && ptrisQuickDesktopLaunchForSFEnabledHandler != IntPtr.Zero && ptrisUnifiedAuthenticationEnabledHandler != IntPtr.Zero && ptrisAADSSOEnabledHandler != IntPtr.Zero
                        && ptrisAuthenticatedGACSSupportEnabledHandler != IntPtr.Zero && ptrisSelfServicePerfImprovementEnabledHandler != IntPtr.Zero
                        && ptrisBrowserModeForCloudEnabledHandler != IntPtr.Zero && ptrisOnPremFTUPerfImprovementEnabledHandler != IntPtr.Zero
                        && ptrisStaLeaseFallbackEnabledHandler != IntPtr.Zero
                        && ptrisAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler != IntPtr.Zero
                        && ptrisLocalAppProtectionEnabledHandler != IntPtr.Zero && ptruseCEBFeatureFlagsHandler != IntPtr.Zero
                        && ptrisChromiumTabStyleEnabledHandler != IntPtr.Zero && ptrisGoNativeForCloudEnabledHandler != IntPtr.Zero
                        && ptrisResumableDownloadEnabledHandler != IntPtr.Zero && ptrisMultiStoreGACSSupportEnabledHandler != IntPtr.Zero
                        && ptrisSingleStoreHybridGACSSupportEnabledHandler != IntPtr.Zero
                        && ptrisGacsHybridForBeEnabledHandler != IntPtr.Zero && ptrisBatchingFilesForShieldEnabledHandler != IntPtr.Zero && ptrisVisuallyReadyNotificationsEnabledHandler != IntPtr.Zero
                        && ptrisSimplifyBeaconLogicEnabledHandler != IntPtr.Zero && ptrisWorkspaceRestarterEnabledHandler != IntPtr.Zero
                        && ptrisConnectionStrengthIndicatorEnabledHandler != IntPtr.Zero && ptrisSentryForLaunchFailureEnabledHandler != IntPtr.Zero
                        && ptrisSentryForAmEnabledHandler != IntPtr.Zero && ptrisScheduledAutoUpdateEnabledHandler != IntPtr.Zero && ptrisDiagnosticToolAsAdminEnabledHandler != IntPtr.Zero
                        && ptrisAutoUpdateV2EnabledHandler != IntPtr.Zero && ptrisDSAuthResiliencyEnabledHandler != IntPtr.Zero && ptrisActiveUserUpdateFeatureEnabled != IntPtr.Zero
                        && ptrisGatewayDNSCachingEnabledHandler != IntPtr.Zero && ptrisSentryForKernelCrashEnabledHandler != IntPtr.Zero && ptrisSentryForClientEnabledHandler != IntPtr.Zero
                        && ptrisUdtRetryThreadEnabledHandler != IntPtr.Zero && ptrisAudioPLCEnabledHandler != IntPtr.Zero && ptrisPrinterMonitoringForClientEnabledHandler != IntPtr.Zero
                        && ptrisResetSSLContextOnLogonEnabledHandler != IntPtr.Zero && ptrisInSessionReconnectEnabledHandler != IntPtr.Zero && ptrisPopSurveyEnabledHandler != IntPtr.Zero
                        && ptrisAotLogCollectionEnabledHandler != IntPtr.Zero && ptrisWebLogOffSupportEnabledHandler != IntPtr.Zero && ptrisUsbRestartDeviceV2EnabledHandler != IntPtr.Zero && ptrisNewEndPointSettingsUIEnabledHandler != IntPtr.Zero && ptrisOfflineAvailabilityIndicatorEnabledHandler != IntPtr.Zero)
                    {
                        // GetDelegateForFunctionPointer wraps the raw address in a managed
                        // delegate whose Invoke marshals arguments according to the delegate
                        // type's attributes. The delegate type must therefore match the native
                        // signature exactly, or the call corrupts arguments or the stack.
                        _ptrisFeatureEnabledHandler = (isFeatureEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(
                            ptrisFeatureEnabledHandler,
                            typeof(isFeatureEnabledHandler));
                        _ptrisAuthmanLiteEnabledHandler = (isAuthmanLiteEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAuthmanLiteEnabledHandler, typeof(isAuthmanLiteEnabledHandler));
                        _ptrisLongLivedTokenEnabledHandler = (isLongLivedTokenEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisLongLivedTokenEnabledHandler, typeof(isLongLivedTokenEnabledHandler));
                        _ptrisConnectionLeaseEnabledHandler = (isConnectionLeaseEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisConnectionLeaseEnabledHandler, typeof(isConnectionLeaseEnabledHandler));
                        _ptrisSentryCrashReportingEnabledHandler = (isSentryCrashReportingEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSentryCrashReportingEnabledHandler, typeof(isSentryCrashReportingEnabledHandler));
                        _ptrisIcaFileInMemoryEnabledHandler = (isIcaFileInMemoryEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisIcaFileInMemoryEnabledHandler, typeof(isIcaFileInMemoryEnabledHandler));
                        _ptrisSendNetworkInfoToCASEnabledHandler = (isSendNetworkInfoToCASEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSendNetworkInfoToCASEnabledHandler, typeof(isSendNetworkInfoToCASEnabledHandler));
                        _ptrisDevicePostureEnabledHandler = (isDevicePostureEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisDevicePostureEnabledHandler, typeof(isDevicePostureEnabledHandler));
                        _ptrisSeamlessZtnaSsoEnabledHandler = (isSeamlessZtnaSsoEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSeamlessZtnaSsoEnabledHandler, typeof(isSeamlessZtnaSsoEnabledHandler));
                        _ptrisCwaToSraIpcEnabledHandler = (isCwaToSraIpcEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisCwaToSraIpcEnabledHandler, typeof(isCwaToSraIpcEnabledHandler));
                        _ptrisCwaToSraCloudStoreEnabledHandler = (isCwaToSraCloudStoreEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisCwaToSraCloudStoreEnabledHandler, typeof(isCwaToSraCloudStoreEnabledHandler));
                        _ptrisCommonGacsLibraryFlowEnabledHandler = (isCommonGacsLibraryFlowEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisCommonGacsLibraryFlowEnabledHandler, typeof(isCommonGacsLibraryFlowEnabledHandler));
                        _ptrisHTTPRedirectionEnabledHandler = (isHTTPRedirectionEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisHTTPRedirectionEnabledHandler, typeof(isHTTPRedirectionEnabledHandler));
                        _ptrisUserAgentControllerEnabledHandler = (isUserAgentControllerEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisUserAgentControllerEnabledHandler, typeof(isUserAgentControllerEnabledHandler));
                        _ptrisTokenStoringEnabledHandler = (isTokenStoringEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisTokenStoringEnabledHandler, typeof(isTokenStoringEnabledHandler));
                        _ptrgetFeatureFlagStringValueHandler = (getFeatureFlagStringValueHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrgetFeatureFlagStringValueHandler, typeof(getFeatureFlagStringValueHandler));
                        _ptrgetFeatureFlagDwordValueHandler = (getFeatureFlagDwordValueHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrgetFeatureFlagDwordValueHandler, typeof(getFeatureFlagDwordValueHandler));
                        _ptrisConfigAccountFromSelfServiceEnabledHandler = (isConfigAccountFromSelfServiceEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisConfigAccountFromSelfServiceEnabledHandler, typeof(isConfigAccountFromSelfServiceEnabledHandler));
                        _ptrGetUpdaterChannelingConfigHandler = (GetUpdaterChannelingConfigHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrGetUpdaterChannelingConfigHandler, typeof(GetUpdaterChannelingConfigHandler));
                        _ptrisSoftwareRenderingEnabledforSelfServiceHandler = (isSoftwareRenderingEnabledforSelfServiceHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSoftwareRenderingEnabledforSelfServiceHandler, typeof(isSoftwareRenderingEnabledforSelfServiceHandler));
                        _ptrisAnalyticsBufferingEnabledHandler = (isAnalyticsBufferingEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAnalyticsBufferingEnabledHandler, typeof(isAnalyticsBufferingEnabledHandler));
                        _ptrisAccountMigrationEnabledHandler = (isAccountMigrationEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAccountMigrationEnabledHandler, typeof(isAccountMigrationEnabledHandler));
                        _ptrisEdgeWebviewEnabledHandler = (isEdgeWebviewEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisEdgeWebviewEnabledHandler, typeof(isEdgeWebviewEnabledHandler));
                        _ptrisSilentAutoUpdateEnabledHandler = (isSilentAutoUpdateEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSilentAutoUpdateEnabledHandler, typeof(isSilentAutoUpdateEnabledHandler));
                        _ptrisOverLayGreyScreenRemovalEnabledHandler = (isOverLayGreyScreenRemovalEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisOverLayGreyScreenRemovalEnabledHandler, typeof(isOverLayGreyScreenRemovalEnabledHandler));
                        _ptrisJumpListSupportEnabledHandler = (isJumpListSupportEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisJumpListSupportEnabledHandler, typeof(isJumpListSupportEnabledHandler));
                        _ptrisStartMenuActionsSupportEnabledHandler = (isStartMenuActionsSupportEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisStartMenuActionsSupportEnabledHandler, typeof(isStartMenuActionsSupportEnabledHandler));
                        _ptrisReconnectionPromptEnabledHandler = (isReconnectionPromptEnabledHandler) System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisReconnectionPromptEnabledHandler, typeof(isReconnectionPromptEnabledHandler));
                        _ptrisNewLaunchExpEnabledHandler = (isNewLaunchExpEnabledHandler) System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisNewLaunchExpEnabledHandler, typeof(isNewLaunchExpEnabledHandler));
                        _ptrisPerformanceInstrumentationEnabledHandler = (isPerformanceInstrumentationEnabledHandler) System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisPerformanceInstrumentationEnabledHandler, typeof (isPerformanceInstrumentationEnabledHandler));
                        _ptrisAppProtectionAntiDllInjectionEnabledHandler = (isAppProtectionAntiDllInjectionEnabledHandler) System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAppProtectionAntiDllInjectionEnabledHandler, typeof (isAppProtectionAntiDllInjectionEnabledHandler));
                        _ptrisAppProtectionHealthCheckerEnabledHandler = (isAppProtectionHealthCheckerEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAppProtectionHealthCheckerEnabledHandler, typeof(isAppProtectionHealthCheckerEnabledHandler));
                        _ptrisAppProtectionEventsToDirectorEnabledHandler = (isAppProtectionEventsToDirectorEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAppProtectionEventsToDirectorEnabledHandler, typeof(isAppProtectionEventsToDirectorEnabledHandler));
                        _ptrGetPluginsFeatureFlagStatusHandler = (GetPluginsFeatureFlagStatusHandler) System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrGetPluginsFeatureFlagStatusHandler, typeof(GetPluginsFeatureFlagStatusHandler));
                        _ptrisQuickDesktopLaunchEnabledHandler = (isQuickDesktopLaunchEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisQuickDesktopLaunchEnabledHandler, typeof(isQuickDesktopLaunchEnabledHandler));
                        _ptrGetSelectedUpdaterChannelFromLDHandler = (GetSelectedUpdaterChannelFromLDHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrGetSelectedUpdaterChannelFromLDHandler, typeof(GetSelectedUpdaterChannelFromLDHandler));
                        _ptrisLaunchCEBFromWSUIEnabledHandler = (isLaunchCEBFromWSUIEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisLaunchCEBFromWSUIEnabledHandler, typeof(isLaunchCEBFromWSUIEnabledHandler));
                        _ptrisDesktopViewerPowerSavingEnabledHandler = (isDesktopViewerPowerSavingEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisDesktopViewerPowerSavingEnabledHandler, typeof(isDesktopViewerPowerSavingEnabledHandler));
                        _ptrisNewLaunchExperienceForSFEnabledHandler = (isNewLaunchExperienceForSFEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisNewLaunchExperienceForSFEnabledHandler, typeof(isNewLaunchExperienceForSFEnabledHandler));
                        _ptrisCompressedGroupsEnabledHandler = (isCompressedGroupsEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisCompressedGroupsEnabledHandler, typeof(isCompressedGroupsEnabledHandler));
                        _ptrisDesktopShortcutsViaWSUIEnabledHandler = (isDesktopShortcutsViaWSUIEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisDesktopShortcutsViaWSUIEnabledHandler, typeof(isDesktopShortcutsViaWSUIEnabledHandler));
                        _ptrisQuickDesktopLaunchForSFEnabledHandler = (isQuickDesktopLaunchForSFEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisQuickDesktopLaunchForSFEnabledHandler, typeof(isQuickDesktopLaunchForSFEnabledHandler));
                        _ptrisUnifiedAuthenticationEnabledHandler = (isUnifiedAuthenticationEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisUnifiedAuthenticationEnabledHandler, typeof(isUnifiedAuthenticationEnabledHandler));
                        _ptrisAADSSOEnabledHandler = (isAADSSOEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAADSSOEnabledHandler, typeof(isAADSSOEnabledHandler));
                        _ptrisAuthenticatedGACSSupportEnabledHandler = (isAuthenticatedGACSSupportEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAuthenticatedGACSSupportEnabledHandler, typeof(isAuthenticatedGACSSupportEnabledHandler));
                        _ptrisAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler = (isAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler, typeof(isAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler));
                        _ptrisSelfServicePerfImprovementEnabledHandler = (isSelfServicePerfImprovementEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSelfServicePerfImprovementEnabledHandler, typeof(isSelfServicePerfImprovementEnabledHandler));
                        _ptrisBrowserModeForCloudEnabledHandler = (isBrowserModeForCloudEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisBrowserModeForCloudEnabledHandler, typeof(isBrowserModeForCloudEnabledHandler));
                        _ptrisOnPremFTUPerfImprovementEnabledHandler = (isOnPremFTUPerfImprovementEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisOnPremFTUPerfImprovementEnabledHandler, typeof(isOnPremFTUPerfImprovementEnabledHandler));
                        _ptrisStaLeaseFallbackEnabledHandler = (isStaLeaseFallbackEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisStaLeaseFallbackEnabledHandler, typeof(isStaLeaseFallbackEnabledHandler));
                        _ptrisLocalAppProtectionEnabledHandler = (isLocalAppProtectionEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisLocalAppProtectionEnabledHandler, typeof(isLocalAppProtectionEnabledHandler));
                        _ptrisChromiumTabStyleEnabledHandler = (isChromiumTabStyleEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisChromiumTabStyleEnabledHandler, typeof(isChromiumTabStyleEnabledHandler));
                        _ptruseCEBFeatureFlagsHandler = (useCEBFeatureFlagsHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptruseCEBFeatureFlagsHandler, typeof(useCEBFeatureFlagsHandler));
                        _ptrisGoNativeForCloudEnabledHandler = (isGoNativeForCloudEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisGoNativeForCloudEnabledHandler, typeof(isGoNativeForCloudEnabledHandler));
                        _ptrisResumableDownloadEnabledHandler = (isResumableDownloadEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisResumableDownloadEnabledHandler, typeof(isResumableDownloadEnabledHandler));
                        _ptrisMultiStoreGACSSupportEnabledHandler = (isMultiStoreGACSSupportEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisMultiStoreGACSSupportEnabledHandler, typeof(isMultiStoreGACSSupportEnabledHandler));
                        _ptrisSingleStoreHybridGACSSupportEnabledHandler = (isSingleStoreHybridGACSSupportEnabledHandler) System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSingleStoreHybridGACSSupportEnabledHandler, typeof (isSingleStoreHybridGACSSupportEnabledHandler));
                        _ptrisGacsHybridForBeEnabledHandler = (isGacsHybridForBeEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisGacsHybridForBeEnabledHandler, typeof(isGacsHybridForBeEnabledHandler));
                        _ptrisBatchingFilesForShieldEnabledHandler = (isBatchingFilesForShieldEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisBatchingFilesForShieldEnabledHandler, typeof(isBatchingFilesForShieldEnabledHandler));
                        _ptrisVisuallyReadyNotificationsEnabledHandler = (isVisuallyReadyNotificationsEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisVisuallyReadyNotificationsEnabledHandler, typeof(isVisuallyReadyNotificationsEnabledHandler));
                        _ptrisSimplifyBeaconLogicEnabledHandler = (isSimplifyBeaconLogicEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSimplifyBeaconLogicEnabledHandler, typeof(isSimplifyBeaconLogicEnabledHandler));
                        _ptrisWorkspaceRestarterEnabledHandler = (isWorkspaceRestarterEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisWorkspaceRestarterEnabledHandler, typeof(isWorkspaceRestarterEnabledHandler));
                        _ptrisConnectionStrengthIndicatorEnabledHandler = (isConnectionStrengthIndicatorEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisConnectionStrengthIndicatorEnabledHandler, typeof(isConnectionStrengthIndicatorEnabledHandler));
                        _ptrisOfflineAvailabilityIndicatorEnabledHandler = (isOfflineAvailabilityIndicatorEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisOfflineAvailabilityIndicatorEnabledHandler, typeof(isOfflineAvailabilityIndicatorEnabledHandler));
                        _ptrisSentryForLaunchFailureEnabledHandler = (isSentryForLaunchFailureEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSentryForLaunchFailureEnabledHandler, typeof (isSentryForLaunchFailureEnabledHandler));
                        _ptrisSentryForAmEnabledHandler = (isSentryForAmEnabledHandler) System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSentryForAmEnabledHandler, typeof (isSentryForAmEnabledHandler));
                        _ptrisScheduledAutoUpdateEnabledHandler = (isScheduledAutoUpdateEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisScheduledAutoUpdateEnabledHandler, typeof(isScheduledAutoUpdateEnabledHandler));
                        _ptrisDiagnosticToolAsAdminEnabledHandler = (isDiagnosticToolAsAdminEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisDiagnosticToolAsAdminEnabledHandler, typeof(isDiagnosticToolAsAdminEnabledHandler));
                        _ptrisAutoUpdateV2EnabledHandler = (isAutoUpdateV2EnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAutoUpdateV2EnabledHandler, typeof(isAutoUpdateV2EnabledHandler));
                        _ptrisDSAuthResiliencyEnabledHandler = (isDSAuthResiliencyEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisDSAuthResiliencyEnabledHandler, typeof(isDSAuthResiliencyEnabledHandler));
                        _ptrisGatewayDNSCachingEnabledHandler = (isGatewayDNSCachingEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisGatewayDNSCachingEnabledHandler, typeof(isGatewayDNSCachingEnabledHandler));
                        _ptrisActiveUserUpdateFeatureEnabled = (isActiveUserUpdateFeatureEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisActiveUserUpdateFeatureEnabled, typeof(isActiveUserUpdateFeatureEnabledHandler));
                        _ptrisSentryForKernelCrashEnabledHandler = (isSentryForKernelCrashEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSentryForKernelCrashEnabledHandler, typeof(isSentryForKernelCrashEnabledHandler));
                        _ptrisSentryForClientEnabledHandler = (isSentryForClientEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisSentryForClientEnabledHandler, typeof(isSentryForClientEnabledHandler));
                        _ptrisUdtRetryThreadEnabledHandler = (isUdtRetryThreadEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisUdtRetryThreadEnabledHandler,typeof(isUdtRetryThreadEnabledHandler));
                        _ptrisAudioPLCEnabledHandler = (isAudioPLCEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAudioPLCEnabledHandler, typeof(isAudioPLCEnabledHandler));
                        _ptrisResetSSLContextOnLogonEnabledHandler = (isResetSSLContextOnLogonEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisResetSSLContextOnLogonEnabledHandler, typeof(isResetSSLContextOnLogonEnabledHandler));
                        _ptrisPrinterMonitoringForClientEnabledHandler = (isPrinterMonitoringForClientEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisPrinterMonitoringForClientEnabledHandler, typeof(isPrinterMonitoringForClientEnabledHandler));
                        _ptrisInSessionReconnectEnabledHandler = (isInSessionReconnectEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisInSessionReconnectEnabledHandler, typeof(isInSessionReconnectEnabledHandler));
                        _ptrisPopSurveyEnabledHandler = (isPopSurveyEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisPopSurveyEnabledHandler, typeof(isPopSurveyEnabledHandler));
                        _ptrisAotLogCollectionEnabledHandler = (isAotLogCollectionEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisAotLogCollectionEnabledHandler, typeof(isAotLogCollectionEnabledHandler));
                        _ptrisWebLogOffSupportEnabledHandler = (isWebLogOffSupportEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisWebLogOffSupportEnabledHandler, typeof(isWebLogOffSupportEnabledHandler));
                        _ptrisUsbRestartDeviceV2EnabledHandler = (isUsbRestartDeviceV2EnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisUsbRestartDeviceV2EnabledHandler, typeof(isUsbRestartDeviceV2EnabledHandler));
                        _ptrisNewEndPointSettingsUIEnabledHandler = (isNewEndPointSettingsUIEnabledHandler)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptrisNewEndPointSettingsUIEnabledHandler, typeof(isNewEndPointSettingsUIEnabledHandler));
                        // Set only after the last assignment. If a conversion throws partway
                        // through, the fields assigned before it stay non-null, so those queries
                        // reach the native library while the method still returns false.
                        bIsInitialized = true;
                    }
                }
            }
            catch
            {
            }
            // False covers all of these cases: no load, an absent export, or an exception. The
            // caller receives no further detail beyond the trace lines written by GetModulePath
            // and the registry branch.
            return bIsInitialized;
        }

        /// <summary>
        /// Lazily creates the one instance on first call and returns it thereafter. Creating it
        /// loads nothing; Init must still be called before queries return native values.
        /// </summary>
        public static FeatureFlagDotNetHelper GetFeatureFlagHelper()
        {
            if (_ClassInstance == null)
            {
                _ClassInstance = new FeatureFlagDotNetHelper();
            }
            return _ClassInstance;
        }
        /// <summary>
        /// Public entry point for loading. The default empty path skips the folder attempt and goes
        /// straight to the architecture-specific registry path. Calling it again after success
        /// takes the fast path and returns true without reloading.
        /// </summary>
        public bool Init(string path = "")
        {
            return IntializeFeatureFlagLibrary(path);
        }

        /// <summary>
        /// Generic boolean lookup by key. It returns false, and leaves FeatureFlagStatus exactly as
        /// the caller passed it, when the delegate is unbound or the call throws. Callers that need
        /// to know whether the native side ran should therefore set the status to a known value
        /// before calling.
        /// </summary>
        public bool isFeatureEnabled(string strFeatureKey, ref FEATURE_FLAG_STATUS FeatureFlagStatus)
        {
            bool bIsFeatureEnabled = false;
            try
            {
                if (_ptrisFeatureEnabledHandler != null)
                {
                    // The key is copied into a new StringBuilder because the delegate expects a
                    // wide-string buffer. A null key gives an empty builder, so an empty string is
                    // sent.
                    bIsFeatureEnabled = _ptrisFeatureEnabledHandler(new StringBuilder(strFeatureKey), ref FeatureFlagStatus);
                }
            }
            catch
            {
            }
            return bIsFeatureEnabled;
        }

        /// <summary>
        /// Returns true when the helper library is unbound or the call throws. A false result can
        /// only come from the native export.
        /// </summary>
        public bool isAuthmanLiteEnabled()
        {
            bool bFAStatus = true;
            try
            {
                if (_ptrisAuthmanLiteEnabledHandler != null)
                {
                    bFAStatus = _ptrisAuthmanLiteEnabledHandler();
                }
            }
            catch
            {
            }
            return bFAStatus;
        }

        /// <summary>
        /// Falls back to true, so only the native export can report this flag as off.
        /// </summary>
        public bool isLongLivedTokenEnabled()
        {
            bool bFAStatus = true;
            try
            {
                if (_ptrisLongLivedTokenEnabledHandler != null)
                {
                    bFAStatus = _ptrisLongLivedTokenEnabledHandler();
                }
            }
            catch
            {
            }
            return bFAStatus;
        }
        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isConnectionLeaseEnabled()
        {
            bool bStatus = true;
            try
            {
                if (_ptrisConnectionLeaseEnabledHandler != null)
                {
                    bStatus = _ptrisConnectionLeaseEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }
        /// <summary>
        /// Forwards the impersonation switch, false unless the caller sets it, to the native
        /// export. It falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isSentryCrashReportingEnabled(bool isProcessImpersonationNeeded = false)
        { 
            bool bStatus = true;
            try
            {
                if (_ptrisSentryCrashReportingEnabledHandler != null)
                {
                    bStatus = _ptrisSentryCrashReportingEnabledHandler(isProcessImpersonationNeeded);
                }
            }
            catch
            {
            }
            return bStatus;
        }
        /// <summary>
        /// Falls back to false. The try block and the catch block both return the same local, so a
        /// thrown exception yields whatever value it held, which is always false because the
        /// assignment never completes when the call throws.
        /// </summary>
        public bool isIcaFileInMemoryEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisIcaFileInMemoryEnabledHandler != null)
                {
                    bStatus = _ptrisIcaFileInMemoryEnabledHandler();
                }
                return bStatus;
            }
            catch (Exception)
            {
                return bStatus;
            }
            
        }

        /// <summary>
        /// Same pattern as isIcaFileInMemoryEnabled: false unless the bound export runs and returns
        /// true.
        /// </summary>
        public bool isSendNetworkInfoToCASEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisSendNetworkInfoToCASEnabledHandler != null)
                {
                    bStatus = _ptrisSendNetworkInfoToCASEnabledHandler();
                }
                return bStatus;
            }
            catch (Exception)
            {
                return bStatus;
            }

        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so an unbound delegate yields false without any call. An
        /// exception from the call also yields false.
        /// </summary>
        public bool isDevicePostureEnabled()
        {
            try
            {
                return _ptrisDevicePostureEnabledHandler != null && _ptrisDevicePostureEnabledHandler();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same short-circuit form: false when the delegate is unbound or throws,
        /// otherwise the native answer.
        /// </summary>
        public bool isAuthenticatedGACSSupportEnabled()
        {
            try
            {

                return _ptrisAuthenticatedGACSSupportEnabledHandler != null && _ptrisAuthenticatedGACSSupportEnabledHandler();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Short-circuit form that falls back to false.
        /// </summary>
        public bool isAuthenticatedGACSSupportForOnPremPostAuthEnabled()
        {
            try
            {
                return _ptrisAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler != null && _ptrisAuthenticatedGACSSupportForOnPremPostAuthEnabledHandler();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Short-circuit form that falls back to false.
        /// </summary>
        public bool isSeamlessZtnaSsoEnabled()
        {
            try
            {
                return _ptrisSeamlessZtnaSsoEnabledHandler != null && _ptrisSeamlessZtnaSsoEnabledHandler();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Short-circuit form that falls back to false.
        /// </summary>
        public bool isCwaToSraIpcEnabled()
        {
            try
            {
                return _ptrisCwaToSraIpcEnabledHandler != null && _ptrisCwaToSraIpcEnabledHandler();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Short-circuit form that falls back to false.
        /// </summary>
        public bool isCwaToSraCloudStoreEnabled()
        {
            try
            {
                return _ptrisCwaToSraCloudStoreEnabledHandler != null && _ptrisCwaToSraCloudStoreEnabledHandler();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Short-circuit form that falls back to false.
        /// </summary>
        public bool isCommonGacsLibraryFlowEnabled()
        {
            try
            {
                return _ptrisCommonGacsLibraryFlowEnabledHandler != null && _ptrisCommonGacsLibraryFlowEnabledHandler();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Falls back to true. Both the normal path and the catch return the same local, which
        /// keeps true when the call throws.
        /// </summary>
        public bool isTokenStoringEnabled()
        {
            bool bFAStatus = true;
            try
            {
                if (_ptrisTokenStoringEnabledHandler != null)
                {
                    bFAStatus = _ptrisTokenStoringEnabledHandler();
                }
                return bFAStatus;
            }
            catch (Exception)
            {
                return bFAStatus;
            }
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the native call throws.
        /// </summary>
        public bool isHTTPRedirectionEnabled()
        {
            bool bFAStatus = true;
            try
            {
                if (_ptrisHTTPRedirectionEnabledHandler != null)
                {
                    bFAStatus = _ptrisHTTPRedirectionEnabledHandler();
                }
            }
            catch
            {
            }
            return bFAStatus;
        }

        /// <summary>
        /// Falls back to true. The local keeps its initial true if the call throws before the
        /// assignment completes.
        /// </summary>
        public bool isUserAgentControllerEnabled()
        {
            bool bFAStatus = true;
            try
            {
                if (_ptrisUserAgentControllerEnabledHandler != null)
                {
                    bFAStatus = _ptrisUserAgentControllerEnabledHandler();
                }
                return bFAStatus;
            }
            catch (Exception)
            {
                return bFAStatus;
            }
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isConfigAccountFromSelfServiceEnabled()
        {
            bool bFAStatus = true;
            try
            {
                if (_ptrisConfigAccountFromSelfServiceEnabledHandler != null)
                {
                    bFAStatus = _ptrisConfigAccountFromSelfServiceEnabledHandler();
                }
            }
            catch (Exception)
            {
            }
            return bFAStatus;
        }

        /// <summary>
        /// Falls back to false, so this flag is treated as on only when the bound export says so.
        /// </summary>
        public bool isBatchingFilesForShieldEnabled()
        {
            bool status = false;
            try
            {
                if (_ptrisBatchingFilesForShieldEnabledHandler != null)
                {
                    status = _ptrisBatchingFilesForShieldEnabledHandler();
                }
            }
            catch (Exception)
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isWorkspaceRestarterEnabled()
        {
            bool status = true;
            try
            {
                if (_ptrisWorkspaceRestarterEnabledHandler != null)
                {
                    status = _ptrisWorkspaceRestarterEnabledHandler();
                }
            }
            catch (Exception)
            {
            }
            return status;
        }
        
        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isConnectionStrengthIndicatorEnabled()
        {
            bool status = true;
            try
            {
                if (_ptrisConnectionStrengthIndicatorEnabledHandler != null)
                {
                    status = _ptrisConnectionStrengthIndicatorEnabledHandler();
                }
            }
            catch (Exception)
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to true. This delegate is one of those the fast path in the initialiser
        /// checks.
        /// </summary>
        public bool isOfflineAvailabilityIndicatorEnabled()
        {
            bool status = true;
            try
            {
                if (_ptrisOfflineAvailabilityIndicatorEnabledHandler != null)
                {
                    status = _ptrisOfflineAvailabilityIndicatorEnabledHandler();
                }
            }
            catch (Exception)
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isSoftwareRenderingEnabledforSelfService()
        {
            bool isEnabled = false;
            try
            {
                if (_ptrisSoftwareRenderingEnabledforSelfServiceHandler != null)
                {
                    isEnabled = _ptrisSoftwareRenderingEnabledforSelfServiceHandler();
                }
            }
            catch (Exception)
            {
            }
            return isEnabled;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isSentryForLaunchFailureEnabled()
        {
            bool status = true;
            try
            {
                if (_ptrisSentryForLaunchFailureEnabledHandler != null)
                {
                    status = _ptrisSentryForLaunchFailureEnabledHandler();
                }
            }
            catch (Exception)
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isSentryForAmEnabled()
        {
            bool status = true;
            try
            {
                if (_ptrisSentryForAmEnabledHandler != null)
                {
                    status = _ptrisSentryForAmEnabledHandler();
                }
            }
            catch (Exception)
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isAnalyticsBufferingEnabled()
        {
            bool isEnabled = true;
            try
            {
                if (_ptrisAnalyticsBufferingEnabledHandler != null)
                {
                    isEnabled = _ptrisAnalyticsBufferingEnabledHandler();
                }
            }
            catch (Exception)
            {
            }
            return isEnabled;
        }

        /// <summary>
        /// Reads a string flag into a 256-character buffer. When the delegate is unbound or throws,
        /// it returns an empty string and leaves FeatureFlagStatus untouched. When the export runs,
        /// its return value overwrites FeatureFlagStatus, whatever the caller passed in.
        /// </summary>
        public string getFeatureFlagStringValue(string strFeatureKey, ref FEATURE_FLAG_STATUS FeatureFlagStatus)
        {
            // The capacity here and the size argument below must stay equal. The native side is
            // told the buffer holds 256 characters and must write no more than that, including its
            // terminator.
            StringBuilder strFlagVal = new StringBuilder(256);
            try
            {
                if (_ptrgetFeatureFlagStringValueHandler != null)
                {
                    // After the call the marshaller copies the native buffer back into strFlagVal
                    // up to the first terminating null, so the returned string holds only what the
                    // export wrote.
                    FeatureFlagStatus = _ptrgetFeatureFlagStringValueHandler(new StringBuilder(strFeatureKey), strFlagVal, 256);
                }
            }
            catch
            {
            }
            return strFlagVal.ToString();
        }
        /// <summary>
        /// Reads an integer flag. It returns 0, and leaves FeatureFlagStatus unchanged, when the
        /// delegate is unbound or the call throws, so a 0 result is distinguishable from a real 0
        /// only through the status. hSessionToken defaults to IntPtr.Zero and is forwarded as
        /// given.
        /// </summary>
        public int getFeatureFlagDwordValue(string strFeatureKey, ref FEATURE_FLAG_STATUS FeatureFlagStatus, bool isProcessImpersonationNeeded = false, IntPtr hSessionToken = default(IntPtr))
        {
            int FeatureVal = 0;
            try
            {
                if (_ptrgetFeatureFlagDwordValueHandler != null)
                {
                    FeatureVal = _ptrgetFeatureFlagDwordValueHandler(new StringBuilder(strFeatureKey), ref FeatureFlagStatus, isProcessImpersonationNeeded, hSessionToken);
                }
            }
            catch
            {
            }
            return FeatureVal;
        }
        
        /// <summary>
        /// Returns the native integer unchanged, or 0 when the delegate is unbound or the call
        /// throws. The impersonation switch defaults to false.
        /// </summary>
        public int GetUpdaterChannelingConfig(bool isProcessImpersonationNeeded = false)
        {
            int iflagVal = 0;
            try
            {
                if (_ptrGetUpdaterChannelingConfigHandler != null)
                {
                    iflagVal =  _ptrGetUpdaterChannelingConfigHandler(isProcessImpersonationNeeded);
                }
            }
            catch (Exception)
            {
            }
            return iflagVal;
        }
        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isAccountMigrationEnabled()
        {
            bool isEnabled = false;
            try
            {
                if (_ptrisAccountMigrationEnabledHandler != null)
                {
                    isEnabled = _ptrisAccountMigrationEnabledHandler();
                }
            }
            catch (Exception)
            {
            }
            return isEnabled;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isOverLayGreyScreenRemovalEnabled()
        {
            bool bFAStatus = true;
            try
            {
                if (_ptrisOverLayGreyScreenRemovalEnabledHandler != null)
                {
                    bFAStatus = _ptrisOverLayGreyScreenRemovalEnabledHandler();
                }
            }
            catch
            {
            }
            return bFAStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isJumpListSupportEnabled()
        {
            bool bFAStatus = false;
            try
            {
                if (_ptrisJumpListSupportEnabledHandler != null)
                {
                    bFAStatus = _ptrisJumpListSupportEnabledHandler();
                }
            }
            catch
            {
            }
            return bFAStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isStartMenuActionsSupportEnabled()
        {
            bool bFAStatus = false;
            try
            {
                if (_ptrisStartMenuActionsSupportEnabledHandler != null)
                {
                    bFAStatus = _ptrisStartMenuActionsSupportEnabledHandler();
                }
            }
            catch
            {
            }
            return bFAStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isReconnectionPromptEnabled()
        {
            bool bFAStatus = false;
            try
            {
                if (_ptrisReconnectionPromptEnabledHandler != null)
                {
                    bFAStatus = _ptrisReconnectionPromptEnabledHandler();
                }
            }
            catch
            {
            }
            return bFAStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isNewLaunchExpEnabled()
        {
            bool bFAStatus = false;
            try
            {
                if (_ptrisNewLaunchExpEnabledHandler != null)
                {
                    bFAStatus = _ptrisNewLaunchExpEnabledHandler();
                }
            }
            catch
            {
            }
            return bFAStatus;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isEdgeWebviewEnabled()
        {
            bool bFAStatus = true;
            try
            {
                if (_ptrisEdgeWebviewEnabledHandler != null)
                {
                    bFAStatus = _ptrisEdgeWebviewEnabledHandler();
                }
            }
            catch (Exception)
            {
            }
            return bFAStatus;
        }

        /// <summary>
        /// Forwards the impersonation switch, default false, and falls back to false. This differs
        /// from isSentryCrashReportingEnabled, which has the same parameter shape but defaults to
        /// true.
        /// </summary>
        public bool isSilentAutoUpdateEnabled(bool isProcessImpersonationNeeded = false)
        {
            bool bFAStatus = false;
            try
            {
                if (_ptrisSilentAutoUpdateEnabledHandler != null)
                {
                    bFAStatus = _ptrisSilentAutoUpdateEnabledHandler(isProcessImpersonationNeeded);
                }
            }
            catch (Exception)
            {
            }
            return bFAStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isPerformanceInstrumentationEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisPerformanceInstrumentationEnabledHandler != null)
                {
                    bStatus = _ptrisPerformanceInstrumentationEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isAppProtectionAntiDllInjectionEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisAppProtectionAntiDllInjectionEnabledHandler != null)
                {
                    bStatus = _ptrisAppProtectionAntiDllInjectionEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to true, unlike its neighbour isAppProtectionAntiDllInjectionEnabled, which
        /// falls back to false.
        /// </summary>
        public bool isAppProtectionHealthCheckerEnabled()
        {
            bool bStatus = true;
            try
            {
                if (_ptrisAppProtectionHealthCheckerEnabledHandler != null)
                {
                    bStatus = _ptrisAppProtectionHealthCheckerEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isAppProtectionEventsToDirectorEnabled()
        {
            bool bStatus = true;
            try
            {
                if (_ptrisAppProtectionEventsToDirectorEnabledHandler != null)
                {
                    bStatus = _ptrisAppProtectionEventsToDirectorEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isQuickDesktopLaunchEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisQuickDesktopLaunchEnabledHandler != null)
                {
                    bStatus = _ptrisQuickDesktopLaunchEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isQuickDesktopLaunchForSFEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisQuickDesktopLaunchForSFEnabledHandler != null)
                {
                    bStatus = _ptrisQuickDesktopLaunchForSFEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isAADSSOEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisAADSSOEnabledHandler != null)
                {
                    bStatus = _ptrisAADSSOEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isSelfServicePerfImprovementEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisSelfServicePerfImprovementEnabledHandler != null)
                {
                    bStatus = _ptrisSelfServicePerfImprovementEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isStaLeaseFallbackEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisStaLeaseFallbackEnabledHandler != null)
                {
                    bStatus = _ptrisStaLeaseFallbackEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isLaunchCEBFromWSUIEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisLaunchCEBFromWSUIEnabledHandler != null)
                {
                    bStatus = _ptrisLaunchCEBFromWSUIEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isUnifiedAuthenticationEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisUnifiedAuthenticationEnabledHandler != null)
                {
                    bStatus = _ptrisUnifiedAuthenticationEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isDesktopViewerPowerSavingEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisDesktopViewerPowerSavingEnabledHandler != null)
                {
                    bStatus = _ptrisDesktopViewerPowerSavingEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isNewLaunchExperienceForSFEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisNewLaunchExperienceForSFEnabledHandler != null)
                {
                    bStatus = _ptrisNewLaunchExperienceForSFEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }
        
        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isCompressedGroupsEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisCompressedGroupsEnabledHandler != null)
                {
                    bStatus = _ptrisCompressedGroupsEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isDesktopShortcutsViaWSUIEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisDesktopShortcutsViaWSUIEnabledHandler != null)
                {
                    bStatus = _ptrisDesktopShortcutsViaWSUIEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Fills dictOfPlugins with one enabled state per plugin id, taken from a single native
        /// call. Unlike the other wrappers, the impersonation switch defaults to true here. Entries
        /// already in the caller's dictionary are kept unless an id overwrites them. Because the
        /// parameter is ref, the fallback below can hand the caller a brand-new dictionary
        /// instance.
        /// </summary>
        public void GetPluginsFeatureFlagStatus(List<string> pluginIds, ref Dictionary<string, bool> dictOfPlugins, bool isProcessImpersonationNeeded = true)
        {
            try
            {
                if (_ptrGetPluginsFeatureFlagStatusHandler != null)
                {
                    // The count is captured once, so the array sizes, the native count and the
                    // copy loop all agree.
                    int nPluginCount = pluginIds.Count;
                    // A new bool array starts all false, so any slot the native side does not set
                    // is read back as disabled.
                    bool[] isPluginStatus = new bool[nPluginCount];
                    // ToArray snapshots the ids in list order, and index i of the status array
                    // belongs to pluginIds[i].
                    _ptrGetPluginsFeatureFlagStatusHandler(nPluginCount, pluginIds.ToArray(), isPluginStatus, isProcessImpersonationNeeded);
                    for (int i = 0; i < nPluginCount; i++)
                    {
                        // Indexer assignment overwrites rather than throws on duplicates. For
                        // example, ids a, b, a with results true, false, false leave a=false and
                        // b=false, because the later index wins.
                        dictOfPlugins[pluginIds[i]] = isPluginStatus[i];
                    }
                }
            }
            catch
            {
            }

            //if dictOfPlugins is empty, then fall back to 'true' value against all pluginIds
            if (!dictOfPlugins.Any())
            {
                // Reached when the dictionary is still empty after the native step, for example
                // because the delegate was unbound, the call threw, or both the id list and the
                // incoming dictionary were empty. Distinct is needed because ToDictionary throws
                // on repeated keys. For example, ids a, a, b become a=true and b=true. A caller's
                // non-empty dictionary is never replaced here.
                dictOfPlugins = pluginIds.Distinct().ToDictionary(pluginId=>pluginId, pluginId=>true);
            }
        }

        /// <summary>
        /// Returns the native integer, or 1 when the delegate is unbound or the call throws. This
        /// fallback differs from GetUpdaterChannelingConfig, whose fallback is 0.
        /// </summary>
        public int GetSelectedUpdaterChannelFromLD(bool isProcessImpersonationNeeded = false)
        {
            int selectedUpdaterChannel = 1;
            try
            {
                if (_ptrGetSelectedUpdaterChannelFromLDHandler != null)
                {
                    selectedUpdaterChannel = _ptrGetSelectedUpdaterChannelFromLDHandler(isProcessImpersonationNeeded);
                }
            }
            catch (Exception)
            {
            }
            return selectedUpdaterChannel;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isBrowserModeForCloudEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisBrowserModeForCloudEnabledHandler != null)
                {
                    bStatus = _ptrisBrowserModeForCloudEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isOnPremFTUPerfImprovementEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisOnPremFTUPerfImprovementEnabledHandler != null)
                {
                    bStatus = _ptrisOnPremFTUPerfImprovementEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isLocalAppProtectionEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisLocalAppProtectionEnabledHandler != null)
                {
                    bStatus = _ptrisLocalAppProtectionEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isChromiumTabStyleEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisChromiumTabStyleEnabledHandler != null)
                {
                    bStatus = _ptrisChromiumTabStyleEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Invokes the native routine that returns nothing, only when it is bound. Exceptions are
        /// swallowed, so the caller cannot tell whether the routine ran.
        /// </summary>
        public void useCEBFeatureFlags()
        {
            try
            {
                if (_ptruseCEBFeatureFlagsHandler != null)
                {
                    _ptruseCEBFeatureFlagsHandler();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isGoNativeForCloudEnabled()
        {
            bool bStatus = true;
            try
            {
                if (_ptrisGoNativeForCloudEnabledHandler != null)
                {
                    bStatus = _ptrisGoNativeForCloudEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isResumableDownloadEnabled()
        {
            bool bStatus = true;
            try
            {
                if (_ptrisResumableDownloadEnabledHandler != null)
                {
                    bStatus = _ptrisResumableDownloadEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }
        
        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isMultiStoreGACSSupportEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisMultiStoreGACSSupportEnabledHandler != null)
                {
                    bStatus = _ptrisMultiStoreGACSSupportEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isSingleStoreHybridGACSSupportEnabled()
        {
            bool status = false;
            try
            {
                if (_ptrisSingleStoreHybridGACSSupportEnabledHandler != null)
                {
                    status = _ptrisSingleStoreHybridGACSSupportEnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isGacsHybridForBeEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisGacsHybridForBeEnabledHandler != null)
                {
                    bStatus = _ptrisGacsHybridForBeEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isVisuallyReadyNotificationsEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisVisuallyReadyNotificationsEnabledHandler != null)
                {
                    bStatus = _ptrisVisuallyReadyNotificationsEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isSimplifyBeaconLogicEnabled()
        {
            bool status = false;
            try
            {
                if (_ptrisSimplifyBeaconLogicEnabledHandler != null)
                {
                    status = _ptrisSimplifyBeaconLogicEnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isDSAuthResiliencyEnabled()
        {
            bool status = false;
            try
            {
                if (_ptrisDSAuthResiliencyEnabledHandler != null)
                {
                    status = _ptrisDSAuthResiliencyEnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }
        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isScheduledAutoUpdateEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisScheduledAutoUpdateEnabledHandler != null)
                {
                    bStatus = _ptrisScheduledAutoUpdateEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }
        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isDiagnosticToolAsAdminEnabled()
        {
            bool bStatus = false;
            try
            {
                if (_ptrisDiagnosticToolAsAdminEnabledHandler != null)
                {
                    bStatus = _ptrisDiagnosticToolAsAdminEnabledHandler();
                }
            }
            catch
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Forwards the impersonation switch, default false, and falls back to false when the
        /// delegate is unbound or the call throws.
        /// </summary>
        public bool isAutoUpdateV2Enabled(bool isProcessImpersonationNeeded = false)
        {
            bool status = false;
            try
            {
                if (_ptrisAutoUpdateV2EnabledHandler != null)
                {
                    status = _ptrisAutoUpdateV2EnabledHandler(isProcessImpersonationNeeded);
                }
            }
            catch
            {
            }
            return status;
        }
        
        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isGatewayDNSCachingEnabled()
        {
            bool isEnabled = true;
            try
            {
                if (_ptrisGatewayDNSCachingEnabledHandler != null)
                {
                    isEnabled = _ptrisGatewayDNSCachingEnabledHandler();
                }
            }
            catch
            {
            }
            return isEnabled;
        }

        /// <summary>
        /// Falls back to true. The field it reads lacks the usual Handler suffix, so searches for
        /// the suffixed name will not find it.
        /// </summary>
        public bool isActiveUserUpdateFeatureEnabled()
        {
            bool bIsActiveUserUpdateFeatureEnabled = true;
            try
            {
                if (_ptrisActiveUserUpdateFeatureEnabled != null)
                {
                    bIsActiveUserUpdateFeatureEnabled = _ptrisActiveUserUpdateFeatureEnabled();
                }
            }
            catch
            {
            }
            return bIsActiveUserUpdateFeatureEnabled;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isSentryForKernelCrashEnabled()
        {
            bool isEnabled = true;
            try
            {
                if (_ptrisSentryForKernelCrashEnabledHandler != null)
                {
                    isEnabled = _ptrisSentryForKernelCrashEnabledHandler();
                }
            }
            catch
            {
            }
            return isEnabled;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isSentryForClientEnabled()
        {
            bool isEnabled = true;
            try
            {
                if (_ptrisSentryForClientEnabledHandler != null)
                {
                    isEnabled = _ptrisSentryForClientEnabledHandler();
                }
            }
            catch
            {
            }
            return isEnabled;
        }
        
        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isUdtRetryThreadEnabled()
        {
            bool status = true;
            try
            {
                if (_ptrisUdtRetryThreadEnabledHandler != null)
                {
                    status = _ptrisUdtRetryThreadEnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isAudioPLCEnabled()
        {
            bool status = true;
            try
            {
                if (_ptrisAudioPLCEnabledHandler != null)
                {
                    status = _ptrisAudioPLCEnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isResetSSLContextOnLogonEnabled()
        {
            bool status = false;
            try
            {
                if (_ptrisResetSSLContextOnLogonEnabledHandler != null)
                {
                    status =  _ptrisResetSSLContextOnLogonEnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isPrinterMonitoringForClientEnabled()
        {
            bool status = true;
            try
            {
                if (_ptrisPrinterMonitoringForClientEnabledHandler != null)
                {
                    status = _ptrisPrinterMonitoringForClientEnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to false. The catch returns false explicitly, which matches the initial
        /// value, so both failure paths give the same answer.
        /// </summary>
        public bool isInSessionReconnectEnabled()
        {
            bool status = false;
            try
            {
                if (_ptrisInSessionReconnectEnabledHandler != null)
                {
                    status = _ptrisInSessionReconnectEnabledHandler();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return status;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isPopSurveyEnabled()
        {
            bool status = false;
            try
            {
                if (_ptrisPopSurveyEnabledHandler != null)
                {
                    status = _ptrisPopSurveyEnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Forwards both the impersonation switch, default false, and the session token, default
        /// IntPtr.Zero. It falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isAotLogCollectionEnabled(bool isProcessImpersonationNeeded = false, IntPtr hSessionToken = default(IntPtr))
        {
            bool status = false;
            try
            {
                if (_ptrisAotLogCollectionEnabledHandler != null)
                {
                    status = _ptrisAotLogCollectionEnabledHandler(isProcessImpersonationNeeded, hSessionToken);
                }
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to true when the delegate is unbound or the call throws.
        /// </summary>
        public bool isWebLogOffSupportEnabled()
        {
            bool status = true;
            try
            {
                if (_ptrisWebLogOffSupportEnabledHandler != null)
                {
                    status = _ptrisWebLogOffSupportEnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to false. Its delegate is assigned in the same binding step as the others, so
        /// it is null until a successful initialisation pass.
        /// </summary>
        public bool isUsbRestartDeviceV2Enabled()
        {
            bool status = false;
            try
            {
                if (_ptrisUsbRestartDeviceV2EnabledHandler != null)
                {
                    status = _ptrisUsbRestartDeviceV2EnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Falls back to false when the delegate is unbound or the call throws.
        /// </summary>
        public bool isNewEndPointSettingsUIEnabled()
        {
            bool status = false;
            try
            {
                if (_ptrisNewEndPointSettingsUIEnabledHandler != null)
                {
                    status = _ptrisNewEndPointSettingsUIEnabledHandler();
                }
            }
            catch
            {
            }
            return status;
        }
    }

}
