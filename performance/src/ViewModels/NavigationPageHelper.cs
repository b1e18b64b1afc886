using System.Linq;
using System.Threading.Tasks;
using performance.Models;
using performance.Views;
using performance.Views.Home;
using performance.Views.Reconocimientos;
using performance.Views.Wall;
using Xamarin.Forms;

namespace performance.ViewModels
{
    /// <summary>
    /// Every move between screens goes through here, on the app's one navigation stack.
    /// </summary>
    public class NavigationPageHelper
    {
        public static NavigationPageHelper Instance { get; } = new NavigationPageHelper();

        static INavigation Navigation => App.AppNavigation;

        public async Task PushAsync(Page page, bool animated, bool hasNavigationBar = false)
        {
            NavigationPage.SetHasNavigationBar(page, hasNavigationBar);
            await Navigation.PushAsync(page, animated);
        }

        public async Task PushModalAsync(Page page, bool animated, bool hasNavigationBar = false)
        {
            NavigationPage.SetHasNavigationBar(page, hasNavigationBar);
            await Navigation.PushModalAsync(page, animated);
        }

        public async Task PopAsync()
        {
            if (Navigation.NavigationStack.Count > 1)
                await Navigation.PopAsync();
        }

        public async Task PopModalAsync()
        {
            if (Navigation.ModalStack.Count > 0)
                await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Back to the section's first screen: the home menu (signed in or guest), else the login.
        /// </summary>
        public async Task PopToRootAsync()
        {
            if (!await PopTo(p => p is HomePage || p is HomeGuestPage || p is LoginPage))
                await Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Opens the given page; where a page of that type is open, it takes its place with the pages above it.
        /// </summary>
        public async Task GoToPage<T>(T page, bool animated) where T : Page
        {
            var stack = Navigation.NavigationStack.ToList();
            int index = stack.FindLastIndex(p => p is T);
            await PushAsync(page, animated);
            if (index >= 0)
                foreach (var open in stack.Skip(index))
                    Navigation.RemovePage(open);
        }

        public async Task GoToWallDetailPage(WallData data, bool showKeyboard)
        {
            await PushAsync(new WallDetailPage(data, showKeyboard), true);
        }

        public async Task GoToNotificationPage(bool animated)
        {
            await GoToPage(new NotificationsPage(), animated);
        }

        public static void ReloadDataAtHomePage()
        {
            var home = Navigation?.NavigationStack.OfType<HomePage>().FirstOrDefault();
            (home?.BindingContext as HomeViewModel)?.OnAppearing();
        }

        /// <summary>
        /// Told of a hardware back press; the page's own back goes ahead.
        /// </summary>
        public bool OnBackButtonPressed()
        {
            return false;
        }

        public async Task PopToWall()
        {
            await PopTo(p => p is WallPage);
        }

        public async Task PopToDarRecon()
        {
            await PopTo(p => p is DarReconocimientoPage);
        }

        /// <summary>
        /// Removes the pages above the last one that matches; false when none matches.
        /// </summary>
        static async Task<bool> PopTo(System.Func<Page, bool> match)
        {
            var stack = Navigation.NavigationStack.ToList();
            int index = stack.FindLastIndex(p => match(p));
            if (index < 0)
                return false;

            for (int i = stack.Count - 2; i > index; i--)
                Navigation.RemovePage(stack[i]);
            if (stack.Count - 1 > index)
                await Navigation.PopAsync();
            return true;
        }
    }
}
