/*
 * Loads the policies once, from the constructor, through GetPolices. Each result becomes a
 * ListItem holding its Nombre, Imagen and Archivo. NewsLoaded is set when the call ends. Selecting
 * an item pushes a detail page built from that item's Url.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using performance.Models;
using performance.Services;

namespace performance.ViewModels
{
    /// <summary>
    /// The policies list; a selected policy opens its PDF.
    /// </summary>
    public class PolicesViewModel : BaseViewModel
    {
        List<ListItem> _list;
        bool _newsLoaded;
        ListItem _selectedItem;

        public PolicesViewModel()
        {
            LoadData();
        }

        public bool NewsLoaded { get => _newsLoaded; set => SetProperty(ref _newsLoaded, value); }

        public List<ListItem> List { get => _list; set => SetProperty(ref _list, value); }

        public ListItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetProperty(ref _selectedItem, value) && value != null)
                    NavigationPageHelper.Instance.PushAsync(new Policies.PolicesDetailPage(value.Url), true);
            }
        }

        public async Task LoadData()
        {
            var (isSuccess, response, _) = await SessionManager.Instance.GetPolices();
            if (isSuccess)
                List = response?.Data?.Resultados?.Select(p => new ListItem { Title = p.Nombre, Image = p.Imagen, Url = p.Archivo }).ToList();
            // Set whether or not the call succeeded, so the page stops waiting even when List
            // stays null.
            NewsLoaded = true;
        }
    }
}
