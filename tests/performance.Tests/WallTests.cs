/*
 * Exercises the wall feed against the fake server: paging, refresh, empty and failed reads, likes,
 * comments, deleting, editing, inline and picture posts, tagging and full-screen images. Rows are
 * found by their text, and controls inside a row are reached through the bracketed number the
 * screen prints on each line: Block cuts out a row with its indented lines, In reads that number
 * from one of them, and TapIn taps by it. Tests change the server's post list between steps to
 * force failed likes, posts that arrive mid-read and posts older than the last page.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace performance.Tests
{
    /// <summary>The wall (issue 7): the feed and its pages, likes, comments, publishing and deleting.</summary>
    public class WallTests : PhoneTest
    {
        /// <summary>
        /// Texts of three seeded posts: the first two are on the first page, the third only on the
        /// next page.
        /// </summary>
        const string Exhibidor = "Así quedó el exhibidor", Hospital = "Primera visita al nuevo hospital", Material = "nuevo material de punto de venta";

        string OpenWall()
        {
            SignIn();
            Tap("button: Muro");
            Assert.Contains("== WallPage ==", Screen);
            return Screen;
        }

        /// <summary>The row showing <paramref name="row"/> with the lines under it.</summary>
        string Block(string row)
        {
            var lines = Screen.Split('\n');
            // The block starts at the first row line containing the text; -1 means no such row and
            // fails with the whole screen attached.
            var start = Array.FindIndex(lines, l => l.Contains("row:") && l.Contains(row));
            Assert.True(start >= 0, $"no row '{row}' on screen:\n{Screen}");
            // Takes the row line plus the following indented lines up to the next row line; a line
            // that isn't indented also ends the block.
            return string.Join("\n", lines.Skip(start).Take(1).Concat(lines.Skip(start + 1).TakeWhile(l => !l.Contains("row:") && l.StartsWith("    "))));
        }

        /// <summary>The number of the first line showing <paramref name="what"/> inside the row showing <paramref name="row"/>.</summary>
        int In(string row, string what)
        {
            // The row line itself is skipped, so the text must be on one of the indented lines
            // below it.
            var line = Block(row).Split('\n').Skip(1).FirstOrDefault(l => l.Contains(what));
            Assert.True(line != null, $"no '{what}' in row '{row}':\n{Screen}");
            // The line's first bracketed number is its tap handle; a line "[12] tap: 0" gives 12.
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        string TapIn(string row, string what) => Do("tap " + In(row, what));

        /// <summary>
        /// The text is escaped so characters such as "|" or "." match literally rather than as
        /// regex operators.
        /// </summary>
        int Count(string text) => Regex.Matches(Screen, Regex.Escape(text)).Count;

        string Picture()
        {
            // A fresh name per call gives each test its own picture file.
            var file = Path.Combine(Path.GetTempPath(), $"wall-{Guid.NewGuid():N}.png");
            // A short fixed byte sequence; the upload test only compares the stored bytes with the
            // file's, so the content just has to arrive unchanged.
            File.WriteAllBytes(file, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 });
            return file;
        }

        /// <summary>
        /// Finds the server's post by a text fragment; null once it is deleted, which the delete
        /// tests rely on.
        /// </summary>
        Server.Post Post(string text) => Api.Posts.FirstOrDefault(p => p.Descripcion.Contains(text));

        [Fact]
        public void TheWallShowsTheFirstPageNewestFirst()
        {
            OpenWall();

            // The newest post, a recognition card, comes first, and the seeded posts follow newest
            // first.
            Assert.Contains("row: Ana Pérez López | 2025-05-14 17:40 | @Lucía Hernández DíazCompañerismo.", Screen);
            Assert.True(Screen.IndexOf("Recuerden registrarse") < Screen.IndexOf(Exhibidor));
            Assert.Contains(Exhibidor, Screen);
            Assert.DoesNotContain(Material, Screen);
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void AnEmptyFeedSaysSoAndAFailedReadOffersToLoadAgain()
        {
            SignIn();
            // Clearing the server's posts gives the empty-feed message rather than an error.
            Api.Posts.Clear();
            Tap("button: Muro");
            Assert.Contains("No hay publicaciones por mostrar", Screen);

            Do("back");
            // With the fake server stopped the read fails and a reload button is offered.
            Phone.Api.Stop();
            Tap("button: Muro");
            Assert.Contains("No se pudo obtener la información, intenta de nuevo.", Screen);
            Assert.Contains("button: Cargar de nuevo", Screen);
        }

        [Fact]
        public void ScrollingToTheEndLoadsTheNextPage()
        {
            OpenWall();

            // The list's on-screen number addresses it; "more" scrolls it to the end, which loads
            // the next page.
            Do("more " + Number("list:"));

            Assert.Contains(Material, Screen);
            // One row more than the five-row first page that the refresh test counts.
            Assert.Equal(6, Count("row:"));
        }

        [Fact]
        public void PagingStopsAtTheLastPageAndShowsNoPostTwice()
        {
            OpenWall();
            // A post published after the first page was read pushes an older post across the page
            // boundary; the next page must not show it a second time.
            Api.Publish(new Server.Post { IdUsuario = 2, Descripcion = "Llegó mientras leía" });

            Do("more " + Number("list:"));
            Assert.Equal(1, Count(Exhibidor));
            Assert.Contains(Material, Screen);

            // A post older than all the others, added after the last page was read, must not load
            // on a further scroll, showing that paging has stopped.
            Api.Posts.Add(new Server.Post { Id = 99, IdUsuario = 4, Fecha = "2025-05-01 08:00", Descripcion = "Más antigua que la última página" });
            Do("more " + Number("list:"));
            Assert.DoesNotContain("Más antigua", Screen);
            Assert.Equal(1, Count(Material));
        }

        [Fact]
        public void PullToRefreshReadsTheFirstPageAgain()
        {
            OpenWall();
            Api.Publish(new Server.Post { IdUsuario = 2, Descripcion = "Nueva de Carlos" });

            Do("refresh " + Number("list:"));

            // Refresh reads the first page again, with the new post on top and still five rows.
            Assert.Contains("row: Carlos Ramírez Soto | " + Api.Posts[0].Fecha + " | Nueva de Carlos", Screen);
            Assert.DoesNotContain("list (refreshing)", Screen);
            Assert.Equal(5, Count("row:"));
        }

        [Fact]
        public void LikeAndUnlikeChangeTheCountAndReachTheServer()
        {
            OpenWall();

            // The like control's label is the count: tapping "tap: 0" likes and the label becomes
            // "tap: 1", and tapping that unlikes.
            TapIn(Hospital, "tap: 0");
            Assert.Contains("| 1 | Comentar", Block(Hospital));
            Assert.Contains(1, Post(Hospital).LikedBy);

            TapIn(Hospital, "tap: 1");
            Assert.Contains("| 0 | Comentar", Block(Hospital));
            Assert.Empty(Post(Hospital).LikedBy);
        }

        [Fact]
        public void ALikeChangesNothingUntilTheServerAccepts()
        {
            OpenWall();
            var post = Post(Hospital);
            // With the post missing on the server the like fails and the count stays at 0.
            Api.Posts.Remove(post);

            TapIn(Hospital, "tap: 0");
            Assert.Contains("| 0 | Comentar", Block(Hospital));

            // Putting the post back on the server lets the second tap succeed.
            Api.Posts.Insert(3, post);
            TapIn(Hospital, "tap: 0");
            Assert.Contains("| 1 | Comentar", Block(Hospital));
            Assert.Contains(1, post.LikedBy);
        }

        [Fact]
        public void TappingAPostOpensItWithItsComments()
        {
            OpenWall();

            Select(Exhibidor);

            Assert.Contains("== WallDetailPage ==", Screen);
            Assert.Contains(Exhibidor, Screen);
            Assert.Contains("row: Carlos Ramírez Soto | 2025-05-05 11:30 | Excelente acomodo.", Screen);
        }

        [Fact]
        public void ACommentIsAddedAndTheOwnOneCanBeDeleted()
        {
            OpenWall();
            // "Comentar" opens the post's detail with its comments.
            TapIn(Exhibidor, "Comentar");

            Type("Escribe un comentario", "Qué bien se ve");
            Tap("image-button: sendicon");
            Assert.Contains("row: Ana Pérez López", Screen);
            Assert.Contains("2 Comentarios", Screen);
            // The comment is stored for user 1 on the post with id 2.
            Assert.Contains(Api.Comments, c => c.Descripcion == "Qué bien se ve" && c.IdUsuario == 1 && c.IdPublicacion == 2);

            // Selecting another author's comment raises no alert; only the user's own comment asks
            // to be deleted.
            Select("Excelente acomodo.");
            Assert.DoesNotContain("-- alert", Screen);
            Select("Qué bien se ve");
            Assert.Contains("¿Deseas eliminar el comentario?", Screen);
            Do("yes");
            Assert.DoesNotContain("Qué bien se ve", Screen);
            Assert.DoesNotContain(Api.Comments, c => c.Descripcion == "Qué bien se ve");
        }

        [Fact]
        public void TheTrashIconDeletesOnlyOwnPosts()
        {
            OpenWall();
            // Another author's post has no trash icon.
            Assert.DoesNotContain("basura", Block(Hospital));

            TapIn(Exhibidor, "basura");

            Assert.DoesNotContain(Exhibidor, Screen);
            Assert.Null(Post(Exhibidor));
        }

        [Fact]
        public void TheDotsMenuDeletesAPostFromTheWallAndFromItsDetail()
        {
            OpenWall();
            TapIn(Exhibidor, "dots");
            Assert.Contains("Editar publicación", Screen);
            // "choose 2" picks the delete entry of the dots menu; the edit test uses "choose 1".
            Do("choose 2");
            Assert.DoesNotContain(Exhibidor, Screen);
            Assert.Null(Post(Exhibidor));

            // A second own post is published and the list refreshed so its detail page can be
            // opened and deleted from there, which returns to the wall.
            Api.Publish(new Server.Post { IdUsuario = 1, Descripcion = "Otra mía" });
            Do("refresh " + Number("list:"));
            Select("Otra mía");
            Tap("image-button: dots");
            Do("choose 2");
            Assert.Contains("== WallPage ==", Screen);
            Assert.DoesNotContain("Otra mía", Screen);
            Assert.Null(Post("Otra mía"));
        }

        [Fact]
        public void EditingAPostReplacesItWithTheNewText()
        {
            OpenWall();
            TapIn(Exhibidor, "dots");
            Do("choose 1");
            // The editor opens filled with the post's full text.
            Assert.Contains("editor: \"Así quedó el exhibidor en la farmacia del centro.\"", Screen);

            Type("editor:", "Así quedó el exhibidor nuevo");
            // Sending the edit publishes the new text as the top post and removes the old post
            // with id 2, so the text appears once.
            Tap("tap: sendicon");

            Assert.Contains("Ana Pérez López | " + Api.Posts[0].Fecha + " | Así quedó el exhibidor nuevo", Screen);
            Assert.Equal(1, Count(Exhibidor));
            Assert.Equal("Así quedó el exhibidor nuevo", Api.Posts[0].Descripcion);
            Assert.Null(Api.FindPost("2"));
        }

        [Fact]
        public void EditingFromThePostDetailGoesBackToTheWallEditor()
        {
            OpenWall();
            Select(Exhibidor);
            Tap("image-button: dots");
            Do("choose 1");

            // Edit from the detail page returns to the wall, where the editor is filled in.
            Assert.Contains("== WallPage ==", Screen);
            Assert.Contains("editor: \"Así quedó el exhibidor en la farmacia del centro.\"", Screen);
        }

        [Fact]
        public void ATextWrittenInlineIsPublishedAtTheTop()
        {
            OpenWall();
            var before = Api.Posts.Count;
            // Sending with nothing typed publishes nothing.
            Tap("tap: sendicon");
            Assert.Equal(before, Api.Posts.Count);

            Type("Escribe una publicación", "Hola a todos");
            Tap("tap: sendicon");

            // The new post is the list's first row, and the input is cleared back to its
            // placeholder.
            Assert.Contains("[4] row: Ana Pérez López | " + Api.Posts[0].Fecha + " | Hola a todos", Screen);
            Assert.Contains("(Escribe una publicación)", Screen);
            Assert.Equal("Hola a todos", Api.Posts[0].Descripcion);
        }

        [Fact]
        public void APictureFromTheGalleryIsPublishedWithItsText()
        {
            OpenWall();
            var file = Picture();
            // The gallery picker takes the queued file path as its answer.
            Answers.Enqueue(file);

            Tap("image-button: imageIconGroup");
            Assert.Contains("== PublishWallPage ==", Screen);
            Assert.Contains("image: " + file, Screen);
            Type("Comienza una publicación", "Con foto");
            Tap("button: Publicar");

            var post = Api.Posts[0];
            Assert.Equal("Con foto", post.Descripcion);
            // The upload stored under the post's image name must hold the file's exact bytes.
            Assert.Equal(File.ReadAllBytes(file), Api.Uploads[post.Imagen].Bytes);
            Assert.Contains("== ViewPublicationPage ==", Screen);
            Assert.Contains("Con foto", Screen);

            // Back from the viewed post shows it at the top of the wall.
            Do("back");
            Assert.Contains("[4] row: Ana Pérez López | " + post.Fecha + " | Con foto", Screen);
        }

        [Fact]
        public void TheCameraPictureGoesToThePublishPageAndCancellingStays()
        {
            OpenWall();
            // With no picture queued the camera returns nothing and the wall stays.
            Tap("image-button: pictureIcon");
            Assert.Contains("== WallPage ==", Screen);

            var file = Picture();
            Answers.Enqueue(file);
            Type("Escribe una publicación", "Desde la cámara");
            // The camera's picture opens the publish page carrying the text already typed inline.
            Tap("image-button: pictureIcon");

            Assert.Contains("== PublishWallPage ==", Screen);
            Assert.Contains("image: " + file, Screen);
            Assert.Contains("editor: \"Desde la cámara\"", Screen);
        }

        [Fact]
        public void APublishedPostIsViewedAloneAndBackShowsItOnTheWall()
        {
            OpenWall();
            Answers.Enqueue(Picture());
            Tap("image-button: imageIconGroup");
            Type("Comienza una publicación", "Solo con texto y foto");
            Tap("button: Publicar");
            Assert.Contains("== ViewPublicationPage ==", Screen);
            Assert.Contains("Ana Pérez López", Screen);

            // Comments open the detail; back returns to the viewed post and its white arrow to the
            // wall.
            Tap("Comentar");
            Assert.Contains("== WallDetailPage ==", Screen);
            Do("back");
            Tap("whiteArrow");

            Assert.Contains("== WallPage ==", Screen);
            Assert.Contains("[4] row: Ana Pérez López | " + Api.Posts[0].Fecha + " | Solo con texto y foto", Screen);
        }

        [Fact]
        public void TaggedPeopleAreNamedInThePost()
        {
            OpenWall();
            Answers.Enqueue(Picture());
            Tap("image-button: imageIconGroup");
            Type("Comienza una publicación", "Gran equipo");

            // Chosen people show joined by commas, and sending appends each as an @ mention to the
            // text.
            Tap("button: Etiquetar");
            Select("Lucía Hernández Díaz");
            Select("Jorge Martínez Ruiz");
            Assert.Contains("\"Lucía Hernández Díaz, Jorge Martínez Ruiz\"", Screen);
            Tap("image-button: send");

            Assert.Contains("editor: \"Gran equipo @Lucía Hernández Díaz @Jorge Martínez Ruiz\"", Screen);
            Tap("button: Publicar");
            Assert.Equal("Gran equipo @Lucía Hernández Díaz @Jorge Martínez Ruiz", Api.Posts[0].Descripcion);
        }

        [Fact]
        public void TappingAPostImageOpensItFullScreen()
        {
            OpenWall();

            // Tapping the row's image line opens the picture full-screen.
            TapIn(Exhibidor, "image: ");

            Assert.Contains("== ImageViewPage ==", Screen);
            Assert.Contains("img/exhibidor.png", Screen);
        }
    }
}
