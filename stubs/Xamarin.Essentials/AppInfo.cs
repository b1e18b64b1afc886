// Stand-in for Xamarin.Essentials (whose netstandard build throws): the installed app's name and version, and the versions launched.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        static AppInfo()
        {
            var name = (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName();
            SetApp(name.Name, name.Version.ToString(3), name.Version.Revision.ToString());
        }

        public static string Name { get; private set; }

        public static string VersionString { get; private set; }

        public static string BuildString { get; private set; }

        public static Version Version => Version.TryParse(VersionString, out var v) ? v : new Version(0, 0);

        // Platform side: what the installed package says.
        public static void SetApp(string name, string versionString, string build)
        {
            Name = name;
            VersionString = versionString;
            BuildString = build;
        }
    }

    public static class VersionTracking
    {
        static readonly List<string> _versions = new List<string>();
        static readonly List<string> _builds = new List<string>();

        public static string CurrentVersion => AppInfo.VersionString;

        public static string CurrentBuild => AppInfo.BuildString;

        // Versions and builds launched in this process, oldest first.
        public static IReadOnlyList<string> VersionHistory
        {
            get { lock (_versions) return _versions.ToArray(); }
        }

        public static IReadOnlyList<string> BuildHistory
        {
            get { lock (_versions) return _builds.ToArray(); }
        }

        /// <summary>
        /// Unlike Xamarin.Essentials, which keeps version and build history in preferences across
        /// launches and adds the current version when first used, this stub keeps history in memory
        /// for this process only, and it stays empty until Track is called.
        /// </summary>
        public static void Track()
        {
            lock (_versions)
            {
                if (!_versions.Contains(CurrentVersion))
                    _versions.Add(CurrentVersion);
                if (!_builds.Contains(CurrentBuild))
                    _builds.Add(CurrentBuild);
            }
        }
    }
}
