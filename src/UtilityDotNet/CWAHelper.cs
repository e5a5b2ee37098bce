using System;
using System.Runtime.InteropServices;

namespace UtilityDotNet
{
    public class CWAHelper
    {
        private const uint NoConsoleSession = 0xFFFFFFFF;

        [DllImport("kernel32.dll")]
        private static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQueryUserToken(uint sessionId, out IntPtr phToken);

        // Token of the user logged on at the console, IntPtr.Zero when there is none or it can't be had.
        public IntPtr GetTokenOfLoggedOnUserUtil()
        {
            try
            {
                uint sessionId = WTSGetActiveConsoleSessionId();
                if (sessionId == NoConsoleSession)
                {
                    return IntPtr.Zero;
                }
                return WTSQueryUserToken(sessionId, out IntPtr token) ? token : IntPtr.Zero;
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }
    }
}
