// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: loads the Forms app and drives its lifecycle from the activity's.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Derives from Activity here, whereas the Xamarin.Forms class derives from AppCompatActivity,
    /// and OnCreate below only calls the base, where the Xamarin.Forms class also sets up its own
    /// state.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        Application application;
        bool started, stopped;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState) => base.OnCreate(savedInstanceState);

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new System.ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            Platform.Attach(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null) return;
            if (!started) application.SendStart();
            else if (stopped) application.SendResume();
            started = true;
            stopped = false;
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (application != null) Platform.Current?.Show();
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (application == null) return;
            stopped = true;
            application.SendSleep();
        }

        public override void OnBackPressed()
        {
            if (Platform.Current?.SendBackButtonPressed() == true) return;
            base.OnBackPressed();
        }

        protected override void OnNewIntent(Intent intent) => base.OnNewIntent(intent);
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) => base.OnActivityResult(requestCode, resultCode, data);
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) => base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        public override bool DispatchTouchEvent(global::Android.Views.MotionEvent ev) => base.DispatchTouchEvent(ev);
        public override global::Android.Views.View CurrentFocus => base.CurrentFocus;
    }
}
