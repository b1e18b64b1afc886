/*
 * The JSON envelope for a game leaderboard: a status code plus data holding mejorPuntaje and a
 * list of players, each with a name and integer points.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    /// <summary>
    /// The game's best scores, each player once, with the asking user's own best.
    /// </summary>
    public class GameLeaderBoardReponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public GameLeaderBoardData Data { get; set; }
    }

    public class GameLeaderBoardData
    {
        [JsonProperty("mejorPuntaje")]
        public int MejorPuntaje { get; set; }

        [JsonProperty("usuarios")]
        public List<GameScoreData> Usuarios { get; set; }
    }

    public class GameScoreData
    {
        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("puntos")]
        public int Puntos { get; set; }

        /// <summary>
        /// This exposes the points as text for binding, for example 1500 gives "1500".
        /// </summary>
        public string PuntosString => Puntos.ToString();
    }
}
