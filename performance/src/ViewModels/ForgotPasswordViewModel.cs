using performance.Helpers;
using performance.Configure;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using performance.Models;
using Xamarin.Forms;
using performance.Views;
using Plugin.FirebasePushNotification;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace performance.ViewModels
{
    public class ForgotPasswordViewModel: BaseViewModel
    {
        string _email;
        CommandExtended _nextCommand;

        public ForgotPasswordViewModel()
        {
            // The title is a fixed English string, not taken from performance.Resources, so it
            // stays the same in every language.
            this.Title = "Reset Password";
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        /// <summary>
        /// The web API has no password reset: like the RESET label over it, the button returns to
        /// the login screen.
        /// </summary>
        public CommandExtended OnNextCommand => _nextCommand ?? (_nextCommand = new CommandExtended(ExecuteNextCommand));

        async Task ExecuteNextCommand()
        {
            ExecuteGoBackCommand();
        }
    }
}
