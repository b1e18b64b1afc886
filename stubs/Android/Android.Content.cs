// Stands in for Android.Content and Android.Content.PM: Context, Intent, and the package manager reading AndroidManifest.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.OS;

namespace Android.Content
{
    public class Context
    {
        PM.PackageManager packageManager;

        /// <summary>Every intent an app starts (a URL opened, a share, ...); the device shows them.</summary>
        public static event Action<Intent> ActivityStarted;

        static readonly Dictionary<string, XDocument> manifests = new Dictionary<string, XDocument>();

        /// <summary>The head's AndroidManifest.xml, copied beside its built assembly.</summary>
        public virtual XDocument Manifest
        {
            get
            {
                foreach (var dir in new[] { Path.GetDirectoryName(GetType().Assembly.Location), AppContext.BaseDirectory })
                {
                    var file = Path.Combine(dir ?? "", "AndroidManifest.xml");
                    lock (manifests)
                    {
                        if (!manifests.TryGetValue(file, out var manifest) && File.Exists(file)) manifests[file] = manifest = XDocument.Load(file);
                        if (manifest != null) return manifest;
                    }
                }
                throw new FileNotFoundException("AndroidManifest.xml is not beside the app");
            }
        }

        public string PackageName => (string)Manifest.Root.Attribute("package");
        public PM.PackageManager PackageManager => packageManager ??= new PM.PackageManager(this);
        /// <summary>
        /// Starts no activity; it only raises ActivityStarted, where Android would resolve and
        /// launch one.
        /// </summary>
        public virtual void StartActivity(Intent intent) => ActivityStarted?.Invoke(intent);
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";

        public Intent() { }
        public Intent(string action, string dataString = null) { Action = action; DataString = dataString; }

        public string Action { get; set; }
        public string DataString { get; set; }
        /// <summary>Null while no extra was put, as on Android.</summary>
        public Bundle Extras { get; private set; }

        public Intent PutExtra(string name, string value)
        {
            (Extras ??= new Bundle()).PutString(name, value);
            return this;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800 }

    public enum ScreenOrientation { Unspecified = -1, SensorPortrait = 7 }

    public enum Permission { Denied = -1, Granted = 0 }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public class PackageManager
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        readonly Context context;
        public PackageManager(Context context) { this.context = context; }

        /// <summary>
        /// Ignores flags and reads only the manifest beside the app. It throws ArgumentException
        /// for any other package, where Android throws PackageManager.NameNotFoundException.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var root = context.Manifest.Root;
            if ((string)root.Attribute("package") != packageName) throw new ArgumentException("Package not installed: " + packageName);
            return new PackageInfo { PackageName = packageName, VersionName = (string)root.Attribute(A + "versionName"), VersionCode = (int?)root.Attribute(A + "versionCode") ?? 0 };
        }

        /// <summary>The application's android:label.</summary>
        public string GetApplicationLabel() => (string)context.Manifest.Root.Element("application")?.Attribute(A + "label");
    }
}
