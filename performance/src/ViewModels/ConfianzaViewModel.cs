/*
 * Checks that both the subject and the message are filled in, sends them through SessionManager
 * and reports the outcome in an alert.
 */
using System.Threading.Tasks;
using performance.Helpers;
using performance.Localization;
using performance.Services;
using Xamarin.Forms;

namespace performance.ViewModels
{
    /// <summary>
    /// The línea de confianza: a subject and a message sent to the API.
    /// </summary>
    public class ConfianzaViewModel : BaseViewModel
    {
        string _asunto;
        string _mensaje;
        CommandExtended _sendCommand;

        public string Asunto { get => _asunto; set => SetProperty(ref _asunto, value); }

        public string Mensaje { get => _mensaje; set => SetProperty(ref _mensaje, value); }

        public CommandExtended OnSendCommand => _sendCommand ?? (_sendCommand = new CommandExtended(ExecuteSendCommand));

        async Task ExecuteSendCommand()
        {
            // Whitespace-only text counts as empty, and in that case nothing is sent.
            if (string.IsNullOrWhiteSpace(Asunto) || string.IsNullOrWhiteSpace(Mensaje))
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, "Escribe el asunto y el mensaje.", "Ok");
                return;
            }
            // IsBusy covers only the server call, not the alert.
            IsBusy = true;
            var (isSuccess, _, _) = await SessionManager.Instance.SendLineaConfianzaMessage(Asunto, Mensaje);
            IsBusy = false;
            // The fields are cleared only on success, so a failed message can be resent as typed.
            if (isSuccess)
                Asunto = Mensaje = string.Empty;
            // One alert reports both outcomes; the error text comes from Resources.
            await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, isSuccess ? "Tu mensaje fue enviado." : Resources.ErrorOnGetServerData, "Ok");
        }
    }
}
