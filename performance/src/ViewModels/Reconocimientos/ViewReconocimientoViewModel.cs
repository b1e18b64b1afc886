using performance.Models;
using performance.ViewModels.Wall;

namespace performance.ViewModels.Reconocimientos
{
    /// <summary>
    /// One recognition on its own page (shown after giving it); its back returns to the people list.
    /// </summary>
    public class ViewReconocimientoViewModel : ViewPublicationViewModel
    {
        public ViewReconocimientoViewModel(ReconocimientoData data) : base(data)
        {
        }

        public WallUsuario UsuarioReconocimiento => Data.UsuarioReconocimiento;
        public string DescripcionCorta => Data.Reconocimiento?.Nombre;
        public string ImagenPublicacion => string.IsNullOrWhiteSpace(Data.ImagenPublicacion) ? Data.Reconocimiento?.Imagen : Data.ImagenPublicacion;
    }
}
