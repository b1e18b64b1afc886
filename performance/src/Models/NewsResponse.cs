/*
 * Binds the news reply: status, then data, then a list of articles with title, detail, image and
 * display order.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class NewsResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public NoticiasData Data { get; set; }
    }

    public class NoticiasData
    {
        /// <summary>
        /// A public field, not a property; Json.NET fills it through the attribute all the same.
        /// </summary>
        [JsonProperty("noticias")]
        public List<Noticia> Noticias;
    }

    public class Noticia
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("titulo")]
        public string Titulo { get; set; }

        [JsonProperty("detalle")]
        public string Detalle { get; set; }

        [JsonProperty("imagen")]
        public string Imagen { get; set; }

        /// <summary>
        /// Only carries the server's order value; nothing in this file sorts by it.
        /// </summary>
        [JsonProperty("orden")]
        public int Orden { get; set; }
    }
}
