using System;
using Android.App;
using Android.Runtime;
using Plugin.FirebasePushNotification;
using performance.Models;

namespace performance.Droid
{
    /// <summary>
    /// Created by Android before any activity. It starts the push plugin and hands each notification
    /// that arrives while the app runs to the app: an alert when it is in the foreground, else its screen.
    /// </summary>
    [Application]
    public class MainApplication : global::Android.App.Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            FirebasePushNotificationManager.Initialize(this, false);

            // The data keys are those MainActivity reads from a tapped notification's extras.
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                string Get(string key) => p.Data.TryGetValue(key, out object value) ? value?.ToString() ?? string.Empty : string.Empty;
                PushNotification notification = new PushNotification
                {
                    ID = Get("action_notification_id"),
                    Title = Get("title"),
                    Message = Get("message"),
                    MessageId = Get("messageid"),
                    MemberId = Get("memberid"),
                    CategoryStr = Get("category"),
                    ChannelId = Get("channelid"),
                    Extra = Get("extra"),
                    IconNumber = Get("iconnumber"),
                    IdData = Get("iddata")
                };
                App.ShowMessage(notification, Helper.Helper.IsForeground());
            };
        }
    }
}
