/*
 * Builds a page without its own navigation bar whose bindings come from a view model created from
 * the item passed in.
 */
using Xamarin.Forms;

namespace performance.Views.Reconocimientos
{
    public partial class DarReconocimientoPage : ContentPage
    {
        public DarReconocimientoPage (Models.FilosofiaResponseDataItem rec)
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar (this, false);
			// Sets the bar text colour on the application's main page, not on this page.
			Application.Current.MainPage.SetValue (NavigationPage.BarTextColorProperty, Color.White);
            BindingContext = new ViewModels.Reconocimientos.DarReconocimientoViewModel(rec);
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
		}
    }
}
