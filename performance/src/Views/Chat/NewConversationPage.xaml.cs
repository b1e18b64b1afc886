/*
 * Xamarin.Forms page whose content comes from its XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Chat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewConversationPage : ContentPage
    {
        public NewConversationPage()
        {
            // Builds the XAML-defined controls, so they exist only after this call.
            InitializeComponent();
        }
    }
}
