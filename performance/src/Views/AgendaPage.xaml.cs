/*
 * Code-behind for a Xamarin.Forms page that binds a new AgendaViewModel, hides its own navigation
 * bar and clears list selection after each tap.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using performance.ViewModels;
using FFImageLoading.Transformations;
using Newtonsoft.Json;
using performance.Controls;
using performance.Helpers;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgendaPage : ContentPage
    {
        public AgendaPage()
        {
            InitializeComponent();
            BindingContext = new AgendaViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
            // Sets the bar text colour on the application's main page rather than this page, so it
            // affects the app-wide navigation bar.
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        /// <summary>
        /// Clearing the selection drops the row highlight after a tap; the sender must be a
        /// ListView.
        /// </summary>
        void HandleItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}
