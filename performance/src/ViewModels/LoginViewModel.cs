/*
 * Runs the login screen: Google sign-in, guest entry, password-reset and settings navigation, and
 * a carousel built from the news list. ExecuteNextCommand checks connectivity and hands the
 * platform Google manager two callbacks. OnGoogleLoginComplete receives the account, checks its
 * email with SessionManager.Login, stores the profile in AppMobileSettings and pushes PinPage.
 * OnLoginAlredy polls for the current user each second until that callback arrives with an
 * account. alredyTaped blocks repeated taps and is cleared on every failure path, messageError
 * keeps each attempt to one error alert, and dashBoardPresented lets either dashboard be pushed at
 * most once.
 */
using System;
using System.Threading.Tasks;
using System.Dynamic;
using performance.Views;
using performance.Services;
using performance.Helpers;
using Plugin.Connectivity;
using performance.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Linq;
using System.IO;
using System.Net;
using System.ComponentModel;
using performance.Localization;
using FFImageLoading;

namespace performance.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Read only by LoginDebug, so IsBusy is raised there on the first call only.
        /// </summary>
        bool firstTime = true;
        CommandExtended _nextCommand;
        CommandExtended _resetPasswordCommand;
        CommandExtended _displayAboutCommand;
        CommandExtended _onGuestLoginCommand;
        int _PoistionCarrusel;
        ObservableCollection<ImageList> _ImageList;
        /// <summary>
        /// Starts true and is cleared only when OnGoogleLoginComplete gets a non-null account;
        /// nothing sets it back, so once cleared, the polling loop in OnLoginAlredy exits right
        /// away.
        /// </summary>
        bool isWaitingForCurrentUser = true;
        /// <summary>
        /// Set when a sign-in starts and cleared on every failure path and by OnAppearing; on
        /// success it stays set, so further taps do nothing while PinPage is shown.
        /// </summary>
        bool alredyTaped;
        /// <summary>
        /// Cleared when each sign-in starts and set once an error alert is shown, so later failures
        /// in the same attempt stay silent.
        /// </summary>
        bool messageError;
        /// <summary>
        /// Written by SaveOnServerUserInfo before the download starts and read by
        /// Client_DownloadFileCompleted, so the two must run in that order.
        /// </summary>
        string imageFilelocalPath = string.Empty;
        GoogleUser _googleUser;
        string _email;
        /// <summary>
        /// Shared by PresentDashboard and PresentGuestDashboard: whichever runs first navigates,
        /// and the other then returns without doing anything.
        /// </summary>
        bool dashBoardPresented;



        public LoginViewModel()
        {
            Title = "Login";
            _PoistionCarrusel = 0;
            // Not awaited, so the constructor returns before the lists arrive; the ImageList
            // setter later raises change notifications so the carousel bindings update.
            LoadDataAsync();
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // The flag is consumed here so the reset happens once, and clearing alredyTaped lets
            // the sign-in button work again after returning to this page.
            if (App.ReloadLoginGoogle)
            {
                App.ReloadLoginGoogle = false;
                alredyTaped = false;
            }
        }

        public int PoistionCarrusel
        {
            get
            { return _PoistionCarrusel; }
            set
            {
                // Raises a change only when the value really changes, so re-setting the same index
                // does not notify bindings.
                if (_PoistionCarrusel != value)
                {
                    _PoistionCarrusel = value;
                    OnPropertyChanged("PoistionCarrusel");
                }
            }
        }

        public ObservableCollection<ImageList> ImageList
        {
            get { return _ImageList; }
            set
            {
                _ImageList = value;
                OnPropertyChanged("ImageList");
                // NewsLoaded is computed from ImageList and has no setter, so its change must be
                // raised here or bindings on it would keep the old value.
                OnPropertyChanged("NewsLoaded");
            }
        }

        /// <summary>
        /// Our navigation command.
        /// </summary>
        /// <value>The on next command.</value>
        public CommandExtended OnNextCommand =>
            _nextCommand ?? (_nextCommand = new CommandExtended(ExecuteNextCommand));

        /// <summary>
        /// Our Password reset command.
        /// </summary>
        /// <value>The on reset password command.</value>
        public CommandExtended OnResetPasswordCommand =>
            _resetPasswordCommand ?? (_resetPasswordCommand = new CommandExtended(ExecuteResetPasswordCommand));

        /// <summary>
        /// Our About command.
        /// </summary>
        /// <value>The on display about command.</value>
        public CommandExtended OnDisplayAboutCommand =>
            _displayAboutCommand ?? (_displayAboutCommand = new CommandExtended(ExecuteDisplayAboutCommand));

        /// <summary>
        /// Our Guest Login Command.
        /// </summary>
        /// <value>The on guest login command.</value>
        public CommandExtended OnGuestLoginCommand =>
            _onGuestLoginCommand ?? (_onGuestLoginCommand = new CommandExtended(ExecuteOnGuestLoginCommand));

        /// <summary>
        /// Has no await, so it runs synchronously: the guest flag is stored before the guest
        /// dashboard is queued on the main thread.
        /// </summary>
        async Task ExecuteOnGuestLoginCommand()
        {
            AppMobileSettings.IsLogInGuest = true;
            PresentGuestDashboard();
        }

        async Task ExecuteDisplayAboutCommand()
        {
            // Index 2 is the third carousel item; at positions 0 and 1 the command returns without
            // navigating.
            if (PoistionCarrusel < 2)
                return;

            await NavigationPageHelper.Instance.PushAsync(new SettingsPage(true), true, false);
        }
        public bool VerifyEmail(string email)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$");
            // Regex.Match throws ArgumentNullException on a null string, so callers must pass a
            // non-null email.
            return regex.Match(email).Success;
        }

        async Task ExecuteNextCommand()
        {
            // Ignores taps while a sign-in attempt is still running.
            if (alredyTaped)
                return;

            alredyTaped = true;

            if (!CrossConnectivity.Current.IsConnected)
            {
                // Cleared before the alert so the user can tap again once connectivity returns.
                alredyTaped = false;
                await Application.Current.MainPage.DisplayAlert("Login", "No hay conexión a internet", "Ok");
                return;
            }

            // The sign-in call is queued on the main thread, and any exception it throws resets
            // the tap guard and shows a generic alert.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    messageError = false;
                    // OnGoogleLoginComplete receives the account, or null on cancel or failure;
                    // OnLoginAlredy starts the current-user polling.
                    DependencyService.Get<Interfaces.IGoogleManager>().LogIn(OnGoogleLoginComplete, OnLoginAlredy);
                }
                catch(Exception err)
                {
                    alredyTaped = false;
                    await Application.Current.MainPage.DisplayAlert("Error", "Lo sentimos, por el momento el servicio no esta disponible", "Ok");
                }
            });
        }

        void OnLoginAlredy(bool process)
        {
            // Runs on a background task and asks the manager once per second; the loop ends only
            // after OnGoogleLoginComplete has received a non-null account.
            Task.Run(async () =>
            {
                while (isWaitingForCurrentUser)
                {
                    DependencyService.Get<Interfaces.IGoogleManager>().CheckCurrentUser();
                    await Task.Delay(TimeSpan.FromSeconds(1));
                }
            });
        }

        async Task ExecuteResetPasswordCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new ForgotPasswordPage(), true, false);
        }

        async Task LoadDataAsync()
        {
            // Each request is awaited in turn, so the news request starts only after the
            // recommendations request has finished.
            var (_, dataTips, _) = await SessionManager.Instance.GetRecomendations();
            // The carousel shows the news pictures (NewsLoaded); the about link needs a third one.
            var (_, news, _) = await SessionManager.Instance.GetNewsList();
            // If the response, its data or its list is null, the null chain falls back to an empty
            // collection, so NewsLoaded becomes false instead of throwing.
            ImageList = new ObservableCollection<ImageList>(news?.Data?.Noticias?.Select(n => new ImageList { Image = n.Imagen }) ?? Enumerable.Empty<ImageList>());
        }

        /// <summary>
        /// A null ImageList makes the comparison null &gt; 0, which is false.
        /// </summary>
        public bool NewsLoaded => this.ImageList?.Count > 0;

        /// <summary>
        /// Follows the same server check and settings flow as OnGoogleLoginComplete, but takes the
        /// profile from local values instead of a Google account.
        /// </summary>
        async void LoginDebug()
        {
            #region login_Debug
            string _Pass = "12345";

            string _Email = "datascience@company.example";

            string _Name = "Demo";
            string _GivenName = "Demo";
            string _FamilyName = "User";
            string _Photo = string.Empty;

            Console.WriteLine("<<<<<<<<<<<<<<< Instance - GoogleSingIn >>>>>>>>>>>>>>>>>>>>>");

            // Replaced by the server Id on a successful login.
            AppMobileSettings.UserID = _Pass;
            if (string.IsNullOrEmpty(_Name))
                _Name = _GivenName;

            AppMobileSettings.UserDisplayName = _Name;

            AppMobileSettings.UserEmail = _Email;

            AppMobileSettings.UserName = _GivenName;
            AppMobileSettings.UserLastName = _FamilyName;
            AppMobileSettings.UserPictureUrl = _Photo;

            if (firstTime)
            {
                this.IsBusy = true;
                firstTime = false;
            }

            // Returns whether the email belongs to a valid user, the user data and any error
            // details.
            var (isValidUser, dataUser, errorLogin) = await SessionManager.Instance.Login(_Email);

            if (isValidUser)
            {

                try
                {
                    // An empty Nombre is treated as an unknown user: the Google session is signed
                    // out and the tap guard is reset.
                    if (string.IsNullOrEmpty(dataUser.Data.Usuario.Nombre))
                    {
                        IsBusy = false;
                        alredyTaped = false;

                        DependencyService.Get<Interfaces.IGoogleManager>().LogOut(null);

                        // A second call for the same sign-in shows the message once and accepts nothing.
                        if (!messageError)
                        {
                            messageError = true;
                            await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, "Correo inválido, intenta de nuevo.", "Ok");
                        }
                    }
                    else
                    {
                        // The photo is chosen in order: the server image if its URL is valid,
                        // otherwise the local photo if valid, otherwise an empty string. Preload
                        // only warms the FFImageLoading cache, and its exceptions are swallowed so
                        // a photo failure never blocks the login.
                        if (Helper.IsUrlValid(dataUser?.Data?.Usuario?.Imagen))
                        {
                            _Photo = dataUser.Data.Usuario.Imagen;
                            try
                            {
                                FFImageLoading.ImageService.Instance.LoadUrl(_Photo).Preload();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else if (Helper.IsUrlValid(_Photo))
                        {
                            try
                            {
                                FFImageLoading.ImageService.Instance.LoadUrl(_Photo).Preload();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            _Photo = "";
                        }

                        AppMobileSettings.UserPictureUrl = _Photo;

                        AppMobileSettings.UserEmail = _Email;
                        AppMobileSettings.UserDisplayName = _Name;

                        // UserName is first set to the given name and then overwritten by the
                        // server Nombre below, so the stored value comes from the server.
                        AppMobileSettings.UserName = _GivenName;
                        AppMobileSettings.UserLastName = _FamilyName;


                        // A missing Id is stored as "0".
                        AppMobileSettings.UserID = (dataUser?.Data?.Usuario?.Id ?? 0).ToString();
                        AppMobileSettings.UserName = dataUser?.Data?.Usuario?.Nombre ?? "";
                        AppMobileSettings.UserArea = dataUser?.Data?.Usuario?.Area ?? "";

                        AppMobileSettings.UserNivel = dataUser?.Data?.Usuario?.Nivel ?? 0;

                        AppMobileSettings.IsGoogleLogin = true;

                        // The home tip and both percentages are reset so values from an earlier
                        // session are not shown.
                        AppMobileSettings.HomeTipString = "";
                        AppMobileSettings.HomeTipImageDorvafenBottle = "botellaDorvafen";

                        AppMobileSettings.PorcentajeMensual = 0;
                        AppMobileSettings.PorcentajeAnual = 0;

                        IsBusy = false;

                        // On success the flow goes on to PinPage, and alredyTaped stays set.
                        await NavigationPageHelper.Instance.PushAsync(new PinPage(), true, false);
                    }
                }
                catch (Exception err)
                {
                    // Any exception while reading the user data ends the attempt with a generic
                    // alert and re-enables the button.
                    Console.WriteLine(err);
                    IsBusy = false;
                    alredyTaped = false;

                    await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, "No se pudo realizar el login", "Ok");
                }

            }
            else
            {
                IsBusy = false;
                alredyTaped = false;
                if (!messageError)
                {
                    messageError = true;
                    string msgError = "";

                    // Uses the first server error message and falls back to the default text when
                    // it is missing or blank.
                    if (errorLogin != null)
                        msgError = errorLogin?.Errors?.FirstOrDefault()?.Message;

                    if (string.IsNullOrWhiteSpace(msgError))
                        msgError = "Correo inválido, intenta de nuevo.";

                    alredyTaped = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, msgError, "Ok");
                }
            }
            #endregion

        }
        public GoogleUser GoogleUser
        {
            get
            { return _googleUser; }
            set
            {
                if (_googleUser != value)
                {
                    _googleUser = value;
                    OnPropertyChanged("GoogleUser");
                }
            }
        }
        /// <summary>
        /// Called by the platform Google manager, from ExecuteNextCommand's LogIn or through the
        /// current-user polling; as async void, any exception outside the try block is not caught
        /// here.
        /// </summary>
        async void OnGoogleLoginComplete(GoogleUser googleUser, string message)
        {
            Console.WriteLine("<<<<<<<<<<<<<<< OnGoogleLoginComplete >>>>>>>>>>>>>>>>>>>>>");

            if (googleUser != null)
            {
                this.IsBusy = true;
                // Stops the once-a-second polling started by OnLoginAlredy.
                isWaitingForCurrentUser = false;
                this.GoogleUser = googleUser;

                // A missing email becomes an empty string, and SessionManager.Login then decides
                // whether it is valid.
                string _Email = !string.IsNullOrWhiteSpace(this.GoogleUser?.Email) ? this.GoogleUser?.Email : string.Empty;

                var (isValidUser, dataUser, errorLogin) = await SessionManager.Instance.Login(_Email);

                if (isValidUser)
                {
                    try
                    {
                        // Null-safe here, so missing user data counts as an unknown user instead
                        // of throwing.
                        if (string.IsNullOrEmpty(dataUser?.Data?.Usuario?.Nombre))
                        {
                            IsBusy = false;
                            alredyTaped = false;

                            DependencyService.Get<Interfaces.IGoogleManager>().LogOut(null);

                            // A second call for the same sign-in shows the message once and accepts nothing.
                            if (!messageError)
                            {
                                messageError = true;
                                await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, "Correo inválido, intenta de nuevo.", "Ok");
                            }
                        }
                        else
                        {
                            string _ID = !string.IsNullOrEmpty(this.GoogleUser?.Id) ? this.GoogleUser?.Id : string.Empty;
                            string _Name = !string.IsNullOrEmpty(this.GoogleUser?.DisplayName) ? this.GoogleUser?.DisplayName : string.Empty;
                            string _GivenName = !string.IsNullOrEmpty(this.GoogleUser?.GivenName) ? this.GoogleUser?.GivenName : string.Empty;
                            string _FamilyName = !string.IsNullOrEmpty(this.GoogleUser?.FamilyName) ? this.GoogleUser?.FamilyName : string.Empty;


                            string _Photo = !string.IsNullOrEmpty(this.GoogleUser?.PhotoUrl) ? this.GoogleUser?.PhotoUrl : string.Empty;

                            Console.WriteLine("<<<<<<<<<<<<<<< Instance - GoogleSingIn >>>>>>>>>>>>>>>>>>>>>");

                            // The Google photo wins; the server image is used only when the Google
                            // URL is not valid, and if neither is valid the Google value is kept.
                            if (!Helper.IsUrlValid(_Photo))
                            {
                                if(Helper.IsUrlValid(dataUser?.Data?.Usuario?.Imagen))
                                {
                                    _Photo = dataUser?.Data?.Usuario?.Imagen;

                                    try
                                    {
                                        FFImageLoading.ImageService.Instance.LoadUrl(_Photo).Preload();
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }

                            AppMobileSettings.UserEmail = _Email;

                            AppMobileSettings.UserID = (dataUser?.Data?.Usuario?.Id ?? 0).ToString();
                            AppMobileSettings.UserLastName = _FamilyName;
                            AppMobileSettings.UserPictureUrl = _Photo;
                            AppMobileSettings.UserDisplayName = _Name;
                            AppMobileSettings.UserName = _GivenName;
                            // Overwrites the given name stored on the line above with the server
                            // Nombre.
                            AppMobileSettings.UserName = dataUser?.Data?.Usuario?.Nombre ?? "";
                            AppMobileSettings.UserArea = dataUser?.Data?.Usuario?.Area ?? "";

                            AppMobileSettings.UserNivel = dataUser?.Data?.Usuario?.Nivel??0;

                            AppMobileSettings.IsGoogleLogin = true;

                            IsBusy = false;

                            await NavigationPageHelper.Instance.PushAsync(new PinPage(), true, false);
                        }
                    }
                    catch (Exception err)
                    {
                        Console.WriteLine(err);
                        IsBusy = false;
                        alredyTaped = false;

                        await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, "No se pudo realizar el login", "Ok");
                    }

                }
                else
                {
                    IsBusy = false;
                    // A rejected account is signed out of Google so the next tap starts a fresh
                    // sign-in.
                    DependencyService.Get<Interfaces.IGoogleManager>().LogOut(null);

                    alredyTaped = false;

                    if (!messageError)
                    {
                        messageError = true;
                        string msgError = "";
                        
                        if(errorLogin != null)
                            msgError = errorLogin?.Errors?.FirstOrDefault()?.Message;

                        if (string.IsNullOrWhiteSpace(msgError))
                            msgError = "Correo inválido, intenta de nuevo.";

                        alredyTaped = false;
                        await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, msgError, "Ok");
                    }
                }
            }
            else
            {
                // A null account means the sign-in was cancelled or failed; this alert does not
                // check messageError, so it shows every time.
                IsBusy = false;
                // sometimes the user cancels signing in
                alredyTaped = false;

                await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, "Correo inválido, intenta de nuevo.", "Ok");
            }
        }
        public string EmailAddress
        {
            get
            { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value?.ToLower();
                    OnPropertyChanged("EmailAddress");
                }
            }
        }

        void PresentDashboard()
        {
            Console.WriteLine("<<<<<<<<<<<<<<< PresentDashboard >>>>>>>>>>>>>>>>>>>>>");

            // Runs on the main thread so the page push and the dashboard flag check happen in UI
            // order.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (dashBoardPresented)
                    return;

                dashBoardPresented = true;

                AppMobileSettings.IsLogIn = true;

                await NavigationPageHelper.Instance.PushAsync(new HomePage(), true, false);
                IsBusy = false;
                // Clears the email field so it is empty if the user comes back to this page.
                EmailAddress = string.Empty;

                // Raises DismmisBusy with null sender and arguments after the home page is pushed.
                DismmisBusy?.Invoke(null, null);
            });
        }

        void SaveOnServerUserInfo()
        {
            try
            {
                // Uri throws on an empty or relative URL; that exception and any other are
                // swallowed, so no download or upload happens.
                Uri _URL = new Uri(AppMobileSettings.UserPictureUrl);

                string _folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // The name is a 14-digit local timestamp followed by the user id, for example the
                // stamp followed by "42.jpg", so repeated saves get different files.
                string _file = System.DateTime.Now.ToString("yyyyMMddHHmmss") + AppMobileSettings.UserID.ToString() + ".jpg";

                // The ProfileImage folder is created if it is missing before the download writes
                // into it.
                if (!Directory.Exists(Path.Combine(_folder, "ProfileImage")))
                    Directory.CreateDirectory(Path.Combine(_folder, "ProfileImage"));

                imageFilelocalPath = Path.Combine(_folder, "ProfileImage", _file);

                WebClient client = new WebClient();
                // The handler is attached before the download starts so the completion event is
                // not missed.
                client.DownloadFileCompleted += new AsyncCompletedEventHandler(Client_DownloadFileCompleted);
                client.DownloadFileAsync(_URL, imageFilelocalPath);
            }
            catch (Exception err)
            {
            }
        }

        /// <summary>
        /// Uploads only after a download that finished without cancellation or error, using the
        /// email and path stored at the time it completes.
        /// </summary>
        async void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e != null)
            {
                if (e.Cancelled)
                    return;

                if (e.Error != null)
                    return;

                await SessionManager.Instance.UpdateUserImage(AppMobileSettings.UserEmail, imageFilelocalPath);
            }
        }

        /// <summary>
        /// Shares the dashBoardPresented guard with PresentDashboard, so only one of the two
        /// dashboards can ever be pushed from this instance.
        /// </summary>
        void PresentGuestDashboard()
        {
            Console.WriteLine("<<<<<<<<<<<<<<< PresentGuestDashboard >>>>>>>>>>>>>>>>>>>>>");

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (dashBoardPresented)
                    return;

                dashBoardPresented = true;

                // ExecuteOnGuestLoginCommand has already set this flag; setting it here keeps it
                // set whichever path queued this call.
                AppMobileSettings.IsLogInGuest = true;

                await NavigationPageHelper.Instance.PushAsync(new Views.Home.HomeGuestPage(), true, false);
                IsBusy = false;

                DismmisBusy?.Invoke(null, null);
            });
        }
    }
}
