/*
 * Sends the user's free-text request for a profile change, tied to their email. An empty text or a
 * failed send is answered with an alert; a successful send gets an alert and a return to the
 * previous page.
 */
using System;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Localization;
using performance.Services;
using Xamarin.Forms;

namespace performance.ViewModels
{
    /// <summary>
    /// Asks for a change of the profile data: the text goes to the web API, which passes it on.
    /// </summary>
    public class EditProfileViewModel : BaseViewModel
    {
        string _text;
        CommandExtended _sendChangesProfileCommand;

        /// <summary>
        /// Raised on each tap of "Enviar", for the button pulse.
        /// </summary>
        public event Action ButtonEfefct;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public CommandExtended OnSendChangesProfileCommand => _sendChangesProfileCommand ?? (_sendChangesProfileCommand = new CommandExtended(ExecuteSendChangesProfileCommand));

        async Task ExecuteSendChangesProfileCommand()
        {
            // Raised before the check, so the button pulses even when the text is empty.
            ButtonEfefct?.Invoke();

            if (string.IsNullOrWhiteSpace(Text))
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, "Menciona los datos que quieres modificar.", "Ok");
                return;
            }

            IsBusy = true;
            // Success is read from the second tuple element; the first is ignored.
            var (_, isSent, _) = await SessionManager.Instance.RequestChangeProfile(AppMobileSettings.UserEmail, Text);
            IsBusy = false;

            // On failure the text stays, so the user can retry without typing it again.
            if (!isSent)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, "No se pudo enviar tu solicitud, intenta de nuevo.", "Ok");
                return;
            }

            await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, "Tu solicitud fue enviada.", "Ok");
            // The text is cleared and the page popped only after the confirmation alert is
            // dismissed.
            Text = string.Empty;
            await NavigationPageHelper.Instance.PopAsync();
        }
    }
}
