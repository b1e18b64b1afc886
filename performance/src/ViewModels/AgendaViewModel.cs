/*
 * The staff directory view model. The constructor starts one load of every user from
 * SessionManager into _all, mapping each user to a ListItem row. The bound List is always a
 * filtered copy of _all or _all itself. The search command re-filters on demand, not on each
 * keystroke. The cancel command clears the text and shows everything again. NewsLoaded becomes
 * true after the load finishes, whether or not it succeeded.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;

namespace performance.ViewModels
{
    /// <summary>
    /// The staff directory: every user's photo, name and area, filtered by the search text.
    /// </summary>
    public class AgendaViewModel : BaseViewModel
    {
        List<ListItem> _all = new List<ListItem>();
        List<ListItem> _list;
        bool _newsLoaded;
        string _searchText;
        object _selectedItem;
        CommandExtended _searchCommand;
        CommandExtended _cancelSearchCommand;

        public AgendaViewModel()
        {
            // The load is not awaited, so the constructor returns first and List stays null until
            // the data arrives.
            LoadData();
        }

        public bool NewsLoaded { get => _newsLoaded; set => SetProperty(ref _newsLoaded, value); }

        public List<ListItem> List { get => _list; set => SetProperty(ref _list, value); }

        public object SelectedItem { get => _selectedItem; set => SetProperty(ref _selectedItem, value); }

        public string SearchText
        {
            get => _searchText;
            // ShowCancel is derived from SearchText, so its notification is raised together with
            // this property.
            set => SetProperty(ref _searchText, value, onChanged: () => OnPropertyChanged(nameof(ShowCancel)));
        }

        public bool ShowCancel => !string.IsNullOrEmpty(SearchText);

        public CommandExtended OnSearchCommand => _searchCommand ?? (_searchCommand = new CommandExtended(ExecuteSearchCommand));

        public CommandExtended OnCancelSearchCommand => _cancelSearchCommand ?? (_cancelSearchCommand = new CommandExtended(ExecuteCancelSearchCommand));

        public async Task LoadData()
        {
            var (isSuccess, response, _) = await SessionManager.Instance.GetAllList();
            // On failure, _all keeps its earlier value, which starts as an empty list, and List is
            // still set from it.
            if (isSuccess)
                _all = response?.Data?.Usuarios?.Select(u => new ListItem { Title = u.Nombre, SubTitle = u.Area, Image = u.Imagen }).ToList() ?? new List<ListItem>();
            List = Filter(_all, SearchText);
            NewsLoaded = true;
        }

        /// <summary>
        /// The rows whose name or area holds the text, ignoring case and accents; all rows for an
        /// empty text.
        /// </summary>
        public static List<ListItem> Filter(IEnumerable<ListItem> items, string text)
        {
            // Has is only called once text is known not to be blank, so trimming it cannot hit
            // null. IgnoreNonSpace ignores accents and IgnoreCase ignores case, so "jose" matches
            // "José". Null fields never match.
            bool Has(string s) => s != null && CultureInfo.InvariantCulture.CompareInfo.IndexOf(s, text.Trim(), CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0;
            // Both branches return a new list, so callers never share the input collection.
            return string.IsNullOrWhiteSpace(text) ? items.ToList() : items.Where(i => Has(i.Title) || Has(i.SubTitle)).ToList();
        }

        /// <summary>
        /// There is no await in this method, so the filter runs synchronously inside the command.
        /// </summary>
        async Task ExecuteSearchCommand()
        {
            List = Filter(_all, SearchText);
        }

        async Task ExecuteCancelSearchCommand()
        {
            SearchText = string.Empty;
            // List is set to the _all instance itself, not to a copy.
            List = _all;
        }
    }
}
