/*
 * Delivers pushes in the three ways the device can: while the app runs, as a tap on the bar from
 * the background, and as launch extras when the app is closed. A signed-in app asks before opening
 * a category's screen, while a tap from the bar opens it directly. Topic subscriptions live in the
 * push plugin's implementation for the whole process, so the constructor clears them before each
 * test. The topic checks read SubscribedTopics, and token registration is read from Api.Devices.
 */
using System.Linq;
using Plugin.FirebasePushNotification;
using Xunit;

namespace performance.Tests
{
    /// <summary>
    /// Push notifications as the device delivers them: received while the app runs (MainApplication), tapped on the
    /// notification bar while in the background (MainActivity.OnNewIntent) or while closed (the launch intent).
    /// </summary>
    public class PushTests : PhoneTest
    {
        /// <summary>
        /// Launch extras of a one-to-one chat notification from user 2, used to start the closed
        /// app.
        /// </summary>
        static readonly string[] ChatExtras = { "category=60", "title=Carlos", "message=Hola", "memberid=2", "action_notification_id=7" };

        // The topics are the phone's, kept by the push stand-in for the whole test process.
        public PushTests() => Push.UnsubscribeAll();

        /// <summary>
        /// Cast to the concrete implementation to reach SubscribedTopics, Token and UnsubscribeAll.
        /// </summary>
        static FirebasePushNotificationImplementation Push => (FirebasePushNotificationImplementation)CrossFirebasePushNotification.Current;

        /// <summary>In the foreground the app asks first and opens the screen when accepted (declined: home stays);
        /// a tap on the bar from the background opens it directly.</summary>
        [Theory]
        [InlineData("category=10", "Deseas ir al perfil", "== MePage ==")]
        [InlineData("category=20", "Deseas ir al ScoreCard", "== ScoreCardPage ==")]
        [InlineData("category=30", "Deseas ir al Reportes", "REPORTE DE VENTAS")]
        [InlineData("category=40", "Deseas ir al Juego", "web: file:///android_asset/index.html")]
        [InlineData("category=50", "Deseas ir al Leaderboard", "LEADER BOARD")]
        [InlineData("category=60 memberid=2", "Deseas ir al chat", "== Chat11Page ==")]
        [InlineData("category=70 channelid=1", "Deseas ir al chat del grupo", "Ventas Norte")]
        [InlineData("category=80 iddata=4", "Deseas ir al detalle de la publicación", "Recuerden registrarse en la campaña de salud")]
        [InlineData("category=90 iddata=4", "Deseas ir al detalle de la publicación", "Carlos Ramírez Soto | 2025-05-09 14:45 | Yo también.")]
        [InlineData("category=100", "Deseas ir al listado de notificaciones", "Carlos Ramírez Soto te dio un reconocimiento.")]
        public void ANotificationOpensTheScreenOfItsCategory(string data, string question, string screen)
        {
            // The data column can hold extra keys separated by spaces, such as the member, channel
            // or item id.
            SignIn();
            Do($"push {data} title=Aviso message=Hola");
            Assert.Contains(question, Screen);
            // Accepting the question opens the category's screen.
            Do("yes");
            Assert.Contains(screen, Screen);

            Do("back");
            Do($"push {data} title=Aviso message=Hola");
            // Declining leaves the app on home.
            Do("no");
            Assert.Contains("== HomePage ==", Screen);
            Do("home");
            // Bar entries are numbered per push, so 2 is the second push sent in this test; from
            // the background its tap opens the screen with no question.
            Do("notification 2");
            Assert.Contains(screen, Screen);
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void AnUnknownCategoryShowsItsTitleAndText()
        {
            SignIn();
            // An unknown category still shows an alert with the push's title and text.
            Do("push category=999 title=Aviso general message=Hola a todos");
            AssertAlert();

            Do("no");
            Do("home");
            Do("notification 1");
            AssertAlert();

            void AssertAlert()
            {
                Assert.Contains("-- alert: Aviso general --", Screen);
                Assert.Contains("Hola a todos", Screen);
                // The alert offers only "Ok", which the "no" action presses.
                Assert.Contains("[no] Ok", Screen);
            }
        }

        /// <summary>In the background a notification only goes to the bar; its tap opens its screen once.</summary>
        [Fact]
        public void ANotificationArrivingInTheBackgroundActsOnceWhenTapped()
        {
            SignIn();
            Do("home");
            // In the background the push only lands in the bar; the screen stays on home.
            Do("push category=80 title=Carlos message=Nuevo iddata=2");
            Assert.Contains("[notification 1] Carlos: Nuevo", Screen);
            Assert.Contains("== HomePage ==", Screen);

            Do("notification 1");
            Assert.Contains("== WallDetailPage ==", Screen);
            // A tap from the bar opens the screen without asking first.
            Assert.DoesNotContain("-- alert", Screen);
            Do("back");
            Assert.Contains("== HomePage ==", Screen);
        }

        /// <summary>A group push accepted while another group's chat is open opens its own chat in that one's place.</summary>
        [Fact]
        public void AChatPushOpensItsOwnChatInPlaceOfTheOpenOne()
        {
            SignIn();
            Tap("Chat");
            Select("Ventas Norte");
            // A push for channel 3 arrives while channel 1's chat is open.
            Do("push category=70 title=Equipo message=Hola channelid=3");
            Do("yes");
            Assert.Contains("== ChatPage ==", Screen);
            Assert.Contains("Equipo Comercial", Screen);

            Do("back");
            // Back reaches the conversation list, not channel 1, because the new chat replaced the
            // open one.
            Assert.Contains("== ConversationsPage ==", Screen);
        }

        [Fact]
        public void TheTokenIsRegisteredWithTheServerWhenItArrivesSignedIn()
        {
            SignIn();
            // No device is registered at the first sign-in; only the signed-in start after a quit
            // registers the token.
            Assert.Empty(Api.Devices);
            Assert.Contains("performace_general", Push.SubscribedTopics);
            Assert.Contains("performance_android", Push.SubscribedTopics);

            Do("quit");
            Start();

            var device = Assert.Single(Api.Devices);
            // The device record ties the account, the numeric user id 1 and the plugin's current
            // token.
            Assert.Equal((Ana, 1, Push.Token), (device.IdUsuario, device.UserId, device.Token));
            // Once signed in, the phone also joins a topic built from the account address and one
            // built from the user id.
            Assert.Contains("topic_ana.perez_company.example", Push.SubscribedTopics);
            Assert.Contains("topic_user_1", Push.SubscribedTopics);
        }

        [Fact]
        public void ATapWhileClosedOpensItsScreenOnceASignedInUserReachesHome()
        {
            // The closed app starts with chat extras. A push arriving while the login screen is
            // shown raises no alert.
            Start(ChatExtras);
            Do("push category=50 title=Tabla message=Nueva posición");
            Assert.Contains("== LoginPage ==", Screen);
            Assert.DoesNotContain("-- alert", Screen);

            // The pending extras open the chat once sign-in reaches home.
            SignInFromLogin();
            Assert.Contains("== Chat11Page ==", Screen);

            Do("quit");
            // A signed-in start with the same extras opens the chat directly, and back then lands
            // on home.
            Start(ChatExtras);
            Assert.Contains("== Chat11Page ==", Screen);
            Do("back");
            Assert.Contains("== HomePage ==", Screen);
        }

        [Fact]
        public void SignInJoinsTheChatGroupTopicsAndLogOutLeavesEveryTopic()
        {
            SignIn();
            // Expected topics are those of the groups whose members include user 1.
            var groups = Api.Groups.Where(g => g.Miembros.Contains(1)).Select(g => "topic_" + g.Id).ToList();
            Assert.NotEmpty(groups);
            Assert.All(groups, topic => Assert.Contains(topic, Push.SubscribedTopics));
            // topic_2 must not be among the phone's topics.
            Assert.DoesNotContain("topic_2", Push.SubscribedTopics);

            Tap("Acerca de");
            Tap("CERRAR SESIÓN");
            Assert.Contains("== LoginPage ==", Screen);
            // Signing out leaves every topic, so none remain.
            Assert.Empty(Push.SubscribedTopics);
        }

        /// <summary>Sign-in from the login screen on screen now, without a new start.</summary>
        void SignInFromLogin()
        {
            // The sign-in prompts are queued before the tap: the email first, then the name.
            Answers.Enqueue(Ana);
            Answers.Enqueue("Ana Pérez");
            Tap("Iniciar sesión con Google");
            Tap("pinhidemessage");
            EnterPin(AnaPin);
        }
    }
}
