using UpdaterServiceUtility;

namespace TorteZo
{
    // The updater's IUpdaterHelper: forwards to the native helper module.
    public sealed class UpdaterHelper : IUpdaterHelper
    {
        public void WriteUILog(string log)
        {
            NativeUpdaterHelper.WriteUILog(log);
        }

        public bool IsUserAdmin()
        {
            return NativeUpdaterHelper.IsUserAdmin();
        }
    }
}
