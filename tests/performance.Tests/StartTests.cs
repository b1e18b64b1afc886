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
