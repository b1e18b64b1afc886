using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The app keeps its state in statics (settings, navigation), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace performance.Tests
{
    static class TestSetup
    {
        public static readonly string SettingsFile = Path.Combine(Path.GetTempPath(), $"performance-tests-{Guid.NewGuid():N}.json");

        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("PERFORMANCE_SETTINGS_FILE", SettingsFile);
        }
    }
}
