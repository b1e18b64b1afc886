/*
 * Hosts a game in one of two web views, chosen once in the constructor by whether the user is
 * logged in as a guest. Guests get a plain web view that loads a local index.html, and the page is
 * its own binding context. Other users get a hybrid web view backed by a GameViewModel, and scores
 * reported from the page are forwarded to that view model's save command. On Android, navigation
 * events swap the instruction text for a loading label. Home and back commands pop navigation on
 * the main thread.
 */
namespace performance.Game
{

    using performance.Controls;
    using performance.ViewModels;
    using System;
    using System.IO;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamePage : CustomPage
    {
        #region Private members
        Command _GoMenuCommand;
        Command _GoBackCommand;
        Command _saveScoreCommand;

        #endregion

        public GamePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // Only one of the two web views is left visible and enabled, and the binding context
            // set here decides whether OnAppearing and score saving reach a view model.
            if (Helpers.AppMobileSettings.IsLogInGuest)
            {
                BindingContext = this;

                webViewHybrid.IsVisible = false;
                webViewHybrid.IsEnabled = false;
                webView.IsEnabled = true;
                webView.IsVisible = true;
                mensaje.Text = "Toca la pantalla para iniciar y para brincar";

                LoadLocalWebSite();
            }
            else
            {
                BindingContext = new GameViewModel();

                // Every string the hybrid view sends back is treated as a new high score.
                webViewHybrid.RegisterAction(data => OnNewHightScore(data));

                webView.IsEnabled = false;
                webView.IsVisible = false;
                webViewHybrid.IsVisible = true;
                webViewHybrid.IsEnabled = true;
                mensaje.Text = "Toca la botella para iniciar y toca sobre la superficie del juego para brincar";
            }

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // In guest mode the context is the page itself, so the view-model hook is skipped.
            if (BindingContext is GameViewModel viewModel)
            {
                viewModel.OnAppearing();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public bool ShowScores => false;

        void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            // The loading label is toggled only on Android, and webviewNavigated undoes this swap.
            if (Device.RuntimePlatform == "Android")
            {
                labelLoading.IsVisible = true;
                mensaje.IsVisible = false;
            }
        }

        void webviewNavigated(object sender, WebNavigatedEventArgs e)
        {
            if (Device.RuntimePlatform == "Android")
            {
                labelLoading.IsVisible = false;
                mensaje.IsVisible = true;
            }
        }
        #region Commands
        public virtual Command OnHomeCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned after
                // that.
                return _GoMenuCommand ?? (_GoMenuCommand = new Command(ExecuteOnHomeCommand));
            }
        }

        public virtual Command OnBackCommand
        {
            get
            {
                return _GoBackCommand ?? (_GoBackCommand = new Command(ExecuteOnBackCommand));
            }
        }

        public virtual void ExecuteOnHomeCommand()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Home pops to the root through NavigationPageHelper, while back pops one page
                // through App.AppNavigation.
                await NavigationPageHelper.Instance.PopToRootAsync();
            });
        }

        void ExecuteOnBackCommand()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await App.AppNavigation.PopAsync();
            });
        }

        #endregion

        private void LoadLocalWebSite()
        {
            try
            {
                var baseUrl = DependencyService.Get<Interfaces.IBaseUrl>()?.Get();
                // If no IBaseUrl service is registered, the null base makes Path.Combine throw,
                // and the catch leaves the web view without a source.
                var path = Path.Combine(baseUrl, "index.html");
                var source = new UrlWebViewSource();
                source.Url = path;
                webView.Source = source;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The cast assumes the non-guest path set a GameViewModel as the binding context.
        /// </summary>
        void OnNewHightScore(string score)
        {
            (BindingContext as GameViewModel).OnSaveScoreCommand.Execute(score);
        }
    }
}
