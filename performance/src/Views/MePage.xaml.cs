/*
 * Sizes the five level icons on a profile-style page and hides or repositions their candado
 * overlays according to a UserNivel value. The constructor attaches a MeViewModel as binding
 * context and subscribes to its InitRagos event. When the view model raises that event,
 * Handle_InitLevel passes the level to InitPage, which applies one fixed set of sizes and candado
 * settings per level.
 */
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MePage : ContentPage
    {
        public MePage()
        {
            // The named elements such as firstImage and candado1 are created here, so this must
            // run before any code that touches them.
            InitializeComponent();
            // The subscription below casts BindingContext back to MeViewModel, which only works
            // because it is assigned here first.
            BindingContext = new MeViewModel();
            NavigationPage.SetHasNavigationBar(this, false);

            (BindingContext as MeViewModel).InitRagos += Handle_InitLevel;
        }

        /// <summary>
        /// Runs whenever the view model raises InitRagos, so the layout can change more than once
        /// during the page's lifetime.
        /// </summary>
        private void Handle_InitLevel(UserNivel nivel)
        {
            InitPage(nivel);
        }

        private void Handle_Error(object sender, FFImageLoading.Forms.CachedImageEvents.ErrorEventArgs e)
        {
        }

        /// <summary>
        /// Each case sets both dimensions of all five images, then either hides a candado or gives
        /// it a negative margin. Changes add up across calls: no branch sets IsVisible back to
        /// true, so a candado hidden by an earlier, higher level stays hidden.
        /// </summary>
        private void InitPage(UserNivel nivel)
        {
            switch (nivel)
            {
                // Only candado1 is hidden here, and the first image takes its larger 36.5 x 39.2
                // size; the other four keep the default sizes.
                case UserNivel.Nivel30:

                    // Icons 
                    firstImage.WidthRequest = 36.5;
                    firstImage.HeightRequest = 39.2;

                    candado1.IsVisible = false;


                    secondImage.WidthRequest = 41.2;
                    secondImage.HeightRequest = 24.4;

                    // Thickness takes left, top, right, bottom, so (0, -5, -5, 0) shifts candado2
                    // 5 units up and 5 to the right, over the icon's corner.
                    candado2.Margin = new Thickness(0, -5, -5, 0);

                    thirdImage.WidthRequest = 41.3;
                    thirdImage.HeightRequest = 13.4;

                    candado3.Margin = new Thickness(0, -10, -5, 0);

                    fourthImage.WidthRequest = 41.2;
                    fourthImage.HeightRequest = 18;

                    candado4.Margin = new Thickness(0, -10, -5, 0);

                    fifthImage.WidthRequest = 41.2;
                    fifthImage.HeightRequest = 13.3;

                    candado5.Margin = new Thickness(0, -10, -5, 0);

                break;

                // Like Nivel30, plus candado2 is hidden and the second image grows to 41.5 x 29.
                case UserNivel.Nivel45:

                    firstImage.WidthRequest = 36.5;
                    firstImage.HeightRequest = 39.2;

                    candado1.IsVisible = false;

                    secondImage.WidthRequest = 41.5;
                    secondImage.HeightRequest = 29;

                    candado2.IsVisible = false;

                    thirdImage.WidthRequest = 41.3;
                    thirdImage.HeightRequest = 13.4;

                    candado3.Margin = new Thickness(0, -10, -5, 0);

                    fourthImage.WidthRequest = 41.2;
                    fourthImage.HeightRequest = 18;

                    candado4.Margin = new Thickness(0, -10, -5, 0);

                    fifthImage.WidthRequest = 41.2;
                    fifthImage.HeightRequest = 13.3;

                    candado5.Margin = new Thickness(0, -10, -5, 0);

                break;

                // Hides candado1 through candado3 and enlarges the third image to 41.2 x 25.6.
                case UserNivel.Nivel60:
                    firstImage.WidthRequest = 36.5;
                    firstImage.HeightRequest = 39.2;

                    candado1.IsVisible = false;

                    secondImage.WidthRequest = 41.5;
                    secondImage.HeightRequest = 29;

                    candado2.IsVisible = false;

                    thirdImage.WidthRequest = 41.2;
                    thirdImage.HeightRequest = 25.6;

                    candado3.IsVisible = false;

                    fourthImage.WidthRequest = 41.2;
                    fourthImage.HeightRequest = 18;

                    candado4.Margin = new Thickness(0, -10, -5, 0);

                    fifthImage.WidthRequest = 41.2;
                    fifthImage.HeightRequest = 13.3;

                    candado5.Margin = new Thickness(0, -10, -5, 0);

                    break;

                // Hides candado1 through candado4, and the fourth image becomes 41.6 x 13.5.
                case UserNivel.Nivel75:
                    firstImage.WidthRequest = 36.5;
                    firstImage.HeightRequest = 39.2;

                    candado1.IsVisible = false;

                    secondImage.WidthRequest = 41.5;
                    secondImage.HeightRequest = 29;

                    candado2.IsVisible = false;

                    thirdImage.WidthRequest = 41.2;
                    thirdImage.HeightRequest = 25.6;

                    candado3.IsVisible = false;

                    fourthImage.WidthRequest = 41.6;
                    fourthImage.HeightRequest = 13.5;

                    candado4.IsVisible = false;

                    fifthImage.WidthRequest = 41.2;
                    fifthImage.HeightRequest = 13.3;

                    candado5.Margin = new Thickness(0, -10, -5, 0);

                    break;

                // The only case that hides all five candados; the fifth image grows to 41.5 x
                // 18.1.
                case UserNivel.Nivel100:
                    firstImage.WidthRequest = 36.5;
                    firstImage.HeightRequest = 39.2;

                    candado1.IsVisible = false;

                    secondImage.WidthRequest = 41.5;
                    secondImage.HeightRequest = 29;

                    candado2.IsVisible = false;

                    thirdImage.WidthRequest = 41.2;
                    thirdImage.HeightRequest = 25.6;

                    candado3.IsVisible = false;

                    fourthImage.WidthRequest = 41.6;
                    fourthImage.HeightRequest = 13.5;

                    candado4.IsVisible = false;

                    fifthImage.WidthRequest = 41.5;
                    fifthImage.HeightRequest = 18.1;

                    candado5.IsVisible = false;

                    break;

                // Covers any UserNivel value not listed above. It hides no candado and leaves
                // IsVisible unchanged, while the first image uses its smaller 41.2 x 28.7 size.
                default:
                    // Icons 
                    firstImage.WidthRequest = 41.2;
                    firstImage.HeightRequest = 28.7;

                    // The first two candados get a -5 top offset and the last three get -10.
                    candado1.Margin = new Thickness(0, -5, -5, 0);


                    secondImage.WidthRequest = 41.2;
                    secondImage.HeightRequest = 24.4;

                    candado2.Margin = new Thickness(0, -5, -5, 0);

                    thirdImage.WidthRequest = 41.3;
                    thirdImage.HeightRequest = 13.4;

                    candado3.Margin = new Thickness(0, -10, -5, 0);

                    fourthImage.WidthRequest = 41.2;
                    fourthImage.HeightRequest = 18;

                    candado4.Margin = new Thickness(0, -10, -5, 0);

                    fifthImage.WidthRequest = 41.2;
                    fifthImage.HeightRequest = 13.3;

                    candado5.Margin = new Thickness(0, -10, -5, 0);

                    break;
            }
            
        }
    }
}
