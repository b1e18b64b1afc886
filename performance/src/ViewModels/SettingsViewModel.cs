using performance.Helpers;
using performance.Interfaces;
using performance.Services;
using performance.Views;
using performance.Views.Settings;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace performance.ViewModels
{
    /// <summary>
    /// View model for the settings screen: version and build, links to the legal pages, and logout.
    /// </summary>
    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Inicializamos las variables
        /// </summary>
        public SettingsViewModel(bool fromLogin = false)
        {
            _fromLogin = fromLogin;

            Title = "Settings";
            // Started without await, so Version keeps the "-.-.-" placeholder until the server
            // call returns.
            LoadingDataAsync();
        }

        #region Global Variables

        /// <summary>
        /// Flag que nos indica si venimos del login
        /// </summary>
        private bool _fromLogin;
        public bool FromLogin => _fromLogin;

        /// <summary>
        /// Version
        /// </summary>
        private string _version = "-.-.-";
        public string Version
        {
            get => _version;
            set
            {
                if (_version != value)
                {
                    _version = value;
                    OnPropertyChanged("Version");
                }
            }
        }

        /// <summary>
        ///  Build
        /// </summary>
        private string _build = "1";
        public string Build
        {
            get => _build;
            set
            {
                if (_build != value)
                {
                    _build = value;
                    OnPropertyChanged("Build");
                }
            }
        }

        /// <summary>
        /// Getter si el Usuario no es Guest
        /// </summary>
        public bool IsNotGuest => !AppMobileSettings.IsLogInGuest && !FromLogin;
        
        #endregion
        
        #region Commands

        private CommandExtended _onTermAndCondictionsCommand;
        private CommandExtended _onPrivacyNoticeCommand;
        private CommandExtended _onLogoutCommand;

        /// <summary>
        /// Each command is created once and cached in its field on first read.
        /// </summary>
        public CommandExtended OnTermAndCondictionsCommand => _onTermAndCondictionsCommand ?? (_onTermAndCondictionsCommand = new CommandExtended(ExecuteOnTermAndCondictionsCommand));
        public CommandExtended OnPrivacyNoticeCommand => _onPrivacyNoticeCommand ?? (_onPrivacyNoticeCommand = new CommandExtended(ExecuteOnPrivacyNoticeCommand));
        public CommandExtended OnLogoutCommand => _onLogoutCommand ?? (_onLogoutCommand = new CommandExtended(ExecutOnLogoutCommand));

        #endregion

        #region Execute Commands 

        /// <summary>
        /// Comando cuando el Usuario cierra sessión
        /// </summary>
        /// <returns></returns>
        async Task ExecutOnLogoutCommand()
        {
            // Session flags and profile fields are cleared before navigating away, so the login
            // screen finds no stored user. Topics are left while UserID still allows it.
            PushNotificationService.RemoveAllReceiveNotifications();
            AppMobileSettings.IsLogIn = false;
            AppMobileSettings.IsLogInGuest = false;
            AppMobileSettings.IsGoogleLogin = false;

            AppMobileSettings.UserID = string.Empty;
            AppMobileSettings.UserName = string.Empty;
            AppMobileSettings.UserLastName = string.Empty;
            AppMobileSettings.UserDisplayName = string.Empty;
            AppMobileSettings.UserEmail = string.Empty;
            AppMobileSettings.UserPictureUrl = string.Empty;

            // The Google sign out runs even when the session was not a Google login.
            DependencyService.Get<IGoogleManager>().LogOut(null);

            // Closing the modal first and then returning to the root leaves the stack holding only
            // its base pages for the search below.
            await NavigationPageHelper.Instance.PopModalAsync();
            await NavigationPageHelper.Instance.PopToRootAsync();

            // If the navigation stack is null, pages is null and the foreach throws.
            var pages = App.AppNavigation?.NavigationStack?.ToList();

            // Only the first InitializePage found is told to go to login; if none is on the stack,
            // no navigation to login happens.
            foreach (var page in pages)
            {
                if (page is InitializePage)
                {
                    (page.BindingContext as InitializeViewModel).Navigate(PageNavigation.Login);

                    break;
                }
            }
        }

        /// <summary>
        /// Comando para ir a la pagina de terminos y condiciones
        /// </summary>
        /// <returns></returns>
        async Task ExecuteOnTermAndCondictionsCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new SettingsDetailPage(SettingOption.TermnsAndConditions), true);
        }
        /// <summary>
        /// Comando para ir a la pagina de la política de privacidad
        /// </summary>
        /// <returns></returns>
        async Task ExecuteOnPrivacyNoticeCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new SettingsDetailPage(SettingOption.PrivicyNotice),true);          
        }

        #endregion

        #region Methond Load Data

        /// <summary>
        /// Cargamos la información de la versión y el build
        /// </summary>
        /// <returns></returns>
        async Task LoadingDataAsync()
        {
            // The build always comes from the installed package; only the version can come from
            // the server.
            Build = VersionTracking.CurrentBuild;

            var (IsSuccess, versionResponse, error) = await SessionManager.Instance.GetVersion();

            if (IsSuccess)
            {
                // A successful reply with no body, other platforms and any failed call use the
                // installed version.
                if (Device.RuntimePlatform == "Android")
                    Version = versionResponse?.AndroidVersion ?? VersionTracking.CurrentVersion;
                else if (Device.RuntimePlatform == "iOS")
                    Version = versionResponse?.IosVersion ?? VersionTracking.CurrentVersion;
                else
                    Version = VersionTracking.CurrentVersion;
            }
            else
                Version = VersionTracking.CurrentVersion;
        }

        #endregion
    }
}
