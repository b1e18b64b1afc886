/*
 * Opens the home menu's screens, settings with version and legal texts, the profile badges, the
 * change request and the image viewer. Server answers are steered by changing Api.Data before the
 * step that fetches them, and checks read the screen text or the requests the API recorded. Some
 * tests put the data back afterwards; changes to shared data such as the rank list are not undone.
 * Network changes are undone in a finally block.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xunit;

namespace performance.Tests
{
    /// <summary>Home menu, settings with version and legal texts, profile, change request, image viewer.</summary>
    public class HomeTests : PhoneTest
    {
        /// <summary>
        /// Returns the description of the legal entry with the given id; First throws if the id is
        /// missing. Id 2 is shown under the privacy notice and id 1 under the terms.
        /// </summary>
        string Legal(int id) => (string)Api.Data["legales"].First(l => (int)l["id"] == id)["descripcion"];

        [Fact]
        public void TheHomeMenuOpensEachScreenAndBackReturnsHome()
        {
            SignIn();
            // The game button shows exactly when App.IsGameActive is set.
            Assert.Equal(App.IsGameActive, Screen.Contains("button: Juego"));

            // Each pair is a menu label and the page marker it must open.
            foreach (var (entry, page) in new[]
            {
                ("Muro", "WallPage"), ("Chat", "ConversationsPage"), ("Reconocimientos", "ReconocimeintosPage"),
                ("Filosofía", "FilosofiaPage"), ("Noticias", "NewsPage"), ("Perfil", "MePage"), ("Leaderboard", "LeaderBoardPage"),
                ("Scorecard", "ScoreCardPage"), ("Ahorro", "AhorroPage"), ("Agenda", "AgendaPage"), ("Políticas", "PoliciesPage"),
                ("Línea de confianza", "ConfianzaPage"), ("Acerca de", "SettingsPage"),
            })
            {
                Tap(entry);
                Assert.Contains("== " + page + " ==", Screen);
                // Do returns the screen after the action, so back must land on home before the
                // next entry is tapped.
                Assert.Contains("== HomePage ==", Do("back"));
            }
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void SettingsShowsTheStoreVersionAndBothLegalTexts()
        {
            SignIn();
            // Set after sign-in but before settings opens, because the page reads the version when
            // it loads.
            Api.Data["versiones"]["android"] = "3.1";

            Tap("Acerca de");
            Assert.Contains("Versión: 3.1", Screen);

            Tap("Aviso de Privacidad");
            Assert.Contains(Legal(2), Screen);
            Do("back");
            Tap("Términos y Condiciones");
            Assert.Contains(Legal(1), Screen);
        }

        [Fact]
        public void ALegalTextTheServerFailsToGiveShowsTheErrorAndReloads()
        {
            SignIn();
            var legales = Api.Data["legales"];
            Api.Data["legales"] = "no disponible"; // the replacement fails on it

            Tap("Acerca de");
            Tap("Aviso de Privacidad");
            Assert.Contains("No se pudo cargar el aviso de privacidad.", Screen);

            // Restored before the reload, so the reload fetches real entries.
            Api.Data["legales"] = legales;
            Tap("Cargar de nuevo");
            Assert.Contains(Legal(2), Screen);
            Assert.DoesNotContain("No se pudo cargar", Screen);
        }

        [Fact]
        public void WithoutConnectionTheLegalTextsSaySo()
        {
            SignIn();
            try
            {
                // The finally block turns the network back on even when an assertion fails, so
                // later tests aren't left offline.
                Do("network off");
                Tap("Acerca de");
                Tap("Términos y Condiciones");
                Assert.Contains("No hay conexión a internet.", Screen);
                Assert.DoesNotContain(Legal(1), Screen);
            }
            finally
            {
                Do("network on");
            }
        }

        [Fact]
        public void TheProfileShowsNameAreaAndTheBadgesOfTheUsersLevel()
        {
            SignIn(Carlos, CarlosPin);
            var user = Api.Find(Carlos);
            // Reached ranks are those whose level is at most the user's level, in list order.
            var reached = Api.Data["rangos"].Where(r => (int)r["nivel"] <= user.Nivel).ToList();

            Tap("Perfil");

            Assert.Contains(user.NombreCompleto, Screen);
            Assert.Contains(user.Area, Screen);
            // The rank shown by name is the highest one reached, the last in the filtered list.
            Assert.Contains((string)reached.Last()["nombre"], Screen);
            foreach (var rank in reached)
                Assert.Contains((string)rank["imagen"], Screen);
            Assert.Equal(5 - reached.Count, Regex.Matches(Screen, @"image: (candado|\(none\))").Count); // locks only on the slots not reached

            // Past the fifth badge the fifth slot shows its badge.
            Tap("blackArrow");
            // Adds a sixth rank at level 120 and raises the user to it. The fifth slot, index 4,
            // then shows its badge instead of a lock.
            Api.Data["rangos"].Last.AddAfterSelf(new JObject { ["nivel"] = 120, ["nombre"] = "Leyenda", ["imagen"] = "leyenda.png" });
            user.Nivel = 120;
            Tap("Perfil");
            Assert.Contains((string)Api.Data["rangos"][4]["imagen"], Screen);
        }

        [Fact]
        public void AChangeRequestReachesTheServerAndTheUserSeesItWasSent()
        {
            SignIn();
            Tap("Perfil");
            Tap("Cambiar Datos");

            // Sending an empty request only shows a prompt and records nothing; "yes" closes the
            // prompt.
            Tap("Enviar");
            Assert.Contains("Menciona los datos que quieres modificar.", Screen);
            Assert.Empty(Api.ProfileRequests);
            Do("yes");

            Type("Menciona aquí los datos", "Mi celular es 81 0000 0000");
            Tap("Enviar");
            Assert.Contains("Tu solicitud fue enviada.", Screen);
            // Single fails unless exactly one request was recorded.
            var request = Assert.Single(Api.ProfileRequests);
            Assert.Equal((Ana, "Mi celular es 81 0000 0000"), (request.Usuario, request.Mensaje));
            // Closing the confirmation returns to the profile page.
            Assert.Contains("== MePage ==", Do("yes"));
        }

        [Fact]
        public void TheImageViewerShowsATappedPictureAndCloses()
        {
            SignIn();
            Tap("Muro");

            // The picture is tapped by the file name shown in the wall's image line.
            Tap("campana-salud.png");
            Assert.Contains("== ImageViewPage ==", Screen);
            Assert.Contains("image: http", Screen);

            Tap("iconCloseWhite");
            Assert.Contains("== WallPage ==", Screen);
        }
    }
}
