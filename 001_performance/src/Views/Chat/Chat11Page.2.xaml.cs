using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Chat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chat11Page : ContentPage
    {
        /// <summary>
        /// Everything the page shows comes from the XAML and bindings; the constructor only loads
        /// it.
        /// </summary>
        public Chat11Page()
        {
            // Resolves chatTemplateSelector and messageEntry, which later XAML references rely on.
            InitializeComponent();
        }
    }
}
