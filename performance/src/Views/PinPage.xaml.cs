/*
 * Runs a PIN-entry screen that hides the navigation bar, ignores the hardware back button and
 * animates a keypad image whenever its view model reports a tapped key. The constructor creates
 * the view model and subscribes to its TapOnNumber event, and OnAppearing forwards to the view
 * model. Each reported key string is mapped to one image, which is swapped to a pressed picture,
 * faded and then restored.
 */
using System;
using System.Threading.Tasks;
using performance.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace performance.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PinPage : ContentPage
	{
		public PinPage ()
		{
			InitializeComponent ();
            
            BindingContext = new PinPagenViewModel();

            (BindingContext as PinPagenViewModel).TapOnNumber += Handle_TapOnNumber;

			NavigationPage.SetHasNavigationBar (this,false);

            Application.Current?.MainPage?.SetValue(NavigationPage.BarTextColorProperty, Color.White);

		}

        /// <summary>
        /// Returning true consumes the back press, so the hardware back button cannot leave this
        /// page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as PinPagenViewModel).OnAppearing();
        }

        void Handle_TapOnNumber(string obj)
        {
            // Strings not listed here, such as "#", reach the default case and animate nothing.
            switch (obj)
            {
                case "1":
                    Handle_Tapped(pin1);
                    break;
                case "2":
                    Handle_Tapped(pin2);
                    break;
                case "3":
                    Handle_Tapped(pin3);
                    break;
                case "4":
                    Handle_Tapped(pin4);
                    break;
                case "5":
                    Handle_Tapped(pin5);
                    break;
                case "6":
                    Handle_Tapped(pin6);
                    break;
                case "7":
                    Handle_Tapped(pin7);
                    break;
                case "8":
                    Handle_Tapped(pin8);
                    break;
                case "9":
                    Handle_Tapped(pin9);
                    break;
                case "0":
                    Handle_Tapped(pin0);
                    break;
                case "*":
                    Handle_Tapped(pinast);
                    break;
                case "x":
                    Handle_Tapped(pinX);
                    break;
                default:
                    break;
            }
        }
        async void Handle_Tapped(Image image)
        {
		
            // A null image is skipped, so a missing keypad image does nothing.
            if (image != null)
            {
                try
                {
                   
                    image.Source = "pinBtnPressed";
                    // The image dims to 0.9 opacity over 50 ms, then returns to full opacity over
                    // 250 ms.
                    await Task.WhenAll(image.FadeTo(0.9, 50, Easing.Linear));
                    await Task.WhenAny(image.FadeTo(1, 250, Easing.Linear));

                }
                catch (Exception) { }
                // Runs after the fades finish or throw, because the empty catch swallows the
                // error, so the image always returns to its normal picture.
                image.Source = "pintBtn";
            }

        }
	}
}
