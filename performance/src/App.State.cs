/*
 * Keeps app-wide state as static members of App, so any code can read or set these values without
 * an App instance, and they last for the life of the process.
 */
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using Plugin.Settings;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance
{
    public partial class App : Application
    {
        public static bool ReloadWall { get; set; } = false;
        public static bool ReloadReconocimiento { get; set; } = false;
        public static bool ReloadAllChat { get; set; } = false;
        public static double SafeAreaBottom { get; set; } = 0;
        /// <summary>
        /// Starts true, so anything read before a connectivity check treats the device as online.
        /// </summary>
        public static bool IsInternetAvailable = true;
        public static bool ReloadUserToken = false;
        public static bool ReloadLoginGoogle = false;
        public static bool IsGameActive = true;
        public static bool IsShowingImage = false;
        public static bool LoadingVerison = false;
    }
}
