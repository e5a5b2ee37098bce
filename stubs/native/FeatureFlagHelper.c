/* Stand-in for the product's native FeatureFlagHelper.dll: every export that the two feature-flag
 * wrappers look up (FeatureFlagDotNetHelper.FeatureFlagDotNetHelper, Obrotro.FeatureFlagsWrapper.FeatureFlagHelper).
 * Flags are "name=value" lines in the file that FEATURE_FLAGS_FILE names, and after useCEBFeatureFlags in
 * the file that CEB_FEATURE_FLAGS_FILE names. Each isXxxEnabled and the two channel calls read the line
 * named after the function; the keyed calls read the key they are given; the plugin call reads one line
 * per plugin id. A value is true, false, a number or a string; a missing line answers false (0) and not
 * found. Strings cross as UTF-16; a bool is a 4-byte int. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

enum { FLAG_FOUND, FLAG_NOTFOUND };
#define ERROR_NOT_FOUND 1168

static int use_ceb_flags;

static void narrow(const uint16_t *s, char *out, size_t size)
{
    size_t n = 0;
    for (; s && *s && n + 1 < size; s++)
        out[n++] = *s < 0x80 ? (char)*s : '?';
    out[n] = '\0';
}

/* Copies UTF-8 text (BMP characters) into a UTF-16 buffer of size chars. */
static void widen(const char *s, uint16_t *out, int size)
{
    const unsigned char *p = (const unsigned char *)s;
    int n = 0;
    if (size <= 0)
        return;
    while (*p && n + 1 < size) {
        uint32_t c = *p++;
        if (c >= 0xE0 && p[0] && p[1]) {
            c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F);
            p += 2;
        } else if (c >= 0xC0 && p[0]) {
            c = ((c & 0x1F) << 6) | (p[0] & 0x3F);
            p++;
        }
        out[n++] = (uint16_t)c;
    }
    out[n] = 0;
}

/* Copies the value of the flag into value; 0 when the flags file has no such line. */
static int lookup(const char *name, char *value, size_t size)
{
    const char *path = getenv(use_ceb_flags ? "CEB_FEATURE_FLAGS_FILE" : "FEATURE_FLAGS_FILE");
    FILE *f = (path && *path) ? fopen(path, "r") : NULL;
    size_t len = strlen(name);
    char line[1024];
    int found = 0;
    while (f && !found && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = '\0';
        if (strncmp(line, name, len) == 0 && line[len] == '=') {
            snprintf(value, size, "%s", line + len + 1);
            found = 1;
        }
    }
    if (f)
        fclose(f);
    return found;
}

static int flag_enabled(const char *name, int *status)
{
    char value[256];
    int found = lookup(name, value, sizeof value);
    if (status)
        *status = found ? FLAG_FOUND : FLAG_NOTFOUND;
    return found && (strcasecmp(value, "true") == 0 || strtol(value, NULL, 0) != 0);
}

static long long flag_number(const char *name, int *status)
{
    char value[256];
    int found = lookup(name, value, sizeof value);
    if (status)
        *status = found ? FLAG_FOUND : FLAG_NOTFOUND;
    return found ? strtoll(value, NULL, 0) : 0;
}

#define FLAG(name) int name(void) { return flag_enabled(#name, NULL); }
FLAG(isAADSSOEnabled)
FLAG(isAccountMigrationEnabled)
FLAG(isActiveUserUpdateFeatureEnabled)
FLAG(isAnalyticsBufferingEnabled)
FLAG(isAppProtectionAntiDllInjectionEnabled)
FLAG(isAppProtectionEventsToDirectorEnabled)
FLAG(isAppProtectionHealthCheckerEnabled)
FLAG(isAudioPLCEnabled)
FLAG(isAuthenticatedGACSSupportEnabled)
FLAG(isAuthenticatedGACSSupportForOnPremPostAuthEnabled)
FLAG(isAuthmanLiteEnabled)
FLAG(isBatchingFilesForShieldEnabled)
FLAG(isBrowserModeForCloudEnabled)
FLAG(isChromiumTabStyleEnabled)
FLAG(isCommonGacsLibraryFlowEnabled)
FLAG(isCompressedGroupsEnabled)
FLAG(isConfigAccountFromSelfServiceEnabled)
FLAG(isConnectionLeaseEnabled)
FLAG(isConnectionStrengthIndicatorEnabled)
FLAG(isCwaToSraCloudStoreEnabled)
FLAG(isCwaToSraIpcEnabled)
FLAG(isDSAuthResiliencyEnabled)
FLAG(isDesktopShortcutsViaWSUIEnabled)
FLAG(isDesktopViewerPowerSavingEnabled)
FLAG(isDevicePostureEnabled)
FLAG(isDiagnosticToolAsAdminEnabled)
FLAG(isEdgeWebviewEnabled)
FLAG(isGacsHybridForBeEnabled)
FLAG(isGatewayDNSCachingEnabled)
FLAG(isGoNativeForCloudEnabled)
FLAG(isHTTPRedirectionEnabled)
FLAG(isHdxDirectIntelligentRoutingEnabled)
FLAG(isIcaFileInMemoryEnabled)
FLAG(isInSessionReconnectEnabled)
FLAG(isJumpListSupportEnabled)
FLAG(isLaunchCEBFromWSUIEnabled)
FLAG(isLocalAppProtectionEnabled)
FLAG(isLongLivedTokenEnabled)
FLAG(isMultiStoreGACSSupportEnabled)
FLAG(isNewEndPointSettingsUIEnabled)
FLAG(isNewInSessionSettingsUIEnabled)
FLAG(isNewLaunchExpEnabled)
FLAG(isNewLaunchExperienceForSFEnabled)
FLAG(isNewSettingsUIEnabled)
FLAG(isOfflineAvailabilityIndicatorEnabled)
FLAG(isOnPremFTUPerfImprovementEnabled)
FLAG(isOverLayGreyScreenRemovalEnabled)
FLAG(isPerformanceInstrumentationEnabled)
FLAG(isPopSurveyEnabled)
FLAG(isPrinterMonitoringForClientEnabled)
FLAG(isQuickDesktopLaunchEnabled)
FLAG(isQuickDesktopLaunchForSFEnabled)
FLAG(isReconnectionPromptEnabled)
FLAG(isResetSSLContextOnLogonEnabled)
FLAG(isResumableDownloadEnabled)
FLAG(isScheduledAutoUpdateEnabled)
FLAG(isSeamlessZtnaSsoEnabled)
FLAG(isSelfServicePerfImprovementEnabled)
FLAG(isSendNetworkInfoToCASEnabled)
FLAG(isSentryForAmEnabled)
FLAG(isSentryForClientEnabled)
FLAG(isSentryForKernelCrashEnabled)
FLAG(isSentryForLaunchFailureEnabled)
FLAG(isSimplifyBeaconLogicEnabled)
FLAG(isSingleStoreHybridGACSSupportEnabled)
FLAG(isSoftwareRenderingEnabledforSelfService)
FLAG(isStaLeaseFallbackEnabled)
FLAG(isStartMenuActionsSupportEnabled)
FLAG(isTokenStoringEnabled)
FLAG(isUdtRetryThreadEnabled)
FLAG(isUnifiedAuthenticationEnabled)
FLAG(isUsbRestartDeviceV2Enabled)
FLAG(isUserAgentControllerEnabled)
FLAG(isVdgusbnV2Enabled)
FLAG(isVisuallyReadyNotificationsEnabled)
FLAG(isWebLogOffSupportEnabled)
FLAG(isWorkspaceRestarterEnabled)

int isSentryCrashReportingEnabled(int isProcessImpersonationNeeded)
{
    (void)isProcessImpersonationNeeded;
    return flag_enabled(__func__, NULL);
}

int isSilentAutoUpdateEnabled(int isProcessImpersonationNeeded)
{
    (void)isProcessImpersonationNeeded;
    return flag_enabled(__func__, NULL);
}

int isAutoUpdateV2Enabled(int isProcessImpersonationNeeded)
{
    (void)isProcessImpersonationNeeded;
    return flag_enabled(__func__, NULL);
}

int isAotLogCollectionEnabled(int isProcessImpersonationNeeded, void *sessionToken)
{
    (void)isProcessImpersonationNeeded;
    (void)sessionToken;
    return flag_enabled(__func__, NULL);
}

int GetUpdaterChannelingConfig(int isProcessImpersonationNeeded)
{
    (void)isProcessImpersonationNeeded;
    return (int)flag_number(__func__, NULL);
}

int GetSelectedUpdaterChannelFromLD(int isProcessImpersonationNeeded)
{
    (void)isProcessImpersonationNeeded;
    return (int)flag_number(__func__, NULL);
}

int isFeatureEnabled(const uint16_t *key, int *status)
{
    char name[256];
    narrow(key, name, sizeof name);
    return flag_enabled(name, status);
}

int getFeatureFlagStringValue(const uint16_t *key, uint16_t *value, int size)
{
    char name[256], text[1024];
    narrow(key, name, sizeof name);
    if (!lookup(name, text, sizeof text)) {
        widen("", value, size);
        return FLAG_NOTFOUND;
    }
    widen(text, value, size);
    return FLAG_FOUND;
}

int getFeatureFlagDwordValue(const uint16_t *key, int *status, int isProcessImpersonationNeeded, void *sessionToken)
{
    char name[256];
    (void)isProcessImpersonationNeeded;
    (void)sessionToken;
    narrow(key, name, sizeof name);
    return (int)flag_number(name, status);
}

int IsFeatureFlagEnabled(const uint16_t *flagName, int isProcessImpersonationNeeded, void *sessionToken)
{
    char name[256];
    (void)isProcessImpersonationNeeded;
    (void)sessionToken;
    narrow(flagName, name, sizeof name);
    return flag_enabled(name, NULL);
}

uint32_t GetFeatureFlagDword(const uint16_t *flagName, int isProcessImpersonationNeeded, void *sessionToken)
{
    char name[256];
    (void)isProcessImpersonationNeeded;
    (void)sessionToken;
    narrow(flagName, name, sizeof name);
    return (uint32_t)flag_number(name, NULL);
}

/* 0 with the value copied, ERROR_NOT_FOUND when the flag is not in the file. */
int GetFeatureFlagString(const uint16_t *flagName, uint16_t *value, int size, int isProcessImpersonationNeeded, void *sessionToken)
{
    char name[256], text[1024];
    (void)isProcessImpersonationNeeded;
    (void)sessionToken;
    narrow(flagName, name, sizeof name);
    if (!lookup(name, text, sizeof text))
        return ERROR_NOT_FOUND;
    widen(text, value, size);
    return 0;
}

void getPluginsFeatureFlagStatusForCsharp(int pluginCount, const uint16_t **pluginIds, int *pluginStatus, int isProcessImpersonationNeeded)
{
    char name[256];
    (void)isProcessImpersonationNeeded;
    for (int i = 0; i < pluginCount; i++) {
        narrow(pluginIds[i], name, sizeof name);
        pluginStatus[i] = flag_enabled(name, NULL);
    }
}

void useCEBFeatureFlags(void)
{
    use_ceb_flags = 1;
}
