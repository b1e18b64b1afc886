using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using performance.Views.Reconocimientos;
using Xamarin.Forms;

namespace performance.ViewModels.Reconocimientos
{
    /// <summary>
    /// Writing the recognition for the chosen person; PublishRecognition puts it on the wall, then
    /// it is shown on its own page.
    /// </summary>
    public class PublishViewModel : BaseViewModel
    {
        readonly FilosofiaResponseDataItem _recon;
        readonly UserResponseItem _userData;
        string _reconText;
        CommandExtended _publishCommand;

        public PublishViewModel(FilosofiaResponseDataItem recon, UserResponseItem userData)
        {
            _recon = recon;
            _userData = userData;
        }

        public string UserProfileImage => AppMobileSettings.UserPictureUrl;
        public string UserName => AppMobileSettings.UserName;
        public string ReconUserName => _userData?.Nombre;
        public string ReconTitle => _recon?.Nombre;
        public string ReconImage => _recon?.imagen;
        public string ReconText { get => _reconText; set => SetProperty(ref _reconText, value); }

        public CommandExtended OnPublishCommand => _publishCommand ?? (_publishCommand = new CommandExtended(ExecutePublishCommand));

        /// <summary>
        /// The picture sent is the recognition's own image.
        /// </summary>
        async Task ExecutePublishCommand()
        {
            var (isSuccess, _, _) = await SessionManager.Instance.PublishRecognition(AppMobileSettings.UserID, ReconText ?? string.Empty, _recon.imagen, _userData.Correo, _recon.Id.ToString());
            if (!isSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Reconocimientos", "No se pudo publicar el reconocimiento, intenta de nuevo.", "Ok");
                return;
            }

            // No id comes back: the person's newest recognition is the one just given.
            var (_, response, _) = await SessionManager.Instance.GetReconocimientosByUser(_userData.Correo);
            var given = response?.Data?.Reconocimientos?.FirstOrDefault();
            await NavigationPageHelper.Instance.PopToDarRecon();
            if (given != null)
                await NavigationPageHelper.Instance.PushAsync(new ViewReconocimientoPage(given), true);
        }
    }
}
