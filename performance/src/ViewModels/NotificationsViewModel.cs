/*
 * Loads the user's notifications when created, and sets a message for a failed load or an empty
 * result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using performance.Models;
using performance.Services;

namespace performance.ViewModels
{
    /// <summary>
    /// The user's notifications, from GetNotifications.
    /// </summary>
    public class NotificationsViewModel : BaseViewModel
    {
        ObservableCollection<NotificationsModel> _notifications = new ObservableCollection<NotificationsModel>();
        string _errorTextMessage;

        public NotificationsViewModel()
        {
            // Started without awaiting, so the page sees the properties change when it completes.
            LoadDataAsync();
        }

        public ObservableCollection<NotificationsModel> Notifications
        {
            get => _notifications;
            set => SetProperty(ref _notifications, value);
        }

        public string ErrorTextMessage
        {
            get => _errorTextMessage;
            set => SetProperty(ref _errorTextMessage, value);
        }

        public async Task LoadDataAsync()
        {
            var (isSuccess, response, _) = await SessionManager.Instance.GetNotifications();
            if (!isSuccess)
            {
                // On failure the previous notifications stay as they were.
                ErrorTextMessage = Resources.ErrorOnGetServerData;
                return;
            }

            // A missing list in a successful response shows as empty.
            Notifications = new ObservableCollection<NotificationsModel>(response?.Data?.Notifications ?? new List<NotificationsModel>());
            // Null clears any earlier message once there are notifications to show.
            ErrorTextMessage = Notifications.Count == 0 ? "No tienes notificaciones." : null;
        }
    }
}
