/*
 * Application shell that builds the root navigation page, tracks network state and the game
 * window, and turns push notifications into navigation. A notification reaches ShowMessage either
 * live or, after a cold start from a push, via LoadFromPushNotification, which rebuilds it from
 * persisted settings. ShowMessage then picks ReceiveNotificationOnForeground, which asks before
 * navigating, or TapOnNotification, which navigates at once. Both paths clear the notification
 * from the notification center at the end. Static state shared across these methods includes
 * AppNavigation, IsInternetAvailable, ReloadUserToken, IsGameActive and LoadingVerison. LogOut
 * clears the signed-in user and returns to the login flow through the root InitializePage.
 */
using performance.Controls;
using performance.Game;
using performance.Helpers;
using performance.Interfaces;
using performance.Models;
using performance.Services;
using performance.ViewModels;
using performance.Views;
using performance.Views.Chat;
using Plugin.FirebasePushNotification;
using Plugin.FirebasePushNotification.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace performance
{
    public partial class App : Application
    {
        /// <summary>
        /// Static handle to the running instance, assigned in the constructor before any other
        /// member can use it.
        /// </summary>
        public static App CurrentApp { get; private set; }
        /// <summary>
        /// Navigation of the root page built in the constructor; LogOut searches its stack and the
        /// connectivity handler pops from it.
        /// </summary>
        public static INavigation AppNavigation { get; internal set; }
        public App()
        {
            InitializeComponent();
            App.CurrentApp = this;
            // The root page wraps InitializePage, so it stays at the bottom of the stack; LogOut
            // depends on finding it there after popping to root.
            var newMainPage = new ExtendedNavigationPage(new InitializePage());
            newMainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            AppNavigation = newMainPage.Navigation;

            Current.MainPage = newMainPage;
            MainPage.SetValue(NavigationPage.BarBackgroundColorProperty, Color.White);
            MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);

            // The events are static or singleton-wide, so each handler is removed before it is
            // added; if App is constructed again, a handler is still attached once and does not
            // fire twice.
            CrossFirebasePushNotification.Current.OnTokenRefresh -= PushNotificationService.OnTokenRefresh;
            CrossFirebasePushNotification.Current.OnTokenRefresh += PushNotificationService.OnTokenRefresh;
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

            CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) =>
            {
                if (!string.IsNullOrEmpty(p.Identifier))
                {
                    foreach (KeyValuePair<string, object> pair in p.Data)
                    {
                    }
                }
            };
            // Records the running version with Xamarin.Essentials so version history and
            // first-launch checks have data.
            VersionTracking.Track();
        }

        protected override void OnStart()
        {
            // Sets IsGameActive for today on each start; OnResume repeats this because the date
            // may have moved on while the app was suspended.
            CheckGameActivation();
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Network state is re-read on resume instead of relying only on change events.
            IsInternetAvailable = Connectivity.NetworkAccess == NetworkAccess.Internet;
            CheckGameActivation();
            // Handle when your app resumes
        }

        public async static void LogOut()
        {

            // Channel subscriptions are dropped first, while UserID still says who is signed in.
            PushNotificationService.RemoveAllReceiveNotifications();
            // All stored profile fields are reset, so anything reading AppMobileSettings after
            // this sees a signed-out user with level 0.
            AppMobileSettings.IsLogIn = false;
            AppMobileSettings.IsGoogleLogin = false;
            AppMobileSettings.UserEmail = "";
            AppMobileSettings.UserID = "";
            AppMobileSettings.UserLastName = "";
            AppMobileSettings.UserPictureUrl = "";
            AppMobileSettings.UserDisplayName = "";
            AppMobileSettings.UserName = "";
            AppMobileSettings.UserArea = "";
            AppMobileSettings.UserNivel = 0;

            DependencyService.Get<IGoogleManager>().LogOut(null);

            // The modal is popped first, then the stack is popped to root, leaving InitializePage
            // on top.
            await NavigationPageHelper.Instance.PopModalAsync();
            await NavigationPageHelper.Instance.PopToRootAsync();
            foreach (var item in App.AppNavigation?.NavigationStack?.ToList())
            {
                // The InitializePage view model is asked to show Login, and the loop stops at the
                // first match.
                if (item is InitializePage page)
                {
                    (item.BindingContext as InitializeViewModel).Navigate(ViewModels.PageNavigation.Login);
                    return;
                }
            }
        }



        public static void ShowMessage(PushNotification pushNotification, bool isForeground = false)
        {
            Console.WriteLine("<<<<< ShowMessage >>>>");
            // Notifications are ignored entirely while no user is signed in.
            if (!AppMobileSettings.IsLogIn) return;
            // Foreground arrivals get a confirmation dialog; anything else is treated as a tap on
            // the system notification and navigates directly.
            if (isForeground)
            {
                ReceiveNotificationOnForeground(pushNotification);
            }
            else
            {
                TapOnNotification(pushNotification);
            }
        }

        public static void ReceiveNotificationOnForeground(PushNotification pn)
        {
            // The work is queued on the main thread because it shows dialogs and changes pages.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // A null notification or an unmatched category falls to the default branch.
                switch (pn?.Category)
                {
                    // Each category asks a yes/no question; only "Si" opens the matching page, and
                    // "No" just closes the dialog.
                    case PushNotificationCategory.Perfil:
                        if (await Current.MainPage.DisplayAlert(pn?.Title, "Deseas ir al perfil", "Si", "No"))
                            await NavigationPageHelper.Instance.GoToPage<MePage>(new MePage(), true);
                        break;
                    case PushNotificationCategory.Scorecard:
                        if (await Current.MainPage.DisplayAlert(pn?.Title, "Deseas ir al ScoreCard", "Si", "No"))
                            await NavigationPageHelper.Instance.GoToPage<ScoreCardPage>(new ScoreCardPage(), true);
                        break;
                    case PushNotificationCategory.Reporte:
                        if (await Current.MainPage.DisplayAlert(pn?.Title, "Deseas ir al Reportes", "Si", "No"))
                            await NavigationPageHelper.Instance.GoToPage<ReportPage>(new ReportPage(), true);
                        break;
                    case PushNotificationCategory.Juego:
                        if (await Current.MainPage.DisplayAlert(pn?.Title, "Deseas ir al Juego", "Si", "No"))
                            await NavigationPageHelper.Instance.GoToPage<GamePage>(new GamePage(), true);
                        break;
                    case PushNotificationCategory.Leaderboard:
                        if (await Current.MainPage.DisplayAlert(pn?.Title, "Deseas ir al Leaderboard", "Si", "No"))
                            await NavigationPageHelper.Instance.GoToPage<LeaderBoardPage>(new LeaderBoardPage(), true);
                        break;
                    case PushNotificationCategory.Chat:
                        if (await Current.MainPage.DisplayAlert(pn?.Title, "Deseas ir al chat", "Si", "No"))
                            await NavigationPageHelper.Instance.GoToPage<Chat11Page>(new Chat11Page(pn?.MemberId), true);
                        break;
                    case PushNotificationCategory.ChatGroup:
                        if (await Current.MainPage.DisplayAlert("Mensaje nuevo de " + pn?.Title, "Deseas ir al chat del grupo", "Si", "No"))
                            await NavigationPageHelper.Instance.GoToPage<ChatPage>(new ChatPage(new UserConversation() { Id = pn?.ChannelId }), true);
                        break;
                    case PushNotificationCategory.Muro:
                    case PushNotificationCategory.MuroComentario:
                        if (await Current.MainPage.DisplayAlert("Notificacion nueva de " + pn?.Title, "Deseas ir al detalle de la publicación", "Si", "No"))
                        {
                            // Wall and wall-comment notifications carry the post ID in IdData; the
                            // post is fetched before its detail page opens.
                            var dataWall = await Helpers.Helper.GetWallDataFromId(pn.IdData);
                            await NavigationPageHelper.Instance.GoToWallDetailPage(dataWall, false);
                        }
                        break;
                    case PushNotificationCategory.ComunicadoNotificaion:
                        if (await Current.MainPage.DisplayAlert("Mensaje nuevo de " + pn?.Title, "Deseas ir al listado de notificaciones", "Si", "No"))
                        {
                            await NavigationPageHelper.Instance.GoToNotificationPage(true);
                        }
                        break;
                    default:
                        {
                            // The plain alert appears only when both title and message are
                            // non-blank; otherwise nothing is shown.
                            if (!string.IsNullOrWhiteSpace(pn?.Title))
                                if (!string.IsNullOrWhiteSpace(pn?.Message))
                                    await Current.MainPage.DisplayAlert(pn?.Title, pn?.Message, "Ok");
                        }
                        break;
                }

                #region Delete notification
                // Runs after the switch whatever the user answered, so the system notification is
                // removed even if they declined.
                DeletNotification(pn?.ID);
                #endregion
            });
        }

        /// <summary>
        /// Same category-to-page mapping as the foreground path, but without asking, since the user
        /// already chose the notification by tapping it.
        /// </summary>
        public async static void TapOnNotification(PushNotification pn)
        {
            switch (pn?.Category)
            {
                case PushNotificationCategory.Perfil:
                    await NavigationPageHelper.Instance.GoToPage<MePage>(new MePage(), true);
                    break;
                case PushNotificationCategory.Scorecard:
                    await NavigationPageHelper.Instance.GoToPage<ScoreCardPage>(new ScoreCardPage(), true);
                    break;
                case PushNotificationCategory.Reporte:
                    await NavigationPageHelper.Instance.GoToPage<ReportPage>(new ReportPage(), true);
                    break;
                case PushNotificationCategory.Juego:
                    await NavigationPageHelper.Instance.GoToPage<GamePage>(new GamePage(), true);
                    break;
                case PushNotificationCategory.Leaderboard:
                    await NavigationPageHelper.Instance.GoToPage<LeaderBoardPage>(new LeaderBoardPage(), true);
                    break;
                case PushNotificationCategory.Chat:
                    await NavigationPageHelper.Instance.GoToPage<Chat11Page>(new Chat11Page(pn?.MemberId), true);
                    break;
                case PushNotificationCategory.ChatGroup:
                    await NavigationPageHelper.Instance.GoToPage<ChatPage>(new ChatPage(new UserConversation() { Id = pn?.ChannelId }), true);
                    break;
                case PushNotificationCategory.Muro:
                case PushNotificationCategory.MuroComentario:
                    // The post is loaded by IdData before navigating, as in the foreground path.
                    var dataWall = await Helpers.Helper.GetWallDataFromId(pn.IdData);
                    await NavigationPageHelper.Instance.GoToWallDetailPage(dataWall, false);
                    break;
                case PushNotificationCategory.ComunicadoNotificaion:
                    await NavigationPageHelper.Instance.GoToNotificationPage(true);
                    break;
                default:
                    {
                        if (!string.IsNullOrWhiteSpace(pn?.Title))
                            if (!string.IsNullOrWhiteSpace(pn?.Message))
                                await Current.MainPage.DisplayAlert(pn?.Title, pn?.Message, "Ok");
                    }
                    break;
            }

            #region Delete notification
            // Clearing happens after navigation finishes, for every category.
            DeletNotification(pn?.ID);
            #endregion
        }

        /// <summary>
        /// Delete a notification from notificationcenter
        /// </summary>
        /// <param name="ID"></param>
        public static void DeletNotification(string ID)
        {
            // Receives whatever ID the notification carried, which may be null when the
            // notification itself was null.
            PushNotificationService.DeleteNotificationFromNotificationCenter(ID);
        }

        #region Notifications intance of the chanel ids 
        public async void ReceiveChannelsNotifications()
        {
            // Both wrappers share PushNotificationsForJoinedChannels and differ only in the join
            // flag.
            await PushNotificationsForJoinedChannels(true);
        }

        public async void CancelChannelsNotifications()
        {
            await PushNotificationsForJoinedChannels(false);
        }

        public void ReceiveMessageslNotifications()
        {
            // Direct messages use a channel named after the signed-in user's ID, so this must run
            // while UserID is set.
            PushNotificationService.JoinChannel(AppMobileSettings.UserID);
        }

        public void CancelMessageslNotifications()
        {
            // Must run before UserID is cleared, otherwise the channel name is lost.
            PushNotificationService.LeaveChannel(AppMobileSettings.UserID);
        }
        #endregion

        public async Task<bool> GetNotifConfigFromServer()
        {
            return false;
        }


        public async Task PushNotificationsForJoinedChannels(bool join = true)
        {
        }


        public static void WasOpenFromNotification()
        {
            Task.Run(async () =>
            {
            });
        }

        private static void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // The cached flag counts only full internet access; limited or local-only access
            // counts as offline.
            IsInternetAvailable = e.NetworkAccess == NetworkAccess.Internet;
            // The OR keeps the flag set after any disconnect; a later reconnect does not clear it
            // here.
            ReloadUserToken |= !IsInternetAvailable;

            // Only the top page of the main navigation stack is checked.
            var topPage = Current?.MainPage?.Navigation?.NavigationStack?.LastOrDefault();
            // The home pages stay put and only refresh their online indicator.
            if (topPage is HomePage homePage)
            {
                homePage.UpdateInternetAvailability();
            }
            else if (topPage is Views.Home.HomeGuestPage guestPage)
                guestPage.UpdateInternetAvailability();
            else
            if (!(topPage is GamePage) && !IsInternetAvailable)
            {
                // Losing the connection on any other page except the game pops one page;
                // navigation is queued on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await AppNavigation.PopAsync();
                });
            }
        }

        /// <summary>
        /// Refreshes the shared flag from the current network state and returns it, for callers
        /// that cannot wait for the change event.
        /// </summary>
        public static bool GetInternetAvailability()
        {
            IsInternetAvailable = Connectivity.NetworkAccess == NetworkAccess.Internet;
            return IsInternetAvailable;
        }

        public static void CheckGameActivation()
        {
            try
            {
                // Takes midnight today and adds one day; the game is active when tomorrow is the
                // 1st, that is, on the last day of each month. For example, Jan 31 becomes Feb 1,
                // so the game is active, while Jan 30 becomes Jan 31, so it is not.
                var now = DateTime.Now;
                now = now.Date;
                now = now.AddDays(1);

                IsGameActive = now.Day == 1;
            }
            catch (Exception e)
            {
                // Any exception while computing the date leaves the game inactive.
                IsGameActive = false;
            }
        }


        public static async Task ReceivePushNotifFromCharGroupList()
        {
            try
            {
                // The user's chat groups are looked up by email.
                var (Success, Response, Error) = await SessionManager.Instance.UserChatGroups(AppMobileSettings.UserEmail);
                // Channels are joined only on a successful call with HTTP-style status 200 and a
                // data payload; any other outcome leaves subscriptions as they were.
                if (Success && Response != null && Response.Status == 200 && Response.Data != null)
                {
                    List<string> _channelIds = new List<string>();
                    foreach (var group in Response.Data.GruposChat)
                    {
                        // Group IDs become channel names as strings and are joined in one call
                        // after the loop.
                        _channelIds.Add(group.Id.ToString());
                    }
                    PushNotificationService.JoinChannels(_channelIds);
                }
            }
            catch (Exception e)
            {

            }
        }

        public static async Task LoadFromPushNotification()
        {
            // Reads the notification that was persisted when the app was opened from a push.
            await Task.Run(() =>
            {
                try
                {
                    if (AppMobileSettings.NotificationNavigateToFromPush)
                    {
                        // The flag is cleared before rebuilding, so the stored notification is
                        // handled at most once even if this runs again.
                        AppMobileSettings.NotificationNavigateToFromPush = false;
                        string _category = AppMobileSettings.NotificationCategory,
                            _id = AppMobileSettings.NotificationID,
                            _title = AppMobileSettings.NotificationTitle,
                            _message = AppMobileSettings.NotificationMessage,
                            _messageId = AppMobileSettings.NotificationMessageId,
                            _channelId = AppMobileSettings.NotificationChannelId,
                            _memberId = AppMobileSettings.NotificationMemberId,
                            _extra = AppMobileSettings.NotificationExtra,
                            _iconNumber = AppMobileSettings.NotificationIconNumber,
                            _idData = AppMobileSettings.NotificationIDData;

                        // Category is restored from its stored string form through CategoryStr.
                        PushNotification pn = new PushNotification()
                        {
                            ID = _id,
                            Title = _title,
                            Message = _message,
                            MessageId = _messageId,
                            MemberId = _memberId,
                            CategoryStr = _category,
                            ChannelId = _channelId,
                            Extra = _extra,
                            IconNumber = _iconNumber,
                            IdData  = _idData
                        };

                        // ShowMessage is called without the foreground flag, so the stored
                        // notification takes the tap path and navigates without asking.
                        Device.BeginInvokeOnMainThread(() => { ShowMessage(pn); });
                    }
                }
                catch (Exception e)
                {

                }
            });
        }

        public static void ReloadHomeData()
        {
            NavigationPageHelper.ReloadDataAtHomePage();
        }

        /// <summary>
        /// LoadingVerison stops overlapping checks: a second call while one is running returns at
        /// once. Every path returns false.
        /// </summary>
        public static async Task<bool> GetVersionAsync()
        {
            if (LoadingVerison)
                return false;
            LoadingVerison = true;
            try
            {
                var (Success, Response, Error) = await SessionManager.Instance.GetVersion();
                if (Success)
                {
                    // The store version for the running platform is parsed; a missing or malformed
                    // value makes the Version constructor throw, and the catch ends the check.
                    var appVersion = new Version(Device.RuntimePlatform == Device.Android ? Response?.AndroidVersion : Response?.IosVersion);
                    // Prompts only when the store version is newer; for example, store 1.2.0
                    // against installed 1.1.5 compares as greater and shows the prompt.
                    if (appVersion.CompareTo(AppInfo.Version) > 0)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The alert has a single button, so once dismissed the platform's
                            // store page is always opened if the launcher can handle it.
                            await Current.MainPage.DisplayAlert(AppInfo.Name, $"Existe una versión más nueva de \"{AppInfo.Name}\" en la tienda.", "Descargar");
                            string appUrl = (Device.RuntimePlatform == Device.Android) ? "https://play.google.com/store/apps/details?id=com.Dorvafen.performance" : "https://apps.apple.com/us/app/Grupo-Dorvafen-Comercial/id1473739629?l=es&ls=1";
                            if (await Launcher.CanOpenAsync(appUrl))
                                await Launcher.OpenAsync(appUrl);
                        });
                    }
                    // The flag is reset here on success and again after the catch, so a failed
                    // call does not block later checks.
                    LoadingVerison = false;
                    return false;
                }
            }
            catch (Exception e)
            {

            }
            LoadingVerison = false;
            return false;
        }
    }
}
