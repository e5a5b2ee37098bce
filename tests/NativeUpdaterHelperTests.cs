/*
 * Runs NativeUpdaterHelper against two temp files named by TORTEZO_HELPER_LOG and
 * TORTEZO_HELPER_STATE. The state file holds name=value lines that the helper reads and rewrites,
 * and the log collects WriteUILog lines. The finally block clears both variables and deletes both
 * files even when an assert fails.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace TorteZo.Tests
{
    public class NativeUpdaterHelperTests
    {
        [Fact]
        public void CallsAnswerFromTheHelperModulesLogAndState()
        {
            var log = Path.GetTempFileName();
            var state = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("TORTEZO_HELPER_LOG", log);
            Environment.SetEnvironmentVariable("TORTEZO_HELPER_STATE", state);
            try
            {
                // Non-ASCII text must come back unchanged as the log's only line.
                NativeUpdaterHelper.WriteUILog("Prüfung läuft ✓");
                File.WriteAllText(state, "AutoUpdateState=MANUAL_ENABLED\nShowSFPolicyPopUp=true\n");

                Assert.Equal(0u, NativeUpdaterHelper.SetUpdaterCheckTimeAsCurrentTime());
                Assert.Equal(AUTOUPDATE_STATE.MANUAL_ENABLED, NativeUpdaterHelper.GetAutoUpdateState(IntPtr.Zero));
                Assert.True(NativeUpdaterHelper.IsShowSFPolicyPopUp());
                // The check time is stored in the state file as Unix seconds and must lie within
                // the last 60 seconds.
                var checkTime = long.Parse(File.ReadAllLines(state).Single(line => line.StartsWith("UpdaterCheckTime=")).Split('=')[1]);
                Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - checkTime, 0, 60);
                // After cleanup, the state reads as NOT_CONFIGURED and the popup flag as false.
                Assert.Equal(0u, NativeUpdaterHelper.UpdaterCleanUp());
                Assert.Equal(AUTOUPDATE_STATE.NOT_CONFIGURED, NativeUpdaterHelper.GetAutoUpdateState(IntPtr.Zero));
                Assert.False(NativeUpdaterHelper.IsShowSFPolicyPopUp());
                // In this setup only the root user counts as admin.
                Assert.Equal(Environment.UserName == "root", NativeUpdaterHelper.IsUserAdmin());
                Assert.Equal(new[] { "Prüfung läuft ✓" }, File.ReadAllLines(log));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TORTEZO_HELPER_LOG", null);
                Environment.SetEnvironmentVariable("TORTEZO_HELPER_STATE", null);
                File.Delete(log);
                File.Delete(state);
            }
        }
    }
}
