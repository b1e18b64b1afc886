/*
 * Facts that drive the app's SessionManager singleton end to end, acting with the e-mail held in
 * Ana. They check the results the screens depend on: the wall after a publish, like and unlike
 * counts, PIN and login refusals, and failures for unknown ids. The last fact leaves the session
 * aside and points a bare BaseHttpService at small loopback servers made by Serve. That lets it
 * check error statuses, a server that never answers, and JSON:API request paths without the
 * replacement API.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using Xunit;

namespace performance.Tests
{
    /// <summary>
    /// The app's own SessionManager against the web API replacement the device starts.
    /// </summary>
    public class ApiTests : PhoneTest
    {
        /// <summary>
        /// xUnit builds a new instance for every fact, so Start runs and the e-mail setting is put
        /// back to Ana before each one, even if an earlier fact changed it.
        /// </summary>
        public ApiTests()
        {
            Start();
            AppMobileSettings.UserEmail = Ana;
        }

        static SessionManager Session => SessionManager.Instance;

        /// <summary>A web server on this machine that answers every request with the status and body given, or
        /// never when the status is null; the request lines it hears go to <paramref name="heard"/>.</summary>
        static string Serve(string status, string body = "", List<string> heard = null)
        {
            // Port 0 asks the operating system for any free port; the returned URL reads the
            // chosen port back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The loop serves one connection at a time. It records the request line, reads headers
            // up to the blank line and drains any body. Then, unless status is null, it answers
            // and closes.
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    var reader = new StreamReader(client.GetStream());
                    heard?.Add(await reader.ReadLineAsync());
                    string line;
                    var length = 0;
                    while (!string.IsNullOrEmpty(line = await reader.ReadLineAsync()))
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            length = int.Parse(line.Substring(15));
                    if (length > 0)
                        await reader.ReadBlockAsync(new char[length], 0, length);
                    // With a null status the connection is neither answered nor closed, so the
                    // client waits until its own timeout while the loop goes on to accept the next
                    // connection.
                    if (status == null)
                        continue;
                    // Content-Length counts the UTF-8 bytes of body, matching what WriteAsync
                    // sends, and Connection: close together with Close marks where the reply ends.
                    var reply = $"HTTP/1.1 {status}\r\nContent-Type: text/html\r\nContent-Length: {Encoding.UTF8.GetByteCount(body)}\r\nConnection: close\r\n\r\n{body}";
                    await client.GetStream().WriteAsync(Encoding.UTF8.GetBytes(reply));
                    client.Close();
                }
            });
            return $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        }

        [Fact]
        public void TheLoginScreenReadsItsNewsFromTheReplacement()
        {
            // Screen must contain an address under the replacement server's img folder, which
            // shows the news shown on the login screen was loaded from that server.
            Assert.Contains(Phone.ServerAddress + "perfomance-comercial/img/", Screen);
        }

        [Fact]
        public async Task APublishedPostIsReadBackAtTheTopOfTheFeed()
        {
            var (published, _, _) = await Session.PublishWall("1", "Hola desde la prueba", null);
            var (read, wall, _) = await Session.GetWall(Ana);

            Assert.True(published && read);
            Assert.Equal("Hola desde la prueba", wall.Data.First().Descripcion);
            Assert.Equal("1", wall.Data.First().EsPropietario);
        }

        [Fact]
        public async Task ALikeCountsOnceAndAnUnlikeTakesItBack()
        {
            // Picks a post the current user can still like ("1"), so the first LikePost must
            // succeed; First throws if the wall has no such post.
            var post = (await Session.GetWall(Ana)).Item2.Data.First(p => p.PuedeDarLike == "1");

            Assert.True((await Session.LikePost("1", post.Id)).isSuccess);
            // A second like of the same post must be refused, which is what keeps the count at
            // exactly one more.
            Assert.False((await Session.LikePost("1", post.Id)).isSuccess);
            var liked = (await Session.GetWall(Ana)).Item2.Data.First(p => p.Id == post.Id);
            // Flag and count are compared as one tuple; "0" means the user can no longer like the
            // post.
            Assert.Equal(("0", post.Likes + 1), (liked.PuedeDarLike, liked.Likes));

            Assert.True((await Session.DislikePost("1", post.Id)).isSuccess);
            var unliked = (await Session.GetWall(Ana)).Item2.Data.First(p => p.Id == post.Id);
            // After the unlike the post must be back at its starting flag and count, so this fact
            // leaves the likes as it found them.
            Assert.Equal(("1", post.Likes), (unliked.PuedeDarLike, unliked.Likes));
        }

        [Fact]
        public async Task TheRightPinIsAcceptedAndAWrongOneRefused()
        {
            Assert.True((await Session.ValidatePin(Ana, AnaPin)).isSuccess);
            // "99999" is taken to differ from AnaPin; the refusal must carry exactly one error,
            // with the text the app displays.
            var (ok, _, error) = await Session.ValidatePin(Ana, "99999");
            Assert.False(ok);
            Assert.Equal("El PIN es incorrecto.", error.Errors.Single().Message);
        }

        [Fact]
        public async Task AnUnknownEmailIsRefusedWithTheMessageTheAppShows()
        {
            Assert.True((await Session.Login(Carlos)).isSuccess);
            // Only that there is a single, non-blank error message is checked, not its wording.
            var (ok, _, error) = await Session.Login("nadie@company.example");
            Assert.False(ok);
            Assert.False(string.IsNullOrWhiteSpace(error.Errors.Single().Message));
        }

        [Fact]
        public async Task AnUnknownPostOrABadBodyIsAFailureTheAppHandles()
        {
            // 99999 is assumed to be no post's id. The comment call pairs that unknown post with
            // an empty text, and both calls must come back as failures rather than exceptions.
            Assert.False((await Session.GetPublication("99999")).isSuccess);
            Assert.False((await Session.AddComment("1", "99999", "")).isSuccess);
        }
    
        [Fact]
        public async Task AnErrorPageOrNoAnswerIsAFailureAndAJsonApiDocumentKeepsItsIdInThePath()
        {
            var page = "<html><body>Error</body></html>";
            // Service is the empty BaseHttpService subclass from BuildingBlocksTests. Each Serve
            // call starts a new server on a fresh port, and setting BaseUrl moves the client to
            // it.
            var service = new BuildingBlocksTests.Service { BaseUrl = Serve("422 Unprocessable Entity", page) };
            // Item1 is the success flag; a 422 status carrying an HTML page must give false.
            Assert.False((await service.GetWithResponse<WallReponse>(string.Empty, service.FormOptions(path: "api/publicaciones"))).Item1);

            service.BaseUrl = Serve("500 Internal Server Error", page);
            // GetWhitResponse is called with null where the previous call passed string.Empty, and
            // a 500 must fail the same way.
            Assert.False((await service.GetWhitResponse<WallReponse>(null, service.FormOptions(path: "api/publicaciones"))).Item1);

            var heard = new List<string>();
            service.BaseUrl = Serve("200 OK", "", heard);
            // Neither call's result is checked, only the request lines that reach the server.
            await service.UpdateWithResponse<object>("{\"data\":{\"type\":\"photos\",\"id\":\"5\"}}");
            await service.DeleteWithResponse<object>("{\"data\":{\"type\":\"photos\",\"id\":\"5\"}}");
            // A request line reads "METHOD path HTTP/1.1", so the space after "/v3/photos/5" shows
            // the path ends with the document's type and id, for both the update and the delete.
            Assert.Equal(2, heard.Count(l => l.Contains("/v3/photos/5 ")));

            service.BaseUrl = Serve(null); // the client gives up after 30 seconds
            Assert.False((await service.GetWithResponse<WallReponse>(string.Empty, service.FormOptions(path: "api/publicaciones"))).Item1);
        }
    }
}
