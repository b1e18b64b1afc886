// Stand-in for the Plugin.FirebasePushNotification package: keeps the token, the subscribed topics and the notifications shown; the phone drives it.
using Plugin.FirebasePushNotification.Abstractions;
using System.Collections.Generic;
using System.Linq;

namespace Plugin.FirebasePushNotification
{
    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new FirebasePushNotificationImplementation();
    }

    public class FirebasePushNotificationImplementation : IFirebasePushNotification
    {
        readonly object _lock = new object();
        readonly List<string> _topics = new List<string>();
        readonly List<(string Tag, int Id)> _shown = new List<(string, int)>();

        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
        public event FirebasePushNotificationResponseEventHandler OnNotificationAction;

        public string Token { get; private set; }

        public string[] SubscribedTopics
        {
            get { lock (_lock) return _topics.ToArray(); }
        }

        // Notifications on the phone's notification bar, by tag and id.
        public (string Tag, int Id)[] ShownNotifications
        {
            get { lock (_lock) return _shown.ToArray(); }
        }

        public void Subscribe(string topic) => Subscribe(new[] { topic });

        public void Subscribe(string[] topics)
        {
            lock (_lock)
                _topics.AddRange(topics.Where(t => !string.IsNullOrEmpty(t) && !_topics.Contains(t)).Distinct());
        }

        public void Unsubscribe(string topic)
        {
            lock (_lock) _topics.Remove(topic);
        }

        public void UnsubscribeAll()
        {
            lock (_lock) _topics.Clear();
        }

        public void RemoveNotification(string tag, int id)
        {
            lock (_lock) _shown.Remove((tag, id));
        }

        // Platform side: the messaging service issued a new token.
        public void SetToken(string token)
        {
            Token = token;
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(token));
        }

        // Platform side: a notification arrived; with a tag it is also shown on the notification bar under (tag, id).
        // In the background it goes to the bar alone: the app hears of it when it is tapped.
        public void ReceiveNotification(IDictionary<string, object> data, string tag = null, int id = 0, bool inForeground = true)
        {
            if (tag != null)
                lock (_lock)
                    if (!_shown.Contains((tag, id)))
                        _shown.Add((tag, id));
            if (inForeground)
                OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        }

        // Platform side: the user tapped a notification, or one of its action buttons (identifier = the action's id).
        public void OpenNotification(IDictionary<string, object> data, string identifier = "")
        {
            var args = new FirebasePushNotificationResponseEventArgs(data, identifier);
            if (string.IsNullOrEmpty(identifier))
                OnNotificationOpened?.Invoke(this, args);
            else
                OnNotificationAction?.Invoke(this, args);
        }
    }
}
