using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using performance.Extensions;
using performance.Models;
using performance.Services;
using performance.Services.Chat;
using performance.Services.FirebaseNotifications;
using performance.Services.Repository;
using performance.Services.User;
using performance.ViewModels;
using performance.ViewModels.Chat;

namespace performance.Views.Chat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chat11Page : ContentPage
    {
        /// <summary>
        /// Compiled XAML surfaces markup errors at build time.
        /// </summary>
        public Chat11Page()
        {
            // Builds the controls declared in the matching XAML; named elements stay null until
            // this runs, so any setup that uses them must come after.
            InitializeComponent();
        }
    }
}
