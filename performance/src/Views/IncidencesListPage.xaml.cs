/*
 * Page code-behind that loads its XAML, then binds a new IncidencesListViewModel per instance.
 */
using performance.ViewModels;
using Xamarin.Forms;

namespace performance.Views
{
  public partial class IncidencesListPage : ContentPage
  {
	public IncidencesListPage()
	{
	  InitializeComponent();
	  this.BindingContext = new IncidencesListViewModel();
	}
  }
}
