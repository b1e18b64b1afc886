/*
 * Shows a conversation's members: the constructor wraps the given conversation in a view model and
 * sets the main page's bar text white, and each appearance forwards to that view model's
 * OnAppearing.
 */
using performance.Effects;
using performance.ViewModels.Chat;
using Xamarin.Forms;

namespace performance.Views.Chat
{
    public partial class ConversationMembersPage : ContentPage
    {
        public ConversationMembersPage(Models.UserConversation userConversation)
        {
            InitializeComponent();

            // OnAppearing casts BindingContext back to this view model type, so it must stay this
            // type.
            BindingContext = new ConversationMembersViewModel(userConversation);
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            (BindingContext as ConversationMembersViewModel).OnAppearing();

            // White is reapplied only when the current bar text color is not black.
            if ((Color)Application.Current.MainPage.GetValue(NavigationPage.BarTextColorProperty) != Color.Black)
            {
                Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            }            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
