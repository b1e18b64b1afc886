using System;
using Plugin.Permissions;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using performance.Helpers;
using performance.Helpers.Callbacks;
using performance.Helpers.DataHelpers;
using performance.Helpers.FileManagment;
using performance.Helpers.HelperModels;
using performance.Helpers.ServiceHelper;
using performance.Helpers.UploadHelper;
using performance.Helpers.ValidationHelpers;
using performance.Helpers.ViewsHelpers;
using performance.Models;
using performance.Resources;
using performance.Services;
using performance.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamForms.Controls;

namespace performance.Views.Chat {
    [XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class Chat11Page : ContentPage
	{
		 /// <summary>
		 /// Handler for a menu item whose CommandParameter carries the room identifier. Being async
		 /// void, an exception thrown by the navigation surfaces on the UI thread instead of
		 /// reaching the caller.
		 /// </summary>
		 async void Settings_OnClicked(System.Object sender, System.EventArgs e)
		 {
            var selectedItem = ((MenuItem)sender).CommandParameter;
         // Without a parameter no route can be built, so the tap is ignored.
         if (selectedItem != null)
        {
              
            var roomId = ((MenuItem)sender).CommandParameter.ToString();
             // The route is the settings URL, then Screen.SplitChar, then the room id.
             await Shell.Current.GoToAsync(RoutsHelper.ChatChatSetting11Url+Screen.SplitChar+roomId);
        }
		 }
        public Chat11Page ()
		{ }
    }
}
