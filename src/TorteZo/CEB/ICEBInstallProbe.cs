using Microsoft.Win32;

namespace TorteZo.CEB
{
    public interface ICEBInstallProbe
    {
        bool IsInstalled(RegistryHive hive);
        string GetInstallDir(RegistryHive hive);
        string GetVersion(RegistryHive hive);
        /// <summary>
        /// Keyed by install directory rather than hive. Null means unknown, and it is used only
        /// when there is no last-active timestamp.
        /// </summary>
        System.DateTime? GetInstallTimeUtc(string installDir);
    }

    public interface ICEBLastActiveReader
    {
        // Latest last-active timestamp across all users, null if none.
        System.DateTime? GetMaxAcrossUsers();
    }

    public interface ICEBUninstaller
    {
        // Returns whether the uninstall succeeded and the setup.exe exit code (-1 if it did not run).
        (bool Succeeded, int ExitCode) Run(RegistryHive hive, string installDir, string version);
    }

    /// <summary>
    /// NotSet is the first member, so default(PolicyDecision) is NotSet, which falls through to the
    /// next layer.
    /// </summary>
    public enum PolicyDecision
    {
        NotSet,
        Remove,
        Keep,
    }

    public interface IGacsPolicyReader
    {
        PolicyDecision Read();
    }

    public interface IGpoPolicyReader
    {
        PolicyDecision Read();
    }

    public interface IClock
    {
        /// <summary>
        /// Compared directly against the UTC install and last-active timestamps, so it must also be
        /// UTC.
        /// </summary>
        System.DateTime UtcNow { get; }
    }
}
