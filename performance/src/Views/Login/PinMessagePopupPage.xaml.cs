/*
 * Popup page for a PIN message that ignores the back button and closes when its click handler pops
 * every open popup.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class PinMessagePopupPage : PopupPage
    {
        public PinMessagePopupPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup stays open.
            return true;
        }

        async void Handle_Clicked(object sender, EventArgs e)
        {
            await App.AppNavigation.PopAllPopupAsync(true);
        }
    }
}
