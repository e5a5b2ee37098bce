/*
 * Tests the static FeatureFlagHelper. A class fixture registers the module's path in the machine
 * hive and triggers the static constructor before any test in the class runs. Each test then
 * writes a flags file through FlagsFile and reads it through the bool, string, DWORD and plugin
 * lookups, both the forms with a found flag and the shorter forms without one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Obrotro.FeatureFlagsWrapper;
using Xunit;

namespace TorteZo.Tests
{
    // The static wrapper loads its module once, from the path the registry gives for this architecture.
    public sealed class FeatureFlagModuleRegistration : IDisposable
    {
        /// <summary>
        /// Covers only the registration key, so the sandbox's disposal also covers it.
        /// </summary>
        private readonly RegistrySandbox _registry = new RegistrySandbox((Registry.LocalMachine, FeatureFlagHelper.FeatureFlagHelperPath));

        public FeatureFlagModuleRegistration()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(FeatureFlagHelper.FeatureFlagHelperPath))
            {
                // All three architecture names point at the same file in the test output folder,
                // so the registration does not depend on which of these the process runs as.
                foreach (var architecture in new[] { "X64", "ARM64", "X86" })
                {
                    key.SetValue(architecture, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FeatureFlagHelper.FeatureFlagHelperDLL));
                }
            }
            // Forces the static constructor to run now, while the key exists. It runs at most once
            // per process, so whatever it loaded stays in use after Dispose removes the key.
            RuntimeHelpers.RunClassConstructor(typeof(FeatureFlagHelper).TypeHandle);
        }

        public void Dispose()
        {
            _registry.Dispose();
        }
    }

    public class FeatureFlagHelperTests : IClassFixture<FeatureFlagModuleRegistration>
    {
        [Fact]
        public void LookupsAnswerTheFlagsFileThroughTheModuleTheRegistryNames()
        {
            using (new FlagsFile("isAuthmanLiteEnabled=false", "isIcaFileInMemoryEnabled=true", "NewUi=true", "Name=release", "Count=42",
                "PluginA=true", "PluginB=false"))
            {
                // found starts false and is reset after each lookup, so true proves each call set
                // it.
                bool found = false;
                var plugins = new Dictionary<string, bool>();

                Assert.False(FeatureFlagHelper.isAuthmanLiteEnabled());
                Assert.True(FeatureFlagHelper.isIcaFileInMemoryEnabled());
                Assert.True(FeatureFlagHelper.isFeatureEnabled("NewUi", ref found));
                Assert.True(found);
                found = false;
                Assert.Equal("release", FeatureFlagHelper.getFeatureFlagStringValue("Name", ref found));
                Assert.True(found);
                found = false;
                Assert.Equal(42, FeatureFlagHelper.getFeatureFlagDwordValue("Count", ref found));
                Assert.True(found);
                // These shorter forms give no found flag; GetFeatureFlagDword returns a uint.
                Assert.True(FeatureFlagHelper.IsFeatureFlagEnabled("NewUi"));
                Assert.Equal(42u, FeatureFlagHelper.GetFeatureFlagDword("Count"));
                Assert.Equal("release", FeatureFlagHelper.GetFeatureFlagString("Name"));
                FeatureFlagHelper.GetPluginsFeatureFlagStatus(new List<string> { "PluginA", "PluginB" }, ref plugins);
                Assert.Equal(new Dictionary<string, bool> { { "PluginA", true }, { "PluginB", false } }, plugins);
                // A repeated name gives one entry, and PluginA from the previous call is gone: the
                // dictionary ends up holding only the names asked for in this call.
                FeatureFlagHelper.GetPluginsFeatureFlagStatus(new List<string> { "PluginB", "PluginB" }, ref plugins);
                Assert.Equal(new Dictionary<string, bool> { { "PluginB", false } }, plugins);
            }
        }

        [Fact]
        public void FlagsMissingFromTheFileAnswerFalseAndNotFound()
        {
            using (new FlagsFile("Other=true"))
            {
                // found starts true, so false proves that the lookup cleared it.
                bool found = true;

                Assert.False(FeatureFlagHelper.isAuthmanLiteEnabled());
                Assert.False(FeatureFlagHelper.isFeatureEnabled("Missing", ref found));
                Assert.False(found);
                found = true;
                Assert.Equal(string.Empty, FeatureFlagHelper.getFeatureFlagStringValue("Missing", ref found));
                Assert.False(found);
                // Without a found flag, a missing name is indistinguishable from one that is false
                // or empty.
                Assert.False(FeatureFlagHelper.IsFeatureFlagEnabled("Missing"));
                Assert.Equal(string.Empty, FeatureFlagHelper.GetFeatureFlagString("Missing"));
            }
        }
    }
}
