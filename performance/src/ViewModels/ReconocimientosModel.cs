/*
 * Loads the recognition types, sorts them by Orden and packs them two per ReconocimientoRow for a
 * two-column view. The sorted list is kept in _types because a tile's command carries only the Id.
 * ExecuteSelectedItem uses that Id to find the full item and push DarReconocimientoPage with it.
 * ReconocimientoRow and ReconocimientoTile are the plain row and tile shapes the view binds to.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using performance.Models;
using performance.Services;
using performance.Views.Reconocimientos;
using Xamarin.Forms;

namespace performance.ViewModels
{
    /// <summary>
    /// The recognition types (GetReconocimientos), two tiles a row; a tile opens the people list
    /// to give that recognition.
    /// </summary>
    public class ReconocimientosModel : BaseViewModel
    {
        List<FilosofiaResponseDataItem> _types = new List<FilosofiaResponseDataItem>();
        ObservableCollection<ReconocimientoRow> _list = new ObservableCollection<ReconocimientoRow>();
        bool _wallLoaded;
        Command<int> _selectedItemCommand;

        public ReconocimientosModel()
        {
            LoadData();
        }

        public ObservableCollection<ReconocimientoRow> List { get => _list; set => SetProperty(ref _list, value); }
        public bool WallLoaded { get => _wallLoaded; set => SetProperty(ref _wallLoaded, value); }

        public Command<int> OnSelectedItem => _selectedItemCommand ?? (_selectedItemCommand = new Command<int>(async id => await ExecuteSelectedItem(id)));

        public async Task LoadData()
        {
            var (isSuccess, response, _) = await SessionManager.Instance.GetReconocimientos();
            if (isSuccess && response?.Data?.Resultados != null)
            {
                _types = response.Data.Resultados.OrderBy(r => r.Orden).ToList();
                var tiles = _types.Select(r => new ReconocimientoTile { Id = r.Id, Title = r.Nombre, Image = r.imagen }).ToList();
                // With 5 tiles, (5 + 1) / 2 = 3 rows: row 0 takes tiles 0 and 1, row 1 takes tiles
                // 2 and 3, and row 2 takes tile 4 with RightData null. Zero tiles give zero rows.
                List = new ObservableCollection<ReconocimientoRow>(Enumerable.Range(0, (tiles.Count + 1) / 2)
                    .Select(i => new ReconocimientoRow { LeftData = tiles[2 * i], RightData = 2 * i + 1 < tiles.Count ? tiles[2 * i + 1] : null }));
            }
            // Set on failure too; List then keeps its initial empty collection.
            WallLoaded = true;
        }

        async Task ExecuteSelectedItem(int id)
        {
            var recognition = _types.FirstOrDefault(r => r.Id == id);
            // An id not in _types, for example after a failed load, does nothing.
            if (recognition != null)
                await NavigationPageHelper.Instance.PushAsync(new DarReconocimientoPage(recognition), true);
        }
    }

    public class ReconocimientoRow
    {
        public ReconocimientoTile LeftData { get; set; }
        public ReconocimientoTile RightData { get; set; }
        /// <summary>
        /// False only for the last row of an odd count, so the view can hide that right cell.
        /// </summary>
        public bool HasRightData => RightData != null;
    }

    public class ReconocimientoTile
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
    }
}
