/*
 * Android launch activity for a Xamarin.Forms app: it initializes the popup, Forms, Firebase,
 * image caching, current-activity, dialog and popup-effect libraries, then loads the shared App.
 * Notification data on the launch intent is copied into AppMobileSettings with a navigation flag
 * before the App is constructed, while notifications delivered later through OnNewIntent are built
 * into a PushNotification and shown at once via App.ShowMessage. Permission and activity results
 * are forwarded to their plugins, and CurrentFocus is reported as null for the duration of each
 * touch dispatch.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.OS;
using Firebase;
using Xamarin.Forms;
using Android.Content;
using Plugin.FirebasePushNotification;
using Plugin.Permissions;
using performance.Helpers;
using performance.Models;
using performance.Droid.Services;
using FFImageLoading.Forms.Platform;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Rg.Plugins.Popup;
using Acr.UserDialogs;
using Xam.Plugin.Droid;

namespace performance.Droid
{
    [Activity(Label = "BetterR", Icon = "@drawable/ic_launcher", Theme = "@style/Accent.Myself", MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize,
        ScreenOrientation = ScreenOrientation.SensorPortrait,
        WindowSoftInputMode = SoftInput.AdjustNothing)]

    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        // Static instance
        public static MainActivity Instance;

        /// <summary>
        /// True only inside DispatchTouchEvent; while set, the CurrentFocus override returns null
        /// instead of the real focused view.
        /// </summary>
        private bool _lieAboutCurrentFocus;

        /// <summary>
        /// The order of steps matters: the tab and toolbar layout resources are assigned before
        /// base.OnCreate, and the Forms flags are set before Forms.Init, since Xamarin.Forms reads
        /// both during those calls.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);


            Xamarin.Forms.Forms.SetFlags("CollectionView_Experimental");
            Xamarin.Forms.Forms.SetFlags("CarouselView_Experimental");


            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            FirebaseApp.InitializeApp(this);
            CachedImageRenderer.Init(true);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, savedInstanceState);
            UserDialogs.Init(() => this);
            PopupEffect.Init();

            // Instance is published before LoadApplication, so code running while the App is
            // constructed can already reach this activity through it.
            Instance = this;
            // Process tap on notification (if opens from firebase notification)

            ProcessTapOnPushNotificationAppClosed(this.Intent);

            // By this point any launch-intent notification has been written to AppMobileSettings,
            // so the App sees it from its first moment.
            LoadApplication(new App());

            // The same launch intent is also passed to the push notification plugin, after the App
            // exists.
            FirebasePushNotificationManager.ProcessIntent(this, Intent, true);

            // Replaces the AdjustNothing mode declared in the Activity attribute with resize; it
            // runs after LoadApplication because it goes through Application.Current.
            Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

        }

        /// <summary>
        /// Handles intents delivered to the running activity. Missing extras read as empty strings,
        /// and the intent is acted on only when category parses as an integer and both title and
        /// message are non-blank; for example category "3", title "Hi" and an empty message shows
        /// nothing, and category "news" is ignored before any other key is read.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            if (intent != null && intent.Extras != null)
            {
                string category = intent.Extras.GetString("category", string.Empty);

                if (!string.IsNullOrWhiteSpace(category) && int.TryParse(category, out _))
                {
                    string id = intent.Extras.GetString("action_notification_id", string.Empty);
                    string title = intent.Extras.GetString("title", string.Empty);
                    string message = intent.Extras.GetString("message", string.Empty);
                    string messageid = intent.Extras.GetString("messageid", string.Empty);

                    string channelid = intent.Extras.GetString("channelid", string.Empty);
                    string memberid = intent.Extras.GetString("memberid", string.Empty);
                    string extra = intent.Extras.GetString("extra", string.Empty);
                    string iconnumber = intent.Extras.GetString("iconnumber", string.Empty);
                    string iddata = intent.Extras.GetString("iddata", string.Empty);
                    // Unlike the launch path, a notification is only built when it has both a
                    // title and a message.
                    if (!string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(message))
                    {
                        PushNotification notification = new PushNotification
                        {
                            ID = id,
                            Title = title,
                            Message = message,
                            MessageId = messageid,
                            MemberId = memberid,
                            CategoryStr = category,
                            ChannelId = channelid,
                            Extra = extra,
                            IconNumber = iconnumber,
                            IdData = iddata
                        };
                        App.ShowMessage(notification, false);
                    }

                }
            }


        }

        /// <summary>
        /// Called from OnCreate with the launch intent. Instead of showing anything, it stores
        /// every extra in AppMobileSettings, with no title or message check, so a numeric category
        /// alone is enough to set the navigation flag. Any exception thrown while reading or
        /// storing is caught and discarded, so OnCreate continues.
        /// </summary>
        public void ProcessTapOnPushNotificationAppClosed(Intent intent)
        {
            try
            {
                if (intent != null && this.Intent.Extras != null)
                {
                    string category = intent.Extras.GetString("category", string.Empty);

                    if (!string.IsNullOrWhiteSpace(category) && int.TryParse(category, out _))
                    {
                        string id = intent.Extras.GetString("action_notification_id", string.Empty);
                        string title = intent.Extras.GetString("title", string.Empty);
                        string message = intent.Extras.GetString("message", string.Empty);
                        string messageid = intent.Extras.GetString("messageid", string.Empty);

                        string channelid = intent.Extras.GetString("channelid", string.Empty);
                        string memberid = intent.Extras.GetString("memberid", string.Empty);
                        string extra = intent.Extras.GetString("extra", string.Empty);
                        string iconnumber = intent.Extras.GetString("iconnumber", string.Empty);
                        string iddata = intent.Extras.GetString("iddata", string.Empty);

                        AppMobileSettings.NotificationID = id;
                        AppMobileSettings.NotificationTitle = title;
                        AppMobileSettings.NotificationMessage = message;
                        AppMobileSettings.NotificationMessageId = messageid;
                        AppMobileSettings.NotificationMemberId = memberid;
                        AppMobileSettings.NotificationChannelId = channelid;
                        AppMobileSettings.NotificationExtra = extra;
                        AppMobileSettings.NotificationIconNumber = iconnumber;
                        // Category is stored as the raw string that passed the integer check, not
                        // as the parsed number.
                        AppMobileSettings.NotificationCategory = category;

                        AppMobileSettings.NotificationIDData = iddata;

                        // Set last, after all notification fields are stored, to mark that
                        // AppMobileSettings holds a notification from a launch tap.
                        AppMobileSettings.NotificationNavigateToFromPush = true;

                    }
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Results go to Plugin.Permissions first so that its pending permission requests receive
        /// the answer, then to the base activity.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Every activity result is forwarded to GoogleManager, whatever its requestCode.
            GoogleManager.OnActivityResult(requestCode, resultCode, data);
          
        }

        /// <summary>
        /// The flag is raised only around the base dispatch, so any CurrentFocus read made while
        /// the touch event is processed gets null, and reads at other times get the real focus.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            _lieAboutCurrentFocus = true;
            bool result = base.DispatchTouchEvent(ev);
            _lieAboutCurrentFocus = false;
            return result;
        }

        /// <summary>
        /// Returns null only while a touch event is being dispatched; otherwise it defers to the
        /// base property.
        /// </summary>
        public override Android.Views.View CurrentFocus
        {
            get
            {
                if (_lieAboutCurrentFocus)
                {
                    return null;
                }
                else
                {
                    return base.CurrentFocus;
                }
            }
        }
    }
}
