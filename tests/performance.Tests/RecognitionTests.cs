/*
 * Walks the recognitions flow from the home: the grid of recognition types, choosing a colleague,
 * writing the text, the published recognition on its own page and its card on the wall. One helper
 * opens the types page and a second goes on from it to the writing page for a fixed type and
 * colleague, so later tests start from there. Each test checks the rendered screen and, where
 * something is sent, the fake server's posts, likes and comments; the "(loading)" checks make sure
 * nothing on the page is still marked as loading.
 */
using System.Linq;
using Xunit;

namespace performance.Tests
{
    /// <summary>Recognitions (issue 8): the types, giving one to a person, viewing it, and its card on the wall.</summary>
    public class RecognitionTests : PhoneTest
    {
        string OpenRecognitions()
        {
            SignIn();
            Tap("button: Reconocimientos");
            Assert.Contains("== ReconocimeintosPage ==", Screen);
            return Screen;
        }

        /// <summary>Recognitions → "Trabajo en equipo" → Lucía: the page to write it.</summary>
        string WriteToLucia()
        {
            OpenRecognitions();
            Tap("tap: Trabajo en equipo");
            Select("Lucía Hernández Díaz");
            Tap("image-button: bEnviar");
            Assert.Contains("== PublishPage ==", Screen);
            return Screen;
        }

        [Fact]
        public void TheRecognitionTypesShowTwoToARow()
        {
            OpenRecognitions();

            // Types are laid out in pairs, each pair rendered as one row line with its two names
            // joined by " | ".
            Assert.Contains("row: Meta superada | Trabajo en equipo", Screen);
            Assert.Contains("row: Compañerismo | Innovación", Screen);
            Assert.DoesNotContain("(loading)", Screen);
            // Laying out the grid must leave no errors on the phone.
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void ATypeOpensThePeopleToChooseAndSearchFiltersThem()
        {
            OpenRecognitions();
            Tap("tap: Trabajo en equipo");
            Assert.Contains("== DarReconocimientoPage ==", Screen);
            Assert.Contains("Trabajo en equipo", Screen);
            Assert.Contains("row: Carlos Ramírez Soto", Screen);
            Assert.DoesNotContain("(loading)", Screen);

            // A partial, lower-case search filters the people list, hiding those that don't match.
            Type("Buscar", "luc");
            Assert.DoesNotContain("Carlos Ramírez Soto", Screen);
            Select("Lucía Hernández Díaz");
            Tap("image-button: bEnviar");

            // The writing page carries both the chosen person and the chosen type.
            Assert.Contains("== PublishPage ==", Screen);
            Assert.Contains("Lucía Hernández Díaz", Screen);
            Assert.Contains("Trabajo en equipo", Screen);
        }

        [Fact]
        public void APublishedRecognitionReachesTheServerAndIsShownAlone()
        {
            WriteToLucia();

            Type("editor:", "Gracias por tu apoyo");
            Tap("Publicar");

            var post = Api.Posts[0];
            // Compared as one tuple of the type's id, the recognised user's id, the author's id
            // and the text, so a single failure reports all four.
            Assert.Equal((2, 3, 1, "Gracias por tu apoyo"), (post.IdReconocimiento, post.UsuarioReconocimiento, post.IdUsuario, post.Descripcion));
            Assert.Contains("== ViewReconocimientoPage ==", Screen);
            Assert.Contains("Lucía Hernández Díaz", Screen);
            Assert.Contains("Gracias por tu apoyo", Screen);
            Assert.DoesNotContain("(loading)", Screen);
        }

        [Fact]
        public void ARecognitionViewedAloneLikesCommentsAndGoesBackToThePeople()
        {
            WriteToLucia();
            Type("editor:", "Por tu ayuda");
            Tap("Publicar");

            // The like control's label is its count, so tapping "tap: 0" must turn it into "tap:
            // 1" and add user 1 to the post's likes on the server.
            Tap("tap: 0");
            Assert.Contains("tap: 1", Screen);
            Assert.Contains(1, Api.Posts[0].LikedBy);
            Type("Escribe su reconocimiento", "Bien merecido");
            Tap("icoEnviarRojo");
            // The comment must be stored against the recognition's own post id.
            Assert.Contains(Api.Comments, c => c.IdPublicacion == Api.Posts[0].Id && c.Descripcion == "Bien merecido");

            // The back arrow returns to the people chooser, not to the writing page.
            Tap("whiteArrow");
            Assert.Contains("== DarReconocimientoPage ==", Screen);
        }

        [Fact]
        public void RecognitionsOnTheWallHaveTheirCard()
        {
            WriteToLucia();
            Type("editor:", "Siempre lista para ayudar");
            Tap("Publicar");
            // After the recognition is viewed, back goes to the chooser, and two more backs reach
            // the home where the wall is opened.
            Do("back");
            Assert.Contains("== DarReconocimientoPage ==", Screen);
            Do("back");
            Do("back");
            Tap("button: Muro");

            var first = Screen.Split('\n').First(l => l.Contains("row:"));
            // The newest row is the recognition's card: author, server date, then the tagged name,
            // the type and a sentence that is not the written text, run together with no
            // separators.
            Assert.Contains("Ana Pérez López | " + Api.Posts[0].Fecha + " | @Lucía Hernández DíazTrabajo en equipo.Por apoyar a sus compañeros.", first);
            Assert.Contains("row: Sofía Torres Vega | 2025-05-09 12:00 | Recuerden registrarse", Screen);
            // An ordinary post's line carries no @ mention, so this card form is kept for
            // recognitions.
            Assert.DoesNotContain("@", Screen.Split('\n').First(l => l.Contains("Recuerden registrarse")));
        }
    }
}
