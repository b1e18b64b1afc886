/*
 * Shows a profile editing page bound to a new EditProfileViewModel and plays a short press
 * animation on ButtonSend whenever that view model raises ButtonEfefct. A flag stops a second
 * animation from starting while one is running.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using performance.ViewModels;
using Xamarin.Forms;

namespace performance.Views
{
    public partial class EditProfilePage : ContentPage
    {
        public EditProfilePage()
        {
            InitializeComponent();
            BindingContext = new EditProfileViewModel();
            (BindingContext as EditProfileViewModel).ButtonEfefct += Handle_ButtonEfefct;
            NavigationPage.SetHasNavigationBar(this, false);
        }
        /// <summary>
        /// True while the animation runs, so repeated events are ignored until it ends.
        /// </summary>
        bool _isButtonEffect = false;

        async void Handle_ButtonEfefct()
        {
            if (_isButtonEffect)
            {
                return;
            }
            _isButtonEffect = true;
            var b = ButtonSend;
            if (b != null)
            {
                try
                {
                    double startOpacity = b.Opacity;
                    // Scales to 0.99 and fades to 0.3 together, waiting for both.
                    await Task.WhenAll(b.ScaleTo(0.99, 300), b.FadeTo(0.3, 400));
                    // Resumes once the faster of the two restore animations completes.
                    await Task.WhenAny(b.ScaleTo(1, 300), b.FadeTo(startOpacity, 400));
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
                finally
                {
                    // Forces full opacity and scale whether the animation finished or threw.
                    b.Opacity = 1;
                    b.Scale = 1;
                }
            }
            // Also reached when ButtonSend is null, so the flag is always cleared.
            _isButtonEffect = false;
        }
    }
}
