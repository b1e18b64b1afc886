/*
 * The JSON envelope for a scorecard: a status code plus data holding a list of months. Each month
 * has its name, a qualification, fill rate and wMape, and three sales comparisons, against budget,
 * forecast and previous year. Each comparison comes in a plain form and a PPF form. Every figure
 * is an int, one property per JSON field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    /// <summary>
    /// The scorecard of a period: one entry per month, each figure a percentage.
    /// </summary>
    public class ScoreCardResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public ScoreCardData Data { get; set; }
    }

    public class ScoreCardData
    {
        /// <summary>
        /// Newtonsoft leaves this list null when "meses" is missing.
        /// </summary>
        [JsonProperty("meses")]
        public List<ScoreCardMonth> Meses { get; set; }
    }

    public class ScoreCardMonth
    {
        [JsonProperty("nombreMes")]
        public string NombreMes { get; set; }

        [JsonProperty("calificacion")]
        public int Calificacion { get; set; }

        [JsonProperty("fillRate")]
        public int FillRate { get; set; }

        [JsonProperty("wMape")]
        public int WMape { get; set; }

        [JsonProperty("ventaPresupuesto")]
        public int VentaPresupuesto { get; set; }

        [JsonProperty("ventaPresupuestoPPF")]
        public int VentaPresupuestoPPF { get; set; }

        [JsonProperty("ventaPronostico")]
        public int VentaPronostico { get; set; }

        [JsonProperty("ventaPronosticoPPF")]
        public int VentaPronosticoPPF { get; set; }

        [JsonProperty("ventaAnioAnterior")]
        public int VentaAnioAnterior { get; set; }

        [JsonProperty("ventaAnioAnteriorPPF")]
        public int VentaAnioAnteriorPPF { get; set; }
    }
}
