/*
 * Handles a menu item's click by modally opening the members page for the room whose id is carried
 * in the item's CommandParameter.
 */
using System;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using performance.Helpers;
using performance.Models;
using performance.Services;
using performance.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Chat {
	public partial class Chat11Page : ContentPage
	{
		 async void Settings_OnClicked(System.Object sender, System.EventArgs e)
		 {
            // The sender must be a MenuItem, or this cast throws InvalidCastException.
            var selectedItem = ((MenuItem)sender).CommandParameter;
         // With no CommandParameter, the click does nothing.
         if (selectedItem != null)
        {
              
            // The parameter's ToString() becomes the room id, the only field set on the
            // UserConversation passed to the page.
            var roomId = ((MenuItem)sender).CommandParameter.ToString();
             // The app has no Shell routes; the room's settings are its members page.
             await ViewModels.NavigationPageHelper.Instance.PushModalAsync(new ConversationMembersPage(new UserConversation { Id = roomId }), true);
        }
		 }
    }
}
