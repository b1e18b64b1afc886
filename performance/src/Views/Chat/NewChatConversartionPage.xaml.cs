/*
 * A chat page that hides its own navigation bar, builds its view model around the caller's
 * callback for a chat user, and passes each appearing event on to that view model.
 */
using performance.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Chat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewChatConversartionPage : ContentPage
    {
        public NewChatConversartionPage(Action<Models.ChatUserData> callBackUser)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            this.InitializeComponent();
            this.BindingContext = new NewChatConversartionViewModel(callBackUser);
            // Sets the bar text colour on the application's main page, not on this page.
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        /// <summary>
        /// The binding context must still be the view model set in the constructor, otherwise the
        /// cast gives null and the call throws.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            (this.BindingContext as NewChatConversartionViewModel).OnAppearing();
        }
    }

}
