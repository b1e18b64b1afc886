using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Services;
using Xunit;

namespace performance.Tests
{
    /// <summary>
    /// The app's own SessionManager against the web API replacement the device starts.
    /// </summary>
    public class ApiTests : PhoneTest
    {
        public ApiTests()
        {
            Start();
            AppMobileSettings.UserEmail = Ana;
        }

        static SessionManager Session => SessionManager.Instance;

        [Fact]
        public void TheLoginScreenReadsItsNewsFromTheReplacement()
        {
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
            var post = (await Session.GetWall(Ana)).Item2.Data.First(p => p.PuedeDarLike == "1");

            Assert.True((await Session.LikePost("1", post.Id)).isSuccess);
            Assert.False((await Session.LikePost("1", post.Id)).isSuccess);
            var liked = (await Session.GetWall(Ana)).Item2.Data.First(p => p.Id == post.Id);
            Assert.Equal(("0", post.Likes + 1), (liked.PuedeDarLike, liked.Likes));

            Assert.True((await Session.DislikePost("1", post.Id)).isSuccess);
            var unliked = (await Session.GetWall(Ana)).Item2.Data.First(p => p.Id == post.Id);
            Assert.Equal(("1", post.Likes), (unliked.PuedeDarLike, unliked.Likes));
        }

        [Fact]
        public async Task TheRightPinIsAcceptedAndAWrongOneRefused()
        {
            Assert.True((await Session.ValidatePin(Ana, AnaPin)).isSuccess);
            var (ok, _, error) = await Session.ValidatePin(Ana, "99999");
            Assert.False(ok);
            Assert.Equal("El PIN es incorrecto.", error.Errors.Single().Message);
        }

        [Fact]
        public async Task AnUnknownEmailIsRefusedWithTheMessageTheAppShows()
        {
            Assert.True((await Session.Login(Carlos)).isSuccess);
            var (ok, _, error) = await Session.Login("nadie@company.example");
            Assert.False(ok);
            Assert.False(string.IsNullOrWhiteSpace(error.Errors.Single().Message));
        }

        [Fact]
        public async Task AnUnknownPostOrABadBodyIsAFailureTheAppHandles()
        {
            Assert.False((await Session.GetPublication("99999")).isSuccess);
            Assert.False((await Session.AddComment("1", "99999", "")).isSuccess);
        }
    }
}
