/*
 * Only sets the page title and adds no state or commands of its own beyond what the base view
 * model provides.
 */
using performance.Helpers;
using performance.Configure;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using performance.Models;
using Xamarin.Forms;
using performance.Views;
using Plugin.FirebasePushNotification;
using System.Runtime.CompilerServices;

namespace performance.ViewModels
{
    public class SheduleViewModel: BaseViewModel
    {
        public SheduleViewModel()
        {
            this.Title = "Shedule";
            
        }

    }
}
