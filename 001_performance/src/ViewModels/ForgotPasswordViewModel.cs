using performance.Helpers;
using performance.Configure;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using performance.Models;
using Xamarin.Forms;
using performance.Views;
using performance.Views.Parent;
using Acr.UserDialogs;
using Plugin.FirebasePushNotification;
using performance.Resources;
using System.Runtime.CompilerServices;

namespace performance.ViewModels
{
    public class ForgotPasswordViewModel: BaseViewModel
    {
        public ForgotPasswordViewModel()
        {
            // The title is a fixed English string, not taken from performance.Resources, so it
            // stays the same in every language.
            this.Title = "Reset Password";
        }
    }
}
