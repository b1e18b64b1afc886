using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using performance.Views;

namespace performance.ViewModels
{
    /// <summary>
    /// The five achievement levels of the profile; each value is the rank level that unlocks it.
    /// </summary>
    public enum UserNivel
    {
        Nivel30 = 30,
        Nivel45 = 45,
        Nivel60 = 60,
        Nivel75 = 75,
        Nivel100 = 100
    }

    /// <summary>
    /// The signed-in user's profile, from GetProfile(UserEmail).
    /// </summary>
    public class MeViewModel : BaseViewModel
    {
        ProfileData _usuario;
        List<RangeProfileData> _badges = new List<RangeProfileData>();
        string _errorTextMessage;
        CommandExtended _editProfileCommand;

        /// <summary>
        /// Raised with the user's level once the profile is loaded.
        /// </summary>
        public event Action<UserNivel> InitRagos;

        public ProfileData Usuario
        {
            get => _usuario;
            set => SetProperty(ref _usuario, value);
        }

        /// <summary>
        /// The ranks the user has reached, lowest first.
        /// </summary>
        public List<RangeProfileData> Badges
        {
            get => _badges;
            set => SetProperty(ref _badges, value);
        }

        public string ErrorTextMessage
        {
            get => _errorTextMessage;
            set => SetProperty(ref _errorTextMessage, value);
        }

        public CommandExtended OnEditProfileCommand => _editProfileCommand ?? (_editProfileCommand = new CommandExtended(ExecuteEditProfileCommand));

        /// <summary>
        /// The highest level whose value the user's level reaches; below the first one the value
        /// matches no level and every badge stays locked.
        /// </summary>
        public static UserNivel ToUserNivel(int nivel) =>
            (UserNivel)Enum.GetValues(typeof(UserNivel)).Cast<int>().Where(v => v <= nivel).DefaultIfEmpty(nivel).Max();

        /// <summary>
        /// Loads the profile; false when the web API gave none.
        /// </summary>
        public async Task<bool> LoadProfileAsync()
        {
            var (isSuccess, profile, _) = await SessionManager.Instance.GetProfile(AppMobileSettings.UserEmail);
            if (!isSuccess || profile?.Data?.Usuario == null)
            {
                ErrorTextMessage = Resources.ErrorOnGetServerData;
                return false;
            }

            ErrorTextMessage = null;
            Usuario = profile.Data.Usuario;
            Badges = (profile.Data.Rangos ?? new List<RangeProfileData>()).Where(r => r.Nivel <= Usuario.Nivel).OrderBy(r => r.Nivel).ToList();
            InitRagos?.Invoke(ToUserNivel(Usuario.Nivel));
            return true;
        }

        async Task ExecuteEditProfileCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new EditProfilePage(), true);
        }
    }
}
