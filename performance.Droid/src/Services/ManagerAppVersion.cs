/*
 * Provides app version, build number, OS release and app shutdown on Android. The assembly-level
 * Xamarin.Forms Dependency attribute registers it, so shared code can resolve it as
 * IManagerAppVersion.
 */
using Android.Content.PM;
using Android.OS;
using performance.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(performance.Droid.Services.ManagerAppVersion))]

namespace performance.Droid.Services
{
    public class ManagerAppVersion : IManagerAppVersion
    {
        /// <summary>
        /// Reads the package's VersionCode through MainActivity.Instance, so that instance must
        /// already be set when this is called.
        /// </summary>
        public string GetBuildNumber()
        {
            var context = MainActivity.Instance;
            PackageManager manager = context.PackageManager;
            PackageInfo info = manager.GetPackageInfo(context.PackageName, 0);
            return info.VersionCode.ToString();
        }

        public string OSVersion
        {
            get
            {
                return Build.VERSION.Release;
            }
        }

        public string AppVersionName()
        {
            var context = MainActivity.Instance;
            PackageManager manager = context.PackageManager;
            PackageInfo info = manager.GetPackageInfo(context.PackageName, 0);
            return info.VersionName;
        }

        /// <summary>
        /// FinishAffinity finishes this activity and every activity below it in the current task
        /// that shares its affinity.
        /// </summary>
        public void CloseApplication()
        {
            MainActivity.Instance.FinishAffinity();
        }

        public string HardwareMode()
        {
            return string.Empty;
        }
    }
}
