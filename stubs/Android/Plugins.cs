// Stands in for the Android-side start-up members of the plugins the head initialises (Popup, FFImageLoading, CurrentActivity, UserDialogs, PopupMenu, push, permissions).
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }
        public static void Init(Context context, Bundle bundle) => IsInitialized = true;
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }
        public static void Init(bool? enableFastRenderer) => IsInitialized = true;
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        sealed class Implementation : ICurrentActivity
        {
            public Activity Activity { get; private set; }
            public void Init(Activity activity, Bundle bundle) => Activity = activity;
        }

        public static ICurrentActivity Current { get; } = new Implementation();
    }
}

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static Func<Activity> TopActivity { get; private set; }
        public static void Init(Func<Activity> topActivityFunc) => TopActivity = topActivityFunc;
    }
}

namespace Xam.Plugin.Droid
{
    public static class PopupEffect
    {
        public static bool IsInitialized { get; private set; }
        public static void Init() => IsInitialized = true;
    }
}

namespace Plugin.FirebasePushNotification
{
    public static class FirebasePushNotificationManager
    {
        /// <summary>Called from the app's Application.OnCreate: the messaging service issues the device's token (a new
        /// one when reset) and hands it on the main thread once the app has started.</summary>
        public static void Initialize(Context context, bool resetToken)
        {
            var push = (FirebasePushNotificationImplementation)CrossFirebasePushNotification.Current;
            var token = resetToken || push.Token == null ? Guid.NewGuid().ToString("N") : push.Token;
            Looper.MainLooper.Post(() => push.SetToken(token));
        }

        /// <summary>A launch or new intent from a tapped notification: its extras are the notification's data,
        /// handed to the push plugin as opened (or as an action, when it names one).</summary>
        public static void ProcessIntent(Activity activity, Intent intent, bool enableDelayedResponse = true)
        {
            var extras = intent?.Extras;
            if (extras == null || extras.KeySet().Count == 0) return;
            var data = new System.Collections.Generic.Dictionary<string, object>();
            foreach (var key in extras.KeySet()) if (extras.GetString(key) != null) data[key] = extras.GetString(key);
            (CrossFirebasePushNotification.Current as FirebasePushNotificationImplementation)?.OpenNotification(data, extras.GetString("action_identifier", ""));
        }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>The answer to the last permission request, by permission name.</summary>
        public System.Collections.Generic.Dictionary<string, Android.Content.PM.Permission> Results { get; } = new System.Collections.Generic.Dictionary<string, Android.Content.PM.Permission>();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            for (int i = 0; i < permissions.Length && i < grantResults.Length; i++) Results[permissions[i]] = grantResults[i];
        }
    }
}
