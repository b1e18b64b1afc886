// Stands in for Xamarin.Forms.Platform.Android's Forms class: SetFlags, and Init, which installs headless platform services on the main Looper.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly List<string> flags = new List<string>();

        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void SetFlags(params string[] newFlags)
        {
            if (IsInitialized) return; // on a phone, flags set again after Init (a recreated activity) have no effect
            flags.AddRange(newFlags);
        }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            var looper = Looper.MainLooper ?? Looper.PrepareMainLooper();
            Device.PlatformServices = new Platform.Android.PlatformServices(activity, looper);
            // Animations tick on this main thread, not on one an earlier start left behind.
            Xamarin.Forms.Internals.Ticker.SetDefault(null);
            if (IsInitialized) return;
            Device.Info = new Platform.Android.PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(flags.ToArray());
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResources>();
            var package = activity.PackageManager.GetPackageInfo(activity.PackageName, 0);
            Xamarin.Essentials.AppInfo.SetApp(activity.PackageManager.GetApplicationLabel(), package.VersionName, package.VersionCode.ToString());
            Xamarin.Essentials.Launcher.Opened += uri => Context.StartActivity(new Intent(Intent.ActionView, uri));
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    sealed class PhoneInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed at 1080 by 1920 pixels with scale 3, that is 360 by 640 units, on every run; on
        /// Android these come from the display's metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                resources[key] = new Style(typeof(Label));
            return resources;
        }
    }

    sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly Context context;
        readonly Looper looper;

        public PlatformServices(Context context, Looper looper) { this.context = context; this.looper = looper; }

        public bool IsInvokeRequired => !looper.IsCurrentThread;
        /// <summary>
        /// Always Light, where Android reports the system's dark or light mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => looper.Post(action);
        public Ticker CreateTicker() => new LooperTicker(looper);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        /// <summary>
        /// Measures no native view: height is always 40 and width is the constraint, or 100 when
        /// unconstrained, where Android measures the real control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(double.IsInfinity(widthConstraint) ? 100 : widthConstraint, 40));

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// Files go to a folder named after the package in the temporary directory, where Android
        /// uses the app's private storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => new Store(Path.Combine(Path.GetTempPath(), context.PackageName ?? "app"));
        public void OpenUriAction(Uri uri) => context.StartActivity(new Intent(Intent.ActionView, uri.ToString()));
        public void QuitApplication() => (context as global::Android.App.Activity)?.Finish();

        /// <summary>Ticks on the main thread; the first tick keeps the phone busy, so a timer that fires once is waited for.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var ms = (long)interval.TotalMilliseconds;
            void Tick() { if (callback()) looper.PostDelayed(Tick, ms); }
            looper.PostDelayed(Tick, ms, busy: true);
        }

        /// <summary>Animation frames every 16 ms on the main thread while an animation runs.</summary>
        sealed class LooperTicker : Ticker
        {
            readonly Looper looper;
            bool enabled;
            public LooperTicker(Looper looper) { this.looper = looper; }
            protected override void EnableTimer() { if (!enabled) { enabled = true; Frame(); } }
            protected override void DisableTimer() => enabled = false;
            void Frame() => looper.PostDelayed(() => { if (enabled) { SendSignals(); Frame(); } }, 16, busy: true);
        }

        sealed class Store : IIsolatedStorageFile
        {
            readonly string root;
            public Store(string root) { this.root = root; Directory.CreateDirectory(root); }
            string Full(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }
    }
}
