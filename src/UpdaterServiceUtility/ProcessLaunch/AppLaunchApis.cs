/*
 * Declares the Win32 calls for running the current thread under another user's token, undoing
 * that, and closing handles.
 */
using System;
using System.Runtime.InteropServices;

namespace UpdaterServiceUtility.ProcessLaunch
{
    public static class AppLaunchApis
    {
        /// <summary>
        /// With SetLastError set, callers can read the failure code through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool ImpersonateLoggedOnUser(IntPtr hToken);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool RevertToSelf();

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);
    }
}
