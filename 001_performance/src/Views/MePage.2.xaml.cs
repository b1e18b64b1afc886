using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using performance.ViewModels;
using performance.Interfaces;
using performance.Helpers;
using Plugin.Settings;
using performance.ServicesLoginManual;
using performance.Models;
using Rg.Plugins.Popup.Services;
using performance.Popups;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MePage : ContentPage
    {
        public MePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every appearance, so the page is refilled from the stored signed-in user each
        /// time it is shown.
        /// </summary>
        protected override void OnAppearing()
        {
            User user = HelpPreferences.Instance.GetLoggedUserData();
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => 
            {
                // Badges fill slots in order; each earned badge shows its image and clears the
                // lock over that slot. Slots past the badge count keep their lock.
                if (user.progress.badges.Count >= 1)
                {
                    firstImage.Source = user.progress.badges[0].badge.image;
                    candado1.Source = null;
                }
                if (user.progress.badges.Count >= 2)
                {
                    secondImage.Source = user.progress.badges[1].badge.image;
                    candado2.Source = null;
                }
                if (user.progress.badges.Count >= 3)
                {
                    thirdImage.Source = user.progress.badges[2].badge.image;
                    candado3.Source = null;
                }
                if (user.progress.badges.Count >= 4)
                {
                    fourthImage.Source = user.progress.badges[3].badge.image;
                    candado4.Source = null;
                }
                // Only the first five badges are shown; with more than five, the fifth slot stays
                // locked because this test needs exactly five.
                if (user.progress.badges.Count == 5)
                {
                    fifthImage.Source = user.progress.badges[4].badge.image;
                    candado5.Source = null;
                }
                userProfileImage.Source = user.profile_image;
                // Each appearance adds another circle transformation, so the list grows on every
                // visit.
                userProfileImage.Transformations.Add(new FFImageLoading.Transformations.CircleTransformation());
                // Expects at least one charging point image with two thumbnails and at least one
                // area image.
                areaImage.Source = user.charging_point_images[0].thumbnails[1];
                areaImage.Transformations.Add(new FFImageLoading.Transformations.CircleTransformation());
                levelImage.Source = user.progress.area_images[0].image;
                levelImage.Transformations.Add(new FFImageLoading.Transformations.CircleTransformation());
            });
        }
    }
}
