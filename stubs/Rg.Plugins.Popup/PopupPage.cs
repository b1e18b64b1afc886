// Stand-in for the Rg.Plugins.Popup package: a popup page, shown on the modal stack of a navigation.
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        // Platform side: a touch outside the content. Closes the popup when CloseWhenBackgroundIsClicked.
        public async Task<bool> SendBackgroundClick(INavigation navigation)
        {
            if (!CloseWhenBackgroundIsClicked)
                return false;
            await navigation.RemovePopupPageAsync(this);
            return true;
        }
    }
}
