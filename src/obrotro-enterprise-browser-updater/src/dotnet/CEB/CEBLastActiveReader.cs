using System;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace TorteZo.CEB {
        /// <summary>
        /// Finds the latest recorded CEB browsing activity across all local user profiles.
        ///
        /// Reads each profile's <c>Local State</c> file (CEB's Chrome-derived browser-state file), key
        /// <c>user_experience_metrics.stability.browser_last_live_timestamp</c>, stored in Chrome's epoch:
        /// microseconds since 1601-01-01 UTC.
        /// </summary>
    public sealed class CEBLastActiveReader : ICEBLastActiveReader {
        /// <summary>Seconds between 1601-01-01 (Chrome's/FILETIME epoch) and 1970-01-01 (Unix epoch).</summary>
        private const long ChromeEpochUnixOffsetSec = 11_644_473_600L;

        /// <summary>
        /// Per-user path to CEB's <c>Local State</c> file, relative to the profile root
        /// (<c>C:\Users\&lt;user&gt;</c>).
        /// </summary>
        private const string LocalStateRelativePath =
            @"AppData\Local\Obrotro\ObrotroEnterpriseBrowser\User Data\Local State";

        /// <summary>
        /// Well-known path of the ProfileList registry key that maps each user SID to that user's
        /// profile directory (<c>ProfileImagePath</c>) -- one subkey per user profile.
        /// </summary>
        private const string ProfileListRegSubkey =
            @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList";
        private const string ProfileImagePathValue = "ProfileImagePath";

        /// <summary>
        /// Returns the most recent CEB activity timestamp (UTC) found across all per-user profiles' CEB
        /// <c>Local State</c> files, or <see langword="null"/> if no profile records any. Enumerates every
        /// user profile registered under HKLM\...\ProfileList.
        /// </summary>
        public DateTime? GetMaxAcrossUsers() {
                DateTime? max = null;
                try {
                        using RegistryKey? profileListKey = Registry.LocalMachine.OpenSubKey(ProfileListRegSubkey);
                        if (profileListKey == null) return null;

                        // Every registered profile is checked, whether or not its user ever ran
                        // CEB.
                        foreach (string sid in profileListKey.GetSubKeyNames()) {
                                string? profilePath = null;
                                try {
                                        using RegistryKey? sidKey = profileListKey.OpenSubKey(sid);
                                        profilePath = sidKey?.GetValue(ProfileImagePathValue) as string;
                                } catch {
                                        continue; // can't open this SID's subkey -- skip it
                                }

                                // Entries without a profile path are skipped.
                                if (string.IsNullOrEmpty(profilePath)) continue;

                                DateTime? last = TryReadLastActive(Path.Combine(profilePath, LocalStateRelativePath));
                                // Only a strictly later timestamp replaces max; profiles without a
                                // readable timestamp contribute nothing.
                                if (last.HasValue && (!max.HasValue || last.Value > max.Value)) {
                                        max = last;
                                }
                        }
                } catch {
                        // Registry unavailable or inaccessible -> keep what was found so far
                }
                // This is also reached after a registry failure, so max may cover only the
                // profiles scanned before it.
                return max;
        }

        /// <summary>
        /// Reads one profile's CEB <c>Local State</c> JSON and extracts the browser-live timestamp,
        /// converted from Chrome's epoch (µs since 1601-01-01) to UTC. Returns <see langword="null"/> on
        /// a missing file, malformed JSON, the key being absent, or a non-numeric value -- never throws.
        /// </summary>
        internal static DateTime? TryReadLastActive(string localStatePath) {
                try {
                        if (!File.Exists(localStatePath)) return null;

                        // The whole file is read and parsed; I/O errors and malformed JSON fall to
                        // the catch below.
                        var root = JObject.Parse(File.ReadAllText(localStatePath));
                        JToken? tok = root.SelectToken(
                                "user_experience_metrics.stability.browser_last_live_timestamp");
                        if (tok == null) return null;

                        long us;
                        // The value may be a JSON integer or a numeric string; anything else, such
                        // as a float, yields null. An integer beyond long's range throws here and
                        // is caught.
                        if (tok.Type == JTokenType.Integer) {
                                us = tok.Value<long>();
                        } else if (!long.TryParse(tok.ToString(), out us)) {
                                return null;
                        }
                        return ChromeEpochToUtc(us);
                } catch {
                        return null;
                }
        }

        /// <summary>
        /// Convert Chrome/CEB's epoch (µs since 1601-01-01 00:00:00 UTC) to a UTC
        /// <see cref="DateTime"/>: the microsecond count divided by 1,000,000 gives seconds since
        /// 1601-01-01; subtracting the 11,644,473,600-second gap re-bases that onto 1970-01-01 for
        /// <see cref="DateTimeOffset.FromUnixTimeSeconds(long)"/>. Precision is seconds.
        /// </summary>
        public static DateTime ChromeEpochToUtc(long microsSince1601) {
            // Integer division drops sub-second parts. Example: 13,300,000,000,000,000 µs ->
            // 13,300,000,000 s, minus 11,644,473,600 = 1,655,526,400 Unix seconds. Zero maps to
            // 1601-01-01 rather than null. Results outside DateTimeOffset's range make
            // FromUnixTimeSeconds throw ArgumentOutOfRangeException, which TryReadLastActive
            // catches.
            long secondsSinceUnixEpoch = (microsSince1601 / 1_000_000) - ChromeEpochUnixOffsetSec;
            return DateTimeOffset.FromUnixTimeSeconds(secondsSinceUnixEpoch).UtcDateTime;
        }
    }
}
