// Stands in for Android.App: Application, Activity and its lifecycle, the [Application] and [Activity] attributes, ActivityManager.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public enum Importance { Foreground = 100, Visible = 200, Service = 300, Cached = 400, Gone = 1000 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public Views.SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    /// <summary>The app's process-wide object: Android creates it and calls OnCreate before any activity.</summary>
    public class Application : Context
    {
        public Application(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }
        public virtual void OnCreate() { }
    }

    public class ActivityManager
    {
        public class RunningAppProcessInfo
        {
            public Importance Importance { get; set; } = Importance.Cached;
        }

        /// <summary>The process is in the foreground while an activity is resumed.</summary>
        public static void GetMyMemoryState(RunningAppProcessInfo outState) =>
            outState.Importance = Activity.Resumed != null ? Importance.Foreground : Importance.Cached;
    }

    /// <summary>The Perform* methods are the system's side: the device calls them as Android would.</summary>
    public class Activity : Context
    {
        internal static Activity Resumed;

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        /// <summary>
        /// Always null here, where Android returns the view that has focus.
        /// </summary>
        public virtual Views.View CurrentFocus => null;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { Resumed = this; }
        protected virtual void OnPause() { if (Resumed == this) Resumed = null; }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        /// <summary>
        /// Returns true without sending the event anywhere, unlike Android, which dispatches it to
        /// the window's views.
        /// </summary>
        public virtual bool DispatchTouchEvent(Views.MotionEvent ev) => true;
        public virtual void OnBackPressed() => Finish();

        /// <summary>Every activity started for a result (the device answers it through PerformActivityResult).</summary>
        public static event Action<Activity, Intent, int> ActivityForResultStarted;

        public void StartActivityForResult(Intent intent, int requestCode) => ActivityForResultStarted?.Invoke(this, intent, requestCode);

        /// <summary>
        /// Only sets IsFinishing; unlike Android, no pause, stop or destroy follows.
        /// </summary>
        public virtual void Finish() => IsFinishing = true;
        /// <summary>
        /// Finishes only this activity, where Android also finishes those below it in the task with
        /// the same affinity.
        /// </summary>
        public void FinishAffinity() => Finish();

        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy() => OnDestroy();
        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}
