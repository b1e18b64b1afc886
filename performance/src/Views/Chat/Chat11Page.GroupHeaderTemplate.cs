/*
 * Builds, in code, a group header cell for a list: a ViewCell holding a top-padded container, a
 * rounded Frame and a Label bound to "Heading". Colors and the font style are found by key in the
 * page's resources first, then in the application's.
 */
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Chat
{
    public partial class Chat11Page : ContentPage
    {
        private object CreateHeadingCell()
        {
            var cell = new ViewCell();
            // On iOS this clears the cell's default background, so the transparent container does
            // not show a colored block behind the frame.
            cell.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Cell.DefaultBackgroundColorProperty, Color.Transparent);

            // Top padding of 10 leaves a gap above each header's frame.
            var container = new ContentView
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0, 10, 0, 0)
            };

            var frame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(20, 10, 16.4, 10),
                HasShadow = false,
                CornerRadius = 8.3f,
                BackgroundColor = (Color)FindStaticResource("ChatHeadetBackgroundColor"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var label = new Label();
            // The path resolves against the cell's BindingContext, which is the group item the
            // header is shown for.
            label.SetBinding(Label.TextProperty, "Heading");
            label.TextColor = (Color)FindStaticResource("RojoPrincipal");
            label.FontSize = 12;
            label.Style = (Style)FindStaticResource("PoppinsRegularFont");
            label.BackgroundColor = Color.Transparent;
            label.HorizontalOptions = LayoutOptions.CenterAndExpand;
            label.VerticalOptions = LayoutOptions.CenterAndExpand;

            frame.Content = label;
            container.Content = frame;
            cell.View = container;
            return cell;
        }

        private object FindStaticResource(string key)
        {
            object value;
            // Page resources are checked first, so a page key hides an application key with the
            // same name.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A key found in neither dictionary makes header creation fail here.
            throw new XamlParseException($"StaticResource not found for key {key}");
        }
    }
}
