namespace UpdaterServiceUtility
{
    // The updater's services as the CEB removal uses them: its UI log and the caller's rights.
    public interface IUpdaterHelper
    {
        void WriteUILog(string log);
        bool IsUserAdmin();
    }
}
