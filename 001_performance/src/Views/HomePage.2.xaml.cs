using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            // Builds the XAML-declared layout; named elements stay unset until this call returns.
            InitializeComponent();
        }
    }
}
