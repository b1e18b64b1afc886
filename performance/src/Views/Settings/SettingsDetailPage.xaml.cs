/*
 * Shows a settings detail page with no navigation bar, binding it to a SettingsDetailViewModel
 * built from the chosen option.
 */
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsDetailPage : ContentPage
    {
        readonly SettingOption _settingOption;
        /// <summary>
        /// With no argument, the page opens for TermnsAndConditions.
        /// </summary>
        public SettingsDetailPage(SettingOption option = SettingOption.TermnsAndConditions)
        {
            InitializeComponent();
            _settingOption = option;
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new SettingsDetailViewModel(option);
        }
    }
}
