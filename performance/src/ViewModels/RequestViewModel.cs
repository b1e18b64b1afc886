/*
 * View model for the requests screen: it sets the page title and exposes a command that pushes a
 * NewRequestPage as a modal page through the shared navigation helper.
 */
using System;
using performance.Helpers;
using performance.Configure;
using System.Threading.Tasks;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using performance.Models;
using Xamarin.Forms;
using performance.Views;
using Plugin.FirebasePushNotification;
using System.Runtime.CompilerServices;

namespace performance.ViewModels
{
    public class RequestViewModel: BaseViewModel
    {

        public RequestViewModel()
        {
            this.Title = "Requests";
        }

        CommandExtended _newRequetCommand;

        /// <summary>
        /// The command is created on first access and kept in the field, so every binding reuses
        /// one instance.
        /// </summary>
        public CommandExtended OnNewRequetCommand => _newRequetCommand ?? (_newRequetCommand = new CommandExtended(ExecuteNewRequetCommand));

        async Task ExecuteNewRequetCommand()
        {

            await NavigationPageHelper.Instance.PushModalAsync(new NewRequestPage(),true,true);

        }

    }
}
