/*
 * Builds the conversations page from compiled XAML with its own ConversationsViewModel, then
 * forwards each appearing and disappearing to it after the base handler. The forward is skipped if
 * the binding context is no longer that type.
 */
using performance.ViewModels.Chat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Chat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationsPage : ContentPage
    {
        public ConversationsPage()
        {
            InitializeComponent();
            BindingContext = new ConversationsViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as ConversationsViewModel)?.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as ConversationsViewModel)?.OnDisappearing();
        }
    }
}
