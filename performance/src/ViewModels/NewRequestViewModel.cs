/*
 * Sets the page title and overrides going back so that it pops the top modal page, which closes
 * this screen when it was pushed modally.
 */
using System;
using Plugin.FirebasePushNotification;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using performance.Configure;
using performance.Helpers;
using performance.Models;
using performance.Services;
using performance.Views;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace performance.ViewModels
{
    public class NewRequestViewModel:BaseViewModel
    {
        public NewRequestViewModel()
        {
            this.Title = "New Requests";
        }



        public override void ExecuteGoBackCommand()
        {
            // The pop runs on the main thread, and this method returns before it finishes because
            // the async lambda is not awaited.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationPageHelper.Instance.PopModalAsync();
            });
        }
    }
}
