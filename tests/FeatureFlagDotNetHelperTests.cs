/*
 * Tests the instance API of FeatureFlagDotNetHelper against a flags file. Each test writes
 * name=value lines through FlagsFile, which points FEATURE_FLAGS_FILE at them. It then asks a
 * helper initialised from the test output folder for bool, string, DWORD and plugin flags. A flag
 * that is present gives its value with status FLAG_FOUND. A name that is absent gives false, an
 * empty string or 0, with FLAG_NOTFOUND.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static FeatureFlagDotNetHelper.FeatureFlagDotNetHelper;

namespace TorteZo.Tests
{
    public class FeatureFlagDotNetHelperTests
    {
        private readonly FeatureFlagDotNetHelper.FeatureFlagDotNetHelper _flags = GetFeatureFlagHelper();

        public FeatureFlagDotNetHelperTests()
        {
            // xUnit builds a new test class instance for each test, so Init runs before every test
            // and must return true for the test to go on.
            Assert.True(_flags.Init(AppDomain.CurrentDomain.BaseDirectory));
        }

        [Fact]
        public void LookupsAnswerTheFlagsFileThroughTheModuleInTheGivenFolder()
        {
            using (new FlagsFile("isAuthmanLiteEnabled=false", "isAotLogCollectionEnabled=true", "GetUpdaterChannelingConfig=3",
                "NewUi=true", "Name=release", "Count=42", "PluginA=true", "PluginB=false"))
            {
                // Status starts as FLAG_NOTFOUND and is reset between calls, so each FLAG_FOUND
                // result proves that the call itself set it.
                var status = FEATURE_FLAG_STATUS.FLAG_NOTFOUND;
                var plugins = new Dictionary<string, bool>();

                Assert.False(_flags.isAuthmanLiteEnabled());
                Assert.True(_flags.isAotLogCollectionEnabled());
                Assert.Equal(3, _flags.GetUpdaterChannelingConfig());
                Assert.True(_flags.isFeatureEnabled("NewUi", ref status));
                Assert.Equal(FEATURE_FLAG_STATUS.FLAG_FOUND, status);
                status = FEATURE_FLAG_STATUS.FLAG_NOTFOUND;
                Assert.Equal("release", _flags.getFeatureFlagStringValue("Name", ref status));
                Assert.Equal(FEATURE_FLAG_STATUS.FLAG_FOUND, status);
                status = FEATURE_FLAG_STATUS.FLAG_NOTFOUND;
                Assert.Equal(42, _flags.getFeatureFlagDwordValue("Count", ref status));
                Assert.Equal(FEATURE_FLAG_STATUS.FLAG_FOUND, status);
                // The plugin results come back through the ref dictionary, one entry for each
                // requested name.
                _flags.GetPluginsFeatureFlagStatus(new List<string> { "PluginA", "PluginB" }, ref plugins);
                Assert.Equal(new Dictionary<string, bool> { { "PluginA", true }, { "PluginB", false } }, plugins);
            }
        }

        [Fact]
        public void FlagsMissingFromTheFileAnswerFalseAndNotFound()
        {
            using (new FlagsFile("Other=true"))
            {
                // Here status starts as FLAG_FOUND, the reverse of the test above, so
                // FLAG_NOTFOUND can only come from the call.
                var status = FEATURE_FLAG_STATUS.FLAG_FOUND;

                // isConnectionLeaseEnabled reads a flag this file lacks, so it answers false.
                Assert.False(_flags.isConnectionLeaseEnabled());
                Assert.False(_flags.isFeatureEnabled("Missing", ref status));
                Assert.Equal(FEATURE_FLAG_STATUS.FLAG_NOTFOUND, status);
                status = FEATURE_FLAG_STATUS.FLAG_FOUND;
                Assert.Equal(string.Empty, _flags.getFeatureFlagStringValue("Missing", ref status));
                Assert.Equal(FEATURE_FLAG_STATUS.FLAG_NOTFOUND, status);
                status = FEATURE_FLAG_STATUS.FLAG_FOUND;
                Assert.Equal(0, _flags.getFeatureFlagDwordValue("Missing", ref status));
                Assert.Equal(FEATURE_FLAG_STATUS.FLAG_NOTFOUND, status);
            }
        }
    }
}
