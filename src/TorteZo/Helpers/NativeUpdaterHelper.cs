/*
 * Declares stdcall, Unicode P/Invoke bindings into one native helper library, plus the enum one of
 * them returns; each call goes straight to native code.
 */
using System;
using System.Runtime.InteropServices;

namespace TorteZo
{
    /// <summary>
    /// The native return value is read as this enum's underlying int, so members are 0 to 3 in
    /// declaration order, and reordering them changes what each number means.
    /// </summary>
    public enum AUTOUPDATE_STATE
    {
        AUTO_ENABLED,
        MANUAL_ENABLED,
        DISABLED,
        NOT_CONFIGURED
    }

    public static class NativeUpdaterHelper
    {

        /// <summary>
        /// The string is passed as a null-terminated UTF-16 pointer, marked In, so native changes
        /// aren't copied back.
        /// </summary>
        [DllImport("TorteZoHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "WriteUILog")]
        public static extern void WriteUILog([In][MarshalAs(UnmanagedType.LPWStr)] string log);

        [DllImport("TorteZoHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "GetAutoUpdateState")]
        public static extern AUTOUPDATE_STATE GetAutoUpdateState(IntPtr policyinfo);

        [DllImport("TorteZoHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "SetUpdaterCheckTimeAsCurrentTime")]
        public static extern uint SetUpdaterCheckTimeAsCurrentTime();

        [DllImport("TorteZoHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "UpdaterCleanUp")]
        public static extern uint UpdaterCleanUp();

        /// <summary>
        /// Without MarshalAs, the bool return is read as a 4-byte Win32 BOOL, where any nonzero
        /// value is true.
        /// </summary>
        [DllImport("TorteZoHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IsUserAdmin")]
        public static extern bool IsUserAdmin();

        [DllImport("TorteZoHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IsShowSFPolicyPopUp")]
        public static extern bool IsShowSFPolicyPopUp();
    }
}
