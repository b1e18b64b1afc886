/*
 * A JSON model of a wall post, extending BaseItemList. The like count, comment count and like flag
 * raise change notifications, including for the computed properties that depend on them, so a list
 * row refreshes when the user likes or comments. All other properties are plain. The nested
 * classes carry the recognised user and the recognition. WallPublicationResponse wraps a single
 * post.
 */
using Newtonsoft.Json;
using performance.Helpers;
using Xamarin.Forms;

namespace performance.Models
{
    /// <summary>
    /// One wall post (an item of "datos"); a recognition post also carries Reconocimiento and
    /// UsuarioReconocimiento. Likes, PuedeDarLike and NumeroComentarios notify, because the user
    /// changes them from the list.
    /// </summary>
    public class WallData : BaseItemList
    {
        int _likes;
        int _numeroComentarios;
        string _puedeDarLike;

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("idUsuario")]
        public string IdUsuario { get; set; }

        [JsonProperty("nombre")]
        public string FullName { get; set; }

        [JsonProperty("imagenPerfil")]
        public string ImagenPerfil { get; set; }

        [JsonProperty("fecha")]
        public string Fecha { get; set; }

        [JsonProperty("descripcion")]
        public string Descripcion { get; set; }

        [JsonProperty("imagen")]
        public string ImagenPublicacion { get; set; }

        [JsonProperty("likes")]
        public int Likes { get => _likes; set { _likes = value; OnPropertyChanged(nameof(Likes)); } }

        [JsonProperty("numeroComentarios")]
        public int NumeroComentarios { get => _numeroComentarios; set { _numeroComentarios = value; OnPropertyChanged(nameof(NumeroComentarios)); OnPropertyChanged(nameof(HasComments)); } }

        /// <summary>
        /// "1" while the user can still like the post, "0" once liked.
        /// </summary>
        [JsonProperty("puedeDarLike")]
        public string PuedeDarLike { get => _puedeDarLike; set { _puedeDarLike = value; OnPropertyChanged(nameof(PuedeDarLike)); OnPropertyChanged(nameof(IsLiked)); } }

        /// <summary>
        /// "1" on the user's own posts.
        /// </summary>
        [JsonProperty("esPropietario")]
        public string EsPropietario { get; set; }

        [JsonProperty("usuarioReconocimiento")]
        public WallUsuario UsuarioReconocimiento { get; set; }

        [JsonProperty("reconocimiento")]
        public WallReconocimiento Reconocimiento { get; set; }

        /// <summary>
        /// Only the exact string "0" counts as liked. Null or any other value reads as not liked.
        /// </summary>
        public bool IsLiked => PuedeDarLike == "0";
        public bool HasComments => NumeroComentarios > 0;
        /// <summary>
        /// A null or whitespace value means there is no picture. Unlike HasUserImage, the value is
        /// not checked as a URL.
        /// </summary>
        public bool HasImagePublication => !string.IsNullOrWhiteSpace(ImagenPublicacion);
        public bool HasUserImage => Helper.IsUrlValid(ImagenPerfil);
        public string Letter => string.IsNullOrEmpty(FullName) ? "" : FullName.Substring(0, 1).ToUpper();
        public string PublicationText => Descripcion;
        /// <summary>
        /// A new FormattedString holding one span with the description is built on every read.
        /// </summary>
        public FormattedString PublicationTextFormattedText => new FormattedString { Spans = { new Span { Text = Descripcion } } };
        /// <summary>
        /// This is null when the post has no recognised user.
        /// </summary>
        public string ReconText => UsuarioReconocimiento?.Nombre;
    }

    public class WallUsuario
    {
        [JsonProperty("correo")]
        public string Correo { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }
    }

    public class WallReconocimiento
    {
        /// <summary>
        /// The recognition id is an int, while the post's own Id is a string.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("descripcion")]
        public string Descripcion { get; set; }

        [JsonProperty("imagen")]
        public string Imagen { get; set; }
    }

    /// <summary>
    /// One post by id.
    /// </summary>
    public class WallPublicationResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public WallData Data { get; set; }
    }
}
