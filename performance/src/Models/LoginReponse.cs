/*
 * Defines two JSON replies. The login reply nests data, then usuario, then the basic user record.
 * The profile reply nests the full user record together with a list of ranges and the monthly and
 * annual statistics. Any key missing from the JSON leaves its property at the default, null for
 * strings and 0 for ints.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class LoginReponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public LoginReponseData Data { get; set; }
    }

    public class ProfileResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public ProfileReponseData Data { get; set; }
    }

    public class LoginReponseData
    {
        [JsonProperty("usuario")]
        public LoginData Usuario { get; set; }
    }

    public class ProfileReponseData
    {
        [JsonProperty("usuario")]
        public ProfileData Usuario { get; set; }

        /// <summary>
        /// Uses the same shape as ProfileData.RangoActual, so the current range and the listed
        /// ranges can be compared by Id or Nivel.
        /// </summary>
        [JsonProperty("rangos")]
        public List<RangeProfileData> Rangos { get; set; }

        [JsonProperty("estadisticas")]
        public UserStatisticsData Estadisticas { get; set; }
    }

    public class LoginData
    {
        /// <summary>
        /// Numeric here, while AuthResult keeps the user id as a string.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("correo")]
        public string Correo { get; set; }

        [JsonProperty("nivel")]
        public int Nivel { get; set; }

        [JsonProperty("area")]
        public string Area { get; set; }
        
        [JsonProperty("imagen")]
        public string Imagen { get; set; }
        
        /// <summary>
        /// Kept as a string, so values such as leading zeros are kept exactly as sent.
        /// </summary>
        [JsonProperty("numeroEmpleado")]
        public string NumeroEmpleado { get; set; }

        [JsonProperty("telefono")]
        public string Telefono { get; set; }

        [JsonProperty("celular")]
        public string Celular { get; set; }
        
    }

    public class ProfileData
    {
        [JsonProperty("nombreCompleto")]
        public string NombreCompleto { get; set; }

        [JsonProperty("responsabilidades")]
        public string Responsabilidades { get; set; }

        [JsonProperty("area")]
        public string Area { get; set; }

        [JsonProperty("correo")]
        public string Correo { get; set; }

        [JsonProperty("imagen")]
        public string Imagen { get; set; }
        [JsonProperty("imagenArea")]
        public string ImagenArea { get; set; }
        [JsonProperty("numeroEmpleado")]
        public string NumeroEmpleado { get; set; }
        [JsonProperty("nivel")]
        public int Nivel { get; set; }
        /// <summary>
        /// Elements have the same id and name shape as GroupData, but they belong to a separate
        /// class.
        /// </summary>
        [JsonProperty("gruposChat")]
        public List<GrupoChat> GruposChat { get; set; }
        [JsonProperty("telefono")]
        public string Telefono { get; set; }
        [JsonProperty("celular")]
        public string Celular { get; set; }
        [JsonProperty("puesto")]
        public string Puesto { get; set; }
        /// <summary>
        /// Same type as the entries of ProfileReponseData.Rangos.
        /// </summary>
        [JsonProperty("rangoActual")]
        public RangeProfileData RangoActual { get; set; }
    }

    public class GrupoChat
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("nombre")]
        public string Nombre { get; set; }
    }

    public class RangeProfileData
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("nivel")]
        public int Nivel { get; set; }

        [JsonProperty("imagen")]
        public string Imagen { get; set; }
    }

    public class UserStatisticsData
    {
        /// <summary>
        /// Percentages are typed as int, so the JSON is expected to carry whole numbers.
        /// </summary>
        [JsonProperty("porcentajeMensual")]
        public int PorcentajeMensual { get; set; }

        [JsonProperty("porcentajeMensualPPF")]
        public int PorcentajeMensualPPF { get; set; }

        [JsonProperty("porcentajeAnual")]
        public int PorcentajeAnual { get; set; }
    }
}
