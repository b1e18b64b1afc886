/*
 * Keeps the full user list from GetAllList in _users and shows a filtered copy in List. Each
 * change to SearchKey rebuilds List from _users, keeping users whose name contains the trimmed
 * key, ignoring case. Each ShareItem carries the user's Correo as its Id. ExecuteSendCommand uses
 * that Id to find the user again and pushes PublishPage with the recognition given to the
 * constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using performance.ViewModels.Chat;
using performance.Views.Reconocimientos;

namespace performance.ViewModels.Reconocimientos
{
    /// <summary>
    /// Choosing who gets the recognition: the people of GetAllList, filtered by SearchKey; send
    /// goes on to write it for the selected person.
    /// </summary>
    public class DarReconocimientoViewModel : BaseViewModel
    {
        readonly FilosofiaResponseDataItem _recognition;
        List<UserResponseItem> _users = new List<UserResponseItem>();
        ObservableCollection<ShareItem> _list = new ObservableCollection<ShareItem>();
        ShareItem _selectedItem;
        string _searchKey;
        bool _isLoading;
        CommandExtended _sendCommand;

        public DarReconocimientoViewModel(FilosofiaResponseDataItem rec)
        {
            _recognition = rec;
            Title = rec?.Nombre;
            // LoadData is not awaited, so the constructor returns while the list loads and
            // IsLoading covers the wait.
            LoadData();
        }

        public ObservableCollection<ShareItem> List { get => _list; set => SetProperty(ref _list, value); }
        public ShareItem SelectedItem { get => _selectedItem; set => SetProperty(ref _selectedItem, value); }
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }
        public string SearchKey { get => _searchKey; set => SetProperty(ref _searchKey, value, onChanged: Filter); }

        public CommandExtended OnSendCommand => _sendCommand ?? (_sendCommand = new CommandExtended(ExecuteSendCommand));

        public async Task LoadData()
        {
            IsLoading = true;
            var (isSuccess, response, _) = await SessionManager.Instance.GetAllList();
            // On failure _users keeps its previous value (empty at first), so Filter still runs
            // and List becomes an empty collection rather than null.
            if (isSuccess && response?.Data?.Usuarios != null)
                _users = response.Data.Usuarios;
            Filter();
            IsLoading = false;
        }

        void Filter()
        {
            // An empty or blank key trims to empty, and IndexOf with an empty string returns 0, so
            // every user matches. A user with a null name is compared as empty text, so it matches
            // only then.
            var key = SearchKey?.Trim() ?? string.Empty;
            List = new ObservableCollection<ShareItem>(_users
                .Where(u => (u.Nombre ?? string.Empty).IndexOf(key, System.StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(u => new ShareItem { Id = u.Correo, Name = u.Nombre, Image = u.Imagen }));
        }

        async Task ExecuteSendCommand()
        {
            // Nothing is pushed when no user has a Correo equal to the selected item's Id.
            var user = _users.FirstOrDefault(u => u.Correo == SelectedItem?.Id);
            if (user != null)
                await NavigationPageHelper.Instance.PushAsync(new PublishPage(_recognition, user), true);
        }
    }
}
