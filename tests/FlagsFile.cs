using System;
using System.IO;

namespace TorteZo.Tests
{
    // The FeatureFlagHelper stand-in's flags file, holding the given name=value lines while it lives.
    internal sealed class FlagsFile : IDisposable
    {
        private readonly string _path = Path.GetTempFileName();

        public FlagsFile(params string[] lines)
        {
            File.WriteAllLines(_path, lines);
            Environment.SetEnvironmentVariable("FEATURE_FLAGS_FILE", _path);
        }

        public void Dispose()
        {
            // Cleared before the delete so no later lookup follows the variable to a missing file.
            Environment.SetEnvironmentVariable("FEATURE_FLAGS_FILE", null);
            File.Delete(_path);
        }
    }
}
