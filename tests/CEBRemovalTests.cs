using System;
using System.IO;
using TorteZo;
using TorteZo.CEB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorteZo.Tests
{
    public class CEBRemovalTests
    {
        [Fact]
        public void RunWithTheFeatureSwitchedOffOnlyLogsThatItSkips()
        {
            var logPath = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("TORTEZO_HELPER_LOG", logPath);
            try
            {
                var registryBefore = RegistrySnapshot.Take();

                CEBRemoval.Run(new UpdaterHelper());

                Assert.Equal(new[] { "CEB removal: feature disabled; skipping orchestrator." }, File.ReadAllLines(logPath));
                Assert.Equal(registryBefore, RegistrySnapshot.Take());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TORTEZO_HELPER_LOG", null);
                File.Delete(logPath);
            }
        }
    }
}
