/*
 * Binds the notifications reply: status, then data, then a list of notification entries. Each
 * entry can build its display text by placing the user name inside its description template.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class NotificationsReponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public NotificationssData Data { get; set; }
    }

    public class NotificationssData
    {
        [JsonProperty("notificaciones")]
        public List<NotificationsModel> Notifications { get; set; }
    }

    public class NotificationsModel
    {
        [JsonProperty("idpublicacion")]
        public int Idpublicacion { get; set; }

        /// <summary>
        /// Left as a string; no date parsing happens in this model.
        /// </summary>
        [JsonProperty("fecha")]
        public string Fecha { get; set; }

        [JsonProperty("usuario")]
        public string Usuario { get; set; }

        [JsonProperty("imagen")]
        public string Imagen { get; set; }

        [JsonProperty("descripcion")]
        public string Descripcion { get; set; }
        [JsonProperty("tipoNotificacion")]
        public string TipoNotificacion { get; set; }

        /// <summary>
        /// Every "{usuario}" in the template is replaced with Usuario, so "{usuario} commented"
        /// with "Ana" gives "Ana commented". A null Usuario removes the placeholder.
        /// </summary>
        public string DescripcionNotification => Descripcion.Replace("{usuario}", Usuario);
    }
}
