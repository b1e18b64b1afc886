using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using performance.Models;
using performance.Services;
using performance.Views;
using Rg.Plugins.Popup.Extensions;

namespace performance.ViewModels
{
    /// <summary>
    /// The savings list; a selected saving opens its offers in a popup.
    /// </summary>
    public class AhorroViewModel : BaseViewModel
    {
        List<SavingDataItem> _list;
        bool _wallLoaded;
        SavingDataItem _selectedItem;

        public AhorroViewModel()
        {
            LoadData();
        }

        public bool WallLoaded { get => _wallLoaded; set => SetProperty(ref _wallLoaded, value); }

        public List<SavingDataItem> List { get => _list; set => SetProperty(ref _list, value); }

        /// <summary>
        /// The list has no tap handler, so the selection is cleared here for the same row to open again.
        /// </summary>
        public SavingDataItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetProperty(ref _selectedItem, value) && value != null)
                {
                    App.AppNavigation.PushPopupAsync(new AhorroDetallePage(value.Detalles));
                    SelectedItem = null;
                }
            }
        }

        public async Task LoadData()
        {
            var (isSuccess, response, _) = await SessionManager.Instance.GetSaving();
            if (isSuccess)
                List = response?.Data?.Resultados?.OrderBy(s => s.Orden).ToList();
            WallLoaded = true;
        }
    }
}
