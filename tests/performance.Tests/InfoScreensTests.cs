/*
 * Opens the agenda, policies, the trust line, savings, philosophy, news and the sales report, each
 * reached from home after SignIn or, for news, as a guest. Rows turns the screen's "row: " lines
 * into plain row texts, and most checks compare those arrays in order. The news test swaps
 * Api.Data["noticias"] for an empty array, then a string the server fails on, then the original,
 * to reach the empty, error and reload states in turn. The report test restarts the app with
 * notification extras.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace performance.Tests
{
    /// <summary>Agenda, policies, línea de confianza, savings, philosophy, news and the sales report.</summary>
    public class InfoScreensTests : PhoneTest
    {
        /// <summary>
        /// The agenda's names in the order the list must show them.
        /// </summary>
        static readonly string[] Staff = { "Ana Pérez López", "Carlos Ramírez Soto", "Lucía Hernández Díaz", "Jorge Martínez Ruiz", "Sofía Torres Vega" };

        /// <summary>
        /// Keeps only lines with "row: " and takes the text after that marker, trimmed.
        /// </summary>
        string[] Rows() => Screen.Split('\n').Where(l => l.Contains("row: ")).Select(l => l.Substring(l.IndexOf("row: ") + 5).Trim()).ToArray();

        /// <summary>
        /// Types into the entry whose tap number Number finds, so consecutive searches reach the
        /// same field.
        /// </summary>
        string Search(string text) => Do($"type {Number("entry:")} {text}");

        string EnterAsGuest()
        {
            // Starts without signing in, so the login screen offers the guest entry.
            Start();
            Tap("Entrar como invitado");
            Assert.Contains("== HomeGuestPage ==", Screen);
            return Screen;
        }

        [Fact]
        public void TheAgendaListsTheStaffAndASearchFindsAName()
        {
            SignIn();
            Tap("Agenda");
            // The first " | " column of each row is the person's name.
            Assert.Equal(Staff, Rows().Select(r => r.Split(" | ")[0]));
            Assert.Contains("Lucía Hernández Díaz | Ventas Sur", Screen);

            Type("Buscar", "Lucía");
            Assert.Equal(new[] { "Lucía Hernández Díaz | Ventas Sur" }, Rows());

            // The clear icon empties the field, bringing back the placeholder and all five rows.
            Tap("iconCloseBlack");
            Assert.Contains("entry: (Buscar)", Screen);
            Assert.Equal(5, Rows().Length);
        }

        [Fact]
        public void TheAgendaSearchIgnoresCaseAndAccentsAndAlsoMatchesTheArea()
        {
            SignIn();
            Tap("Agenda");

            // Upper case with no accents still finds the accented name.
            Search("HERNANDEZ");
            Assert.Equal(new[] { "Lucía Hernández Díaz | Ventas Sur" }, Rows());
            // The search also matches the area column, returning both people in that area.
            Search("ventas norte");
            Assert.Equal(new[] { "Ana Pérez López | Ventas Norte", "Carlos Ramírez Soto | Ventas Norte" }, Rows());
            Search("nadie");
            Assert.Empty(Rows());
        }

        [Fact]
        public void APolicyOpensItsPdf()
        {
            SignIn();
            Tap("Políticas");
            Assert.Equal(new[] { "Código de conducta", "Política de viáticos", "Uso de vehículos" }, Rows());

            Select("Política de viáticos");
            Assert.Contains("== PolicesDetailPage ==", Screen);
            // The PDF is served by the local API on any port under the docs path.
            Assert.Matches(@"web: http://127\.0\.0\.1:\d+/perfomance-comercial/docs/viaticos\.pdf", Screen);
        }

        [Fact]
        public void APolicyPdfHidesItsSpinnerOnceLoaded()
        {
            SignIn();
            Tap("Políticas");
            Select("Código de conducta");
            Assert.DoesNotContain("(loading)", Screen);
        }

        [Fact]
        public void ALineaDeConfianzaMessageReachesTheServer()
        {
            SignIn();
            Tap("Línea de confianza");
            Type("Asunto", "Trato en almacén");
            Type("Mensaje", "Hubo gritos en el turno de noche.");
            Tap("Enviar");

            Assert.Contains("Tu mensaje fue enviado.", Screen);
            var sent = Assert.Single(Api.TrustMessages);
            Assert.Equal(("Trato en almacén", "Hubo gritos en el turno de noche."), (sent.Asunto, sent.Mensaje));
            // "no" closes the confirmation, and the form shows its empty subject field again.
            Do("no");
            Assert.Contains("entry: (Asunto)", Screen);
        }

        [Fact]
        public void ASavingShowsItsOffersInOrderAndALinkOpensTheSignUp()
        {
            SignIn();
            Tap("Ahorro");
            Assert.Equal(new[] { "Salud", "Entretenimiento" }, Rows());

            Select("Salud");
            Assert.Contains("== AhorroDetallePage ==", Screen);
            Assert.StartsWith("Consulta dental", Rows()[0]);
            Assert.StartsWith("15 % de descuento en ópticas", Rows()[1]);

            // Tapping an offer without a link opens nothing, so Phone.Opened stays empty.
            Tap("Da clic para inscribirte"); // the dental offer has no link
            Assert.Empty(Phone.Opened);
            // The link sits on the tap number right after the optical offer's line.
            Do("tap " + (Number("ópticas") + 1));
            // Phone.Opened records each URL the app opens, in order.
            Assert.Equal(new[] { "https://optica.example/" }, Phone.Opened);

            Tap("closePopPup");
            Assert.Contains("== AhorroPage ==", Screen);
        }

        [Fact]
        public void PhilosophyShowsTheMissionTheVisionAndTheValues()
        {
            SignIn();
            Tap("Filosofía");
            Assert.Equal(new[] { "Misión", "Visión", "Integridad", "Trabajo en equipo", "Servicio" }, Rows());
        }

        [Fact]
        public void ASignedInUserOpensANewsItem()
        {
            SignIn();
            Tap("Noticias");
            // The "CONOCE LAS NOTICIAS" header shows only for a signed-in user; the guest test
            // checks it is absent.
            Assert.Contains("CONOCE LAS NOTICIAS", Screen);
            Assert.Equal(new[] { "Nueva línea de productos", "Convención anual", "Resultados del trimestre" }, Rows());

            Select("Convención anual");
            Assert.Contains("== NewsDetailsPage ==", Screen);
            Assert.Contains("La convención de ventas será en septiembre.", Screen);
            // The logo returns straight to home from the detail page.
            Tap("logoherdez");
            Assert.Contains("== HomePage ==", Screen);
        }

        [Fact]
        public void AGuestOpensANewsItem()
        {
            EnterAsGuest();
            Tap("Noticias");
            Assert.DoesNotContain("CONOCE LAS NOTICIAS", Screen);

            Select("Resultados del trimestre");
            Assert.Contains("El equipo superó la meta trimestral en un 4 %.", Screen);
            Assert.DoesNotContain("logoherdez", Screen);
        }

        [Fact]
        public void TheNewsListShowsWhenItIsEmptyAndReloadsAfterAnError()
        {
            SignIn();
            var news = Api.Data["noticias"];
            // An empty array gives the empty-list message instead of an error.
            Api.Data["noticias"] = new JArray();
            Tap("Noticias");
            Assert.Contains("No hay noticias por mostrar", Screen);
            Do("back");

            Api.Data["noticias"] = "broken"; // the server fails
            Tap("Noticias");
            Assert.Contains("No se pudo obtener la información, intenta de nuevo.", Screen);

            Api.Data["noticias"] = news;
            // The original data is restored before the reload, which then lists all three items.
            Tap("Cargar de nuevo");
            Assert.Equal(3, Rows().Length);
            Assert.DoesNotContain("No se pudo obtener", Screen);
        }

        [Fact]
        public void TheReportNotificationOpensTheSalesReport()
        {
            SignIn();
            // Stops the app and starts it again as if from a report notification, which opens the
            // report directly.
            Phone.Stop();
            Start("category=30", "title=Reporte de ventas", "message=Ya está el reporte del mes");

            Assert.Contains("REPORTE DE VENTAS", Screen);
            Assert.Contains("web: https://datastudio.google.com/reporting/", Screen);
            Tap("leftarrow");
            Assert.Contains("== HomePage ==", Screen);
        }
    }
}
