/*
 * Base content page that binds its title to the view model, keeps iOS content inside the safe
 * area, and passes appearing and disappearing events on to a BaseViewModel binding context when
 * there is one. The back-button title shown on pages pushed after this one starts empty and is set
 * when the page appears. Hardware back presses are reported to the shared navigation helper and
 * then left to default handling.
 */
using performance.Helpers;
using performance.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Page = Xamarin.Forms.Page;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace performance.Views
{
    public class BasePage : ContentPage
    {
        #region Properties

        private string _screenName;
        private bool _fromMenu;
        private CommandExtended _showNotification;
        private bool _canNavigateToNotificatio;

        #endregion

        #region Constructors

        public BasePage(bool frommenu = true, bool showRightIcon = true)
        {
            FromMenu = frommenu;
            // Binds the page Title to the binding context's Title property, so each view model
            // supplies its own heading.
            this.SetBinding(TitleProperty, "Title", BindingMode.Default, null, null);
            // Starts with an empty back-button title, which OnAppearing later replaces.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // On iOS, keeps content clear of the notch and home indicator.
            On<iOS>().SetUseSafeArea(true);
        }

        public bool FromMenu
        {
            get
            {
                return _fromMenu;
            }

            set
            {
                if (_fromMenu != value)
                {
                    _fromMenu = value;
                }
            }
        }
        #endregion

        protected override bool OnBackButtonPressed()
        {
            NavigationPageHelper.Instance.OnBackButtonPressed();

            // Returning false lets the platform carry out its usual back navigation after the
            // helper is notified.
            return false;
        }

        #region Commands

        /// <summary>
        /// Created on first access and reused after that, so every binding gets the same command
        /// instance.
        /// </summary>
        public CommandExtended ShowNotification => _showNotification ?? (_showNotification = new CommandExtended(ExecuteShowNotification));

        private async Task ExecuteShowNotification()
        {
            if (!_canNavigateToNotificatio)
            {
                return;
            }
            _canNavigateToNotificatio = false;
        }
        #endregion

        #region Public Properties

        public string ScreenName
        {
            get
            {
                return _screenName;
            }
            set
            {
                if (_screenName != value)
                {
                    _screenName = value;
                }
            }
        }

        #endregion

        #region Xamarin EventHandler methods

        protected override void OnAppearing()
        {
            Title = "";
            // Call the base first, then forward to the view model; a context that is not a
            // BaseViewModel is skipped silently.
            base.OnAppearing();
            (BindingContext as BaseViewModel)?.OnAppearing();
            NavigationPage.SetBackButtonTitle(this, "Regresar");
        }

        protected override void OnDisappearing()
        {
            Title = "";
            base.OnDisappearing();
            (BindingContext as BaseViewModel)?.OnDisappearing();
        }

        #endregion

        #region Layouts

        public void IconNotificationBadge(int value = 0)
        {
        }
        #endregion
    }
}
