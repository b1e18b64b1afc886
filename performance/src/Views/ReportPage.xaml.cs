/*
 * Shows a page without a navigation bar, bound to a new ReportViewModel, that loads a hosted
 * report URL into its web view.
 */
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        public ReportPage()
        {
            // Runs first because it creates webView, which is used below.
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            this.BindingContext = new ReportViewModel();

            webView.Source = new UrlWebViewSource
            {
                Url = "https://datastudio.google.com/reporting/REPORT_ID/page/PAGE_ID"
            };
        }
    }
}
