/*
 * Declares the Windows Installer calls for finding products by upgrade code and changing their
 * install state.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace UpdaterServiceUtility.Models
{
    public static class WinApi
    {
        /// <summary>
        /// The Unicode charset binds the wide-character entry points of both functions.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern int MsiEnumRelatedProducts(string lpUpgradeCode, int dwReserved, int iProductIndex, StringBuilder lpProductBuf);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern int MsiConfigureProductEx(string szProduct, int iInstallLevel, int eInstallState, string szCommandLine);
    }
}
