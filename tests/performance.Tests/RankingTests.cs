/*
 * Drives the signed-in app through the leaderboard, the scorecard and the game, reading the
 * rendered screen text after each step and checking it against the fake server's users, months and
 * scores. Two text helpers slice the screen: one takes the three lines after the grade header as
 * the podium, the other strips every line down to what follows its "row: " marker. Game tests go
 * through a lobby helper that sets the game-active flag, leaves the home for the agenda and comes
 * back, so the home is shown again with the flag already on before its game entry is tapped.
 */
using System.Linq;
using Server;
using Xunit;

namespace performance.Tests
{
    /// <summary>Leaderboard, scorecard, the game lobby and the game.</summary>
    public class RankingTests : PhoneTest
    {
        /// <summary>
        /// Keeps only lines containing "row: " and returns the trimmed text after that marker; with
        /// no such lines the array is empty, which is how a test shows that nobody is listed below
        /// the podium.
        /// </summary>
        string[] Rows() => Screen.Split('\n').Where(l => l.Contains("row: ")).Select(l => l.Substring(l.IndexOf("row: ") + 5).Trim()).ToArray();

        /// <summary>The lines of the leaderboard's top three, in screen order.</summary>
        string[] Podium() => Screen.Split('\n').SkipWhile(l => !l.Contains("Porcentaje de Calificación")).Skip(1).Take(3).ToArray();

        /// <summary>A month graded 100 % (all targets met) or 50 % (half of each).</summary>
        static Month Graded(int grade) => grade == 100
            ? new Month("2025-05", 100, 100, 100, 100, 100, 100, 100, 100, 100, 0)
            : new Month("2025-05", 50, 100, 100, 100, 50, 100, 100, 100, 50, 50);

        /// <summary>On the last day of the month the home shows "Juego" when it appears; it opens the lobby.</summary>
        string OpenGameLobby()
        {
            SignIn();
            // The flag is set before the round trip through the agenda, so the home built on
            // return already sees it.
            App.IsGameActive = true;
            Tap("Agenda");
            Do("back");
            Tap("Juego");
            Assert.Contains("== GameMainPage ==", Screen);
            return Screen;
        }

        string Play()
        {
            OpenGameLobby();
            // The flag is set again before play because the play button shows the availability
            // alert instead of the game when it is off, as the lobby test shows.
            App.IsGameActive = true;
            Tap("playgame_blocked");
            Assert.Contains("== GamePage ==", Screen);
            return Screen;
        }

        [Fact]
        public void TheLeaderboardShowsTheTopThreeAndTheUsersOwnRowWithHerLevel()
        {
            SignIn();
            Tap("Leaderboard");

            // The podium is ordered by grade percentage from the server's months; the signed-in
            // user is third here and is also shown with her level.
            Assert.Equal(new[] { "Lucía Hernández Díaz - 99 %", "Carlos Ramírez Soto - 88 %", "Ana Pérez López - 78 %" }, Podium());
            Assert.Contains("Ana Pérez López - Nivel 60", Screen);
            Assert.Empty(Rows());
        }

        [Fact]
        public void TheLeaderboardRanksByGradeWithTheRestBelowThePodium()
        {
            SignIn();
            // A full month lifts this user above the current leader, and a half month is the
            // lowest grade, so the old third place and this user drop below the podium in grade
            // order.
            Api.Users[3].Meses.Add(Graded(100)); // Jorge
            Api.Users[4].Meses.Add(Graded(50));  // Sofía
            Tap("Leaderboard");

            Assert.Equal(new[] { "Jorge Martínez Ruiz - 100 %", "Lucía Hernández Díaz - 99 %", "Carlos Ramírez Soto - 88 %" }, Podium());
            Assert.Equal(new[] { "Ana Pérez López - 78 %", "Sofía Torres Vega - 50 %" }, Rows());
        }

        [Fact]
        public void ALeaderboardErrorOffersAReloadThatLoadsIt()
        {
            SignIn();
            var months = Api.Users[0].Meses;
            Api.Users[0].Meses = null; // the server fails
            Tap("Leaderboard");
            Assert.Contains("No se pudo obtener la información, intenta de nuevo.", Screen);
            Assert.DoesNotContain("Porcentaje de Calificación", Screen);

            // The months are restored before retrying so the reload can succeed.
            Api.Users[0].Meses = months;
            // The view model drops a retry made within a second of the last load.
            System.Threading.Thread.Sleep(1100);
            Tap("Cargar de nuevo");
            Assert.DoesNotContain("No se pudo obtener", Screen);
            Assert.Equal("Lucía Hernández Díaz - 99 %", Podium()[0]);
        }

        [Fact]
        public void TheScorecardShowsTheCurrentThePreviousAndTheClosedMonths()
        {
            SignIn();
            var months = Api.Users[0].Meses; // March, April, May 2025; May is the current month
            Tap("Scorecard");
            // Only the first two " | " fields of the single row are compared, with the grade taken
            // from State.Grade on the same month object the server holds, so the expectation
            // follows the grading formula.
            Assert.Equal($"Mayo 2025 | Calificación: {State.Grade(months[2])} %", string.Join(" | ", Rows().Single().Split(" | ").Take(2)));
            Assert.Contains("Fill rate: 93 % | Venta vs presupuesto: 75 %", Screen);

            Tap("Mes anterior");
            Assert.StartsWith($"Abril 2025 | Calificación: {State.Grade(months[1])} %", Rows().Single());

            Tap("Meses cerrados");
            // The closed months are those before the current one, oldest first.
            Assert.Equal(new[] { "Marzo 2025", "Abril 2025" }, Rows().Select(r => r.Split(" | ")[0]));
        }

        [Fact]
        public void TheGameLobbyShowsTheUserAndOpensTheGameOnlyOnGameDay()
        {
            OpenGameLobby();
            Assert.Contains("Ana Pérez López", Screen);
            Assert.Contains("60 Km", Screen);

            // With the flag off the play button shows the availability alert; "no" dismisses it so
            // the same button can be tried again with the flag on.
            App.IsGameActive = false;
            Tap("playgame_blocked");
            Assert.Contains("El juego está disponible el último día de cada mes.", Screen);
            Do("no");

            App.IsGameActive = true;
            Tap("playgame_blocked");
            Assert.Contains("== GamePage ==", Screen);
        }

        [Fact]
        public void AScoreFromTheGameIsSavedAndRanked()
        {
            Play();
            // The saved score is shown padded to five digits beside a ranking whose first row is
            // the best score on the server.
            Assert.Contains("SCORE 01250", Screen);
            Assert.Equal("Lucía Hernández Díaz - 1520", Rows()[0]);

            // A scripted score of 2000 must be stored for user 1 and re-rank the list, putting the
            // signed-in user above the previous leader.
            Do("script 2000");
            Assert.Contains(Api.GameScores, s => s.UserId == 1 && s.Puntos == 2000);
            Assert.Contains("SCORE 02000", Screen);
            Assert.Equal(new[] { "Ana Pérez López - 2000", "Lucía Hernández Díaz - 1520" }, Rows().Take(2));
        }

        [Fact]
        public void AGuestPlaysTheLocalGame()
        {
            // A guest gets the bundled local web page instead of the server-backed game, so no
            // score display appears.
            EnterAsGuestOnGameDay();
            Tap("Juego");
            Assert.Contains("Toca la pantalla para iniciar y para brincar", Screen);
            Assert.Contains("web: file:///android_asset/index.html", Screen);
            Assert.DoesNotContain("SCORE", Screen);
        }

        void EnterAsGuestOnGameDay()
        {
            Start();
            Tap("Entrar como invitado");
            App.IsGameActive = true;
        }
    }
}
