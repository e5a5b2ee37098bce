using Microsoft.Win32;
using TorteZo.CEB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorteZo.Tests
{
    /// <summary>
    /// Every test shares the process environment variables and the same registry keys, so the
    /// assembly turns off parallel running.
    /// </summary>
    public class CEBRemovalTests
    {
        [Fact]
        public void RunWithTheFeatureSwitchedOffOnlyLogsThatItSkips()
        {
            using (var ceb = new CebEnvironment())
            {
                ceb.Install(Registry.CurrentUser);
                ceb.SetGacs("{\"Browser\":{\"RemoveObrotroEnterpriseBrowser\":true}}");

                // The install exists and GACS asks for removal, yet with the feature off the run
                // only logs and changes nothing.
                CEBRemoval.Run(new UpdaterHelper());

                Assert.Equal(new[] { "CEB removal: feature disabled; skipping orchestrator." }, ceb.Log());
                Assert.True(System.IO.File.Exists(ceb.BrowserExe));
                Assert.Empty(ceb.Events());
                Assert.NotNull(Registry.CurrentUser.OpenSubKey(CebEnvironment.InstallKey));
                Assert.Null(Registry.CurrentUser.OpenSubKey(CebEnvironment.MarkerKey));
            }
        }
    }
}
