/*
 * Entry point: runs the CEB removal through the native-backed updater helper.
 */
using TorteZo.CEB;

namespace TorteZo
{
    public static class Program
    {
        public static void Main()
        {
            CEBRemoval.Run(new UpdaterHelper());
        }
    }
}
