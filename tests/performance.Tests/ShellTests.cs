/*
 * Covers the app shell around the content pages: Google sign-in with the employee PIN, a returning
 * session, guest entry, the about and forgot-password pages, log out, the busy overlay, the
 * store-version prompt and the offline banner. Sign-in answers are queued before the sign-in
 * button is tapped, an account address and then a display name, and the tests check both the
 * screen and the persisted settings and push topics. Network tests turn the connection off inside
 * try/finally so it is always turned back on, even when an assertion fails, leaving the phone
 * usable for later tests.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using performance.Helpers;
using PhoneDevice;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;
using Xunit;

namespace performance.Tests
{
    /// <summary>Sign in, PIN, guest entry, log out, about, forgot password, busy overlay, version check, connection.</summary>
    public class ShellTests : PhoneTest
    {
        /// <summary>
        /// The opening words of the new-version alert, used both to expect it and to prove it
        /// absent.
        /// </summary>
        const string Version = "Existe una versión más nueva";

        /// <summary>From the login screen through the account chooser to the PIN keypad (the instructions closed).</summary>
        string ToPin(string email = Ana)
        {
            // The account chooser consumes two queued answers in order: the address, then the
            // display name.
            Answers.Enqueue(email);
            Answers.Enqueue("Ana Pérez");
            Tap("Iniciar sesión con Google");
            Assert.Contains("Para poder accesar ingresa tu número de empleado.", Screen);
            // Closing the instructions returns the keypad screen from Tap.
            return Tap("pinhidemessage");
        }

        /// <summary>
        /// Each filled dot is one PIN digit entered so far.
        /// </summary>
        int FilledDots => Regex.Matches(Screen, "image: pinDotFilled").Count;

        /// <summary>
        /// The topics the push plugin holds as subscribed; sign-in must add some and logging out
        /// must leave them all.
        /// </summary>
        static string[] Topics => CrossFirebasePushNotification.Current.SubscribedTopics;

        [Fact]
        public void SigningInWithGoogleAndThePinReachesHomeWithTheServersUser()
        {
            SignIn();

            var user = Api.Find(Ana);
            Assert.True(AppMobileSettings.IsLogIn);
            // The persisted session must match the server's record for the address, with the id
            // stored as text.
            Assert.Equal((Ana, user.Id.ToString(), user.NombreCompleto, user.Area, user.Nivel),
                (AppMobileSettings.UserEmail, AppMobileSettings.UserID, AppMobileSettings.UserName, AppMobileSettings.UserArea, AppMobileSettings.UserNivel));
            Assert.DoesNotContain(Version, Screen); // the store holds the installed version
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void PinKeypadDeletesWithXValidatesFiveDigitsAndClearsAWrongPin()
        {
            Start();
            ToPin();

            // Four digits fill four dots and "x" deletes one, leaving three.
            EnterPin("1029");
            Assert.Equal(4, FilledDots);
            EnterPin("x");
            Assert.Equal(3, FilledDots);

            // Two more digits make five, which triggers validation; the wrong PIN alerts and
            // clears every dot.
            EnterPin("99");
            Assert.Contains("El PIN es incorrecto.", Screen);
            Assert.Equal(0, FilledDots);
            Assert.Contains("== PinPage ==", Do("yes"));

            // After the clear, 1, 0, 2 and 9 are entered, x removes the 9, and 3 and 4 complete
            // the five digits.
            EnterPin("1029x34"); // 10234
            Assert.Contains("== HomePage ==", Screen);
        }

        [Fact]
        public void LoginShowsTheServersErrorForAnUnknownAddressAndAnEmptyChooserCancels()
        {
            Start();
            // An address the server doesn't know reaches it, and the server's error text is shown
            // as it comes.
            Answers.Enqueue("nadie@company.example");
            Answers.Enqueue("Nadie");
            Tap("Iniciar sesión con Google");
            Assert.Contains("El correo no está registrado.", Screen);
            Do("yes");

            Tap("Iniciar sesión con Google"); // the chooser is asked again and left empty
            Assert.Contains("Correo inválido, intenta de nuevo.", Screen);
            Assert.Contains("== LoginPage ==", Do("yes"));
            Assert.False(AppMobileSettings.IsLogIn);

            // A normal sign-in still works after both failures.
            ToPin();
            Assert.Contains("== PinPage ==", Screen);
        }

        [Fact]
        public void AnAccountWithoutANameIsRefusedAlsoWhenTheSignInAnswersTwice()
        {
            Start();
            var user = Api.Find("lucia.hernandez@company.example");
            // Blanking both name parts leaves the server's record nameless, which the app refuses
            // as an invalid address.
            user.Nombre = user.Apellidos = "";
            Answers.Enqueue(user.Correo);
            Answers.Enqueue("Lucía");
            Tap("Iniciar sesión con Google");
            Assert.Contains("Correo inválido, intenta de nuevo.", Screen);
            Do("yes");

            // Google's sign-in (request code 9001) gives its answer once more.
            var answer = new Android.Content.Intent().PutExtra("authAccount", user.Correo).PutExtra("name", "Lucía");
            // The repeated result goes straight to the main activity through Phone.Run, whose
            // returned screen replaces Screen; it must be refused too and store no address.
            Screen = Phone.Run(() => performance.Droid.MainActivity.Instance.PerformActivityResult(9001, Android.App.Result.Ok, answer));
            Assert.Contains("== LoginPage ==", Screen);
            Assert.Equal("", AppMobileSettings.UserEmail);
        }

        [Fact]
        public void ASecondStartAfterSigningInGoesStraightHome()
        {
            SignIn();
            // Stopping and starting again keeps the stored session, so the first page is the home
            // and not the login.
            Phone.Stop();

            Start();
            Assert.StartsWith("== HomePage ==", Screen.TrimStart());
        }

        [Fact]
        public void GuestEntersSeesTheNewsAndTengoCuentaReturnsToLogin()
        {
            Start();
            Tap("Entrar como invitado");
            Assert.Contains("== HomeGuestPage ==", Screen);
            Assert.True(AppMobileSettings.IsLogInGuest);

            Tap("Noticias");
            // The first news title from the server's data must be on screen.
            Assert.Contains((string)Api.Data["noticias"][0]["titulo"], Screen);
            Do("back");
            Tap("settingsicon");
            // A guest's settings page has no log-out button.
            Assert.DoesNotContain("CERRAR SESIÓN", Screen);
            Do("back");

            Tap("Tengo Cuenta");
            Assert.Contains("== LoginPage ==", Screen);
            // Leaving guest mode also clears the guest flag.
            Assert.False(AppMobileSettings.IsLogInGuest);
        }

        [Fact]
        public void AboutOpensFromTheThirdPictureOfTheLoginCarouselWithoutLogOut()
        {
            Phone.QuietMs = 1000; // the person waits for the pictures (see the report: the first start can look idle before they load)
            Start();
            // Before the carousel reaches its third picture the about link does nothing and the
            // login stays.
            Assert.Contains("== LoginPage ==", Tap("Acerca de"));

            Select("(none)"); // the third news picture
            Tap("Acerca de");
            Assert.Contains("== SettingsPage ==", Screen);
            Assert.DoesNotContain("CERRAR SESIÓN", Screen);
        }

        [Fact]
        public void ForgotPasswordOpensAndItsButtonReturnsToLogin()
        {
            Start();
            Tap("¿Olvidaste tu contraseña?");
            Assert.Contains("Reset Password", Screen);

            Tap("icono_signin");
            Assert.Contains("== LoginPage ==", Screen);
        }

        [Fact]
        public void LogOutFromSettingsClearsTheSessionAndLeavesThePushTopics()
        {
            SignIn();
            Assert.NotEmpty(Topics);

            Tap("Acerca de");
            Tap("CERRAR SESIÓN");

            Assert.Contains("== LoginPage ==", Screen);
            Assert.False(AppMobileSettings.IsLogIn);
            // Concatenating the address and the id checks that both are empty in one assertion.
            Assert.Equal("", AppMobileSettings.UserEmail + AppMobileSettings.UserID);
            Assert.Empty(Topics);
        }

        [Fact]
        public void AppLogOutClearsTheSessionAndProfileAndLeavesThePushTopics()
        {
            SignIn();
            Assert.NotEmpty(Topics);

            // Calls the app's log-out directly rather than through settings, and also checks that
            // the area and level are reset.
            Screen = Phone.Run(App.LogOut);

            Assert.Contains("== LoginPage ==", Screen);
            Assert.False(AppMobileSettings.IsLogIn);
            Assert.Equal(("", "", "", 0), (AppMobileSettings.UserEmail, AppMobileSettings.UserID, AppMobileSettings.UserArea, AppMobileSettings.UserNivel));
            Assert.Empty(Topics);
        }

        [Fact]
        public void TheBusyOverlayCoversTheScreenWhileThePinIsCheckedAndThenGoes()
        {
            Start();
            ToPin();
            var seen = new List<string>();
            // Records every modal pushed and popped while the PIN is checked; exactly one busy
            // page must appear and then go, in that order.
            Xamarin.Forms.Application.Current.ModalPushed += (s, e) => seen.Add("shown " + e.Modal.GetType().Name);
            Xamarin.Forms.Application.Current.ModalPopped += (s, e) => seen.Add("gone " + e.Modal.GetType().Name);

            EnterPin(AnaPin);

            Assert.Equal(new[] { "shown CustomActivityIndicatorPage", "gone CustomActivityIndicatorPage" }, seen);
            Assert.Contains("== HomePage ==", Screen);
        }

        [Fact]
        public void ReachingHomeAlertsOfANewerStoreVersionAndOpensTheStore()
        {
            Start();
            // Setting the server's android version above the installed one makes reaching the home
            // prompt for an update; "yes" opens the store listing.
            Api.Data["versiones"]["android"] = "2.0";
            ToPin();
            EnterPin(AnaPin);

            Assert.Contains(Version, Screen);
            Do("yes");
            Assert.Contains(Phone.Opened, url => url.StartsWith("https://play.google.com/store/apps/details"));
        }

        [Fact]
        public void LosingTheConnectionShowsOnHomeUntilItReturns()
        {
            SignIn();
            try
            {
                Do("network off");
                Assert.Contains("No hay conexión a internet", Screen);
            }
            finally
            {
                Do("network on");
            }
            // The banner goes once the network is back.
            Assert.DoesNotContain("No hay conexión a internet", Screen);
        }

        [Fact]
        public void LosingTheConnectionClosesTheOpenPage()
        {
            SignIn();
            Tap("Acerca de");
            try
            {
                // Going offline pops the open about page back to the home.
                Do("network off");
                Assert.Contains("== HomePage ==", Screen);
            }
            finally
            {
                Do("network on");
            }
        }
    }
}
