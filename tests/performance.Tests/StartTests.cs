/*
 * Checks that the first launch lands on the login page without errors and that the shared title
 * and subtitle label styles carry their fonts, and that the forgot-password link opens its page
 * and back returns to the login.
 */
using Xamarin.Forms;
using Xunit;

namespace performance.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void TheLaunchShowsTheLoginScreen()
        {
            Start();

            Assert.StartsWith("== LoginPage ==", Screen.TrimStart());
            Assert.Contains("Iniciar sesión con Google", Screen);
            Assert.Empty(Phone.Errors);

            // The app's title and subtitle label styles carry its fonts.
            var title = new Label { Style = (Style)Application.Current.Resources["TitlePage"] };
            var subtitle = new Label { Style = (Style)Application.Current.Resources["SubTitlePage"] };
            // Labels are built from the resource styles, so the fonts come from the app's styles
            // and not from any page.
            Assert.Equal(("Verdana", "Verdana"), (title.FontFamily, subtitle.FontFamily));
        }

        [Fact]
        public void TheResetPasswordLinkOpensItsPageAndBackReturns()
        {
            Start();

            Tap("¿Olvidaste tu contraseña?");
            Assert.Contains("ForgotPasswordPage", Screen);

            Do("back");
            Assert.Contains("== LoginPage ==", Screen);
        }
    }
}
