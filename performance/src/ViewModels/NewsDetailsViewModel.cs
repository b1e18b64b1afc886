/*
 * Copies the image, title and text from one news item; a null item leaves all three null.
 */
using performance.Helpers;
using performance.Models;

namespace performance.ViewModels
{
    /// <summary>
    /// One news item: its image, title and text.
    /// </summary>
    public class NewsDetailsViewModel : BaseViewModel
    {
        public NewsDetailsViewModel(Noticia noticia)
        {
            Image = noticia?.Imagen;
            TitleN = noticia?.Titulo;
            Text = noticia?.Detalle;
        }

        public string Image { get; }
        public string TitleN { get; }
        public string Text { get; }
        /// <summary>
        /// Read each time from AppMobileSettings, not copied at construction.
        /// </summary>
        public bool IsNotGuest => !AppMobileSettings.IsLogInGuest;
    }
}
