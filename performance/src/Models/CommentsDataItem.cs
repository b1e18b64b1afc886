/*
 * A JSON model for one comment on a post. JsonProperty maps the Spanish field names onto
 * properties. The read-only properties derive what a comment row shows: whether the author has a
 * valid image URL, the author's initial, and the text as a formatted string.
 */
using Newtonsoft.Json;
using performance.Helpers;
using Xamarin.Forms;

namespace performance.Models
{
    /// <summary>
    /// One comment of a post (GetComments answers a bare array of these).
    /// </summary>
    public class CommentsDataItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("idUsuario")]
        public string IdUsuario { get; set; }

        [JsonProperty("idPublicacion")]
        public string IdPublicacion { get; set; }

        [JsonProperty("descripcion")]
        public string Descripcion { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("imagen")]
        public string ImagenPerfil { get; set; }

        [JsonProperty("fecha")]
        public string Fecha { get; set; }

        public bool HasUserImage => Helper.IsUrlValid(ImagenPerfil);
        /// <summary>
        /// The initial is the upper-cased first character, so "ana" gives "A". A null or empty name
        /// gives "".
        /// </summary>
        public string Letter => string.IsNullOrEmpty(Nombre) ? "" : Nombre.Substring(0, 1).ToUpper();
        public string PublicationText => Descripcion;
        /// <summary>
        /// A new FormattedString with one span is built on every read.
        /// </summary>
        public FormattedString PublicationTextFormattedString => new FormattedString { Spans = { new Span { Text = Descripcion } } };
    }
}
