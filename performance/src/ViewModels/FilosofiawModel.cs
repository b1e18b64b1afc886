/*
 * Loads the philosophy from the server into one list of cards: the mission first, the vision
 * second, then each value in the order received.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using performance.Models;
using performance.Services;

namespace performance.ViewModels
{
    /// <summary>
    /// Philosophy: the mission, the vision and each value, as cards.
    /// </summary>
    public class FilosofiawModel : BaseViewModel
    {
        List<ListItem> _list;
        bool _wallLoaded;
        object _selectedItem;

        public FilosofiawModel()
        {
            // Started without awaiting, so the page sees List and WallLoaded change when it
            // completes.
            LoadData();
        }

        public bool WallLoaded { get => _wallLoaded; set => SetProperty(ref _wallLoaded, value); }

        public List<ListItem> List { get => _list; set => SetProperty(ref _list, value); }

        public object SelectedItem { get => _selectedItem; set => SetProperty(ref _selectedItem, value); }

        public async Task LoadData()
        {
            var (_, response, _) = await SessionManager.Instance.GetFilosofia();
            var data = response?.Data;
            // With no data List stays null; with no values only the two cards are made.
            if (data != null)
                List = new[] { new ListItem { Title = "Misión", SubTitle = data.Mision, Image = data.MisionImagen }, new ListItem { Title = "Visión", SubTitle = data.Vision, Image = data.VisionImagen } }
                    .Concat((data.Valores ?? new List<FilosofiaResponseDataValoresItem>()).Select(v => new ListItem { Title = v.Nombre, SubTitle = v.Descripcion, Image = v.Imagen })).ToList();
            // Set even when loading failed, marking only that the attempt is over.
            WallLoaded = true;
        }
    }
}
