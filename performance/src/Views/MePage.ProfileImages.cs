/*
 * Once the view model has loaded the profile, copies its badge, user, area and rank pictures into
 * the page's images on the main thread. Badges fill the five slots in order, and each filled
 * slot's matching candado image is cleared.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using performance.ViewModels;
using performance.Interfaces;
using performance.Helpers;
using Plugin.Settings;
using performance.Models;

namespace performance.Views
{
    public partial class MePage : ContentPage
    {
        /// <summary>
        /// Runs on every appearance, so the page is refilled from the profile the view model loads
        /// each time it is shown.
        /// </summary>
        protected override async void OnAppearing()
        {
            // BindingContext must be a MeViewModel, because the next line calls into it without a
            // null check.
            MeViewModel viewModel = BindingContext as MeViewModel;
            // A false result leaves every image as it was.
            if (!await viewModel.LoadProfileAsync())
                return;
            // The updates are queued to the main thread because image sources are UI state and
            // this code resumes after an await.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => 
            {
                // With three badges, slots one to three get badge images and lose their candado,
                // while slots four and five are left as they were.
                if (viewModel.Badges.Count >= 1)
                {
                    firstImage.Source = viewModel.Badges[0].Imagen;
                    candado1.Source = null;
                }
                if (viewModel.Badges.Count >= 2)
                {
                    secondImage.Source = viewModel.Badges[1].Imagen;
                    candado2.Source = null;
                }
                if (viewModel.Badges.Count >= 3)
                {
                    thirdImage.Source = viewModel.Badges[2].Imagen;
                    candado3.Source = null;
                }
                if (viewModel.Badges.Count >= 4)
                {
                    fourthImage.Source = viewModel.Badges[3].Imagen;
                    candado4.Source = null;
                }
                // Only the first five badges are shown.
                if (viewModel.Badges.Count >= 5)
                {
                    fifthImage.Source = viewModel.Badges[4].Imagen;
                    candado5.Source = null;
                }
                userProfileImage.Source = viewModel.Usuario.Imagen;
                userProfileImage.Transformations.Add(new FFImageLoading.Transformations.CircleTransformation());
                // The area picture and the picture of the current rank.
                areaImage.Source = viewModel.Usuario.ImagenArea;
                areaImage.Transformations.Add(new FFImageLoading.Transformations.CircleTransformation());
                // Without a current rank, the null-conditional yields null, which clears the level
                // picture.
                levelImage.Source = viewModel.Usuario.RangoActual?.Imagen;
                levelImage.Transformations.Add(new FFImageLoading.Transformations.CircleTransformation());
            });
        }
    }
}
