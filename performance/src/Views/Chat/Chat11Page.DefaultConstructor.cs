/*
 * Builds the chat page by loading its XAML and templates, then creating a ChatViewModel that holds
 * a reference back to this page and serves as its binding context.
 */
using performance.Models;
using performance.ViewModels.Chat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Chat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chat11Page : ContentPage
    {
        public Chat11Page()
        {

            InitializeComponent();
            LoadTemplates();
            ChatViewModel _view = new ChatViewModel();
           
            _view.CurrentPage = this;
            // Bound last, so the view model already has CurrentPage set when bindings first read
            // it.
            BindingContext = _view;
        }

    }
}
