/*
 * Drives the chat screens through the PhoneTest helpers and checks two things: what the screen
 * text shows, and which pushes the API recorded. It then calls HelperMap and the shared
 * ChatService directly against the database reference. All tests share one static ChatService and
 * one process-wide database tree. So each test writes under fresh GUID keys or suffixed texts, and
 * clears unread counts before it counts anything. The private steps at the bottom parse the screen
 * dump: tappable lines start with "[n]" and list rows carry "row: ". Row, Number and TapLast pick
 * these out, and Once turns a single-value listener into a returned snapshot.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Database;
using performance.Droid.Helper;
using performance.Droid.Services;
using performance.Helpers;
using performance.Models;
using performance.ViewModels.Chat;
using Xunit;

namespace performance.Tests
{
    /// <summary>
    /// Chat on the phone: conversations and groups, one-to-one and group chats, pictures, shared wall posts, members,
    /// new chats, FCM sends; then HelperMap's records through the database stand-in and the unread-count rules.
    /// The database stand-in is one tree per process, so every test writes fresh content and resets what it counts.
    /// </summary>
    public class ChatTests : PhoneTest
    {
        /// <summary>
        /// The third user's id, plus the sign-in email and pin of the user who reads the
        /// day-grouped conversation.
        /// </summary>
        const string LuciaId = "3", Jorge = "jorge.martinez@company.example", JorgePin = "11890";
        /// <summary>
        /// Static, so every test writes through the same instance into the same tree the app on the
        /// phone reads.
        /// </summary>
        static readonly ChatService Chat = new ChatService();

        /// <summary>
        /// Adds a space and six hex digits from a new GUID, so a text can't match one left behind
        /// by an earlier test or run.
        /// </summary>
        static string Fresh(string text) => text + " " + Key().Substring(0, 6);

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, which is usable as a single database
        /// key.
        /// </summary>
        static string Key() => Guid.NewGuid().ToString("N");

        [Fact]
        public void ATextReachesTheOtherPersonWhoSeesItUnreadInTheList()
        {
            string text = Fresh("Hola Carlos");
            // Counts persist across tests in the process, so the receiver's count is cleared
            // first; otherwise the "| 1" suffix checked below could be larger.
            NothingUnread("2", Chat11ViewModel.ConversationIdFor("1", "2"));
            SignIn();
            Tap("Chat");
            // The list holds only the groups the signed-in user belongs to; the other group
            // appears only after the switch to the second user.
            Assert.Contains("Ventas Norte", Screen);
            Assert.DoesNotContain("Ventas Sur", Screen);

            Tap("Nuevo chat");
            Select("Carlos Ramírez Soto");
            Send(text);
            Assert.Contains(text, Screen);
            // A one-to-one send notifies the receiver's per-user topic with category 60.
            AssertPushed("/topics/topic_user_2", text, "60");

            // Signs out and back in as the receiver on the same running app.
            SignInAgain(Carlos, CarlosPin, "Carlos Ramírez");
            Tap("Chat");
            Assert.Contains("Ventas Sur", Screen);
            // A row reads "name | last text | hh:mm | unread count"; the trailing 1 is the single
            // message sent above.
            Assert.Matches($@"Ana Pérez López \| {text} \| \d\d:\d\d \| 1$", Row("Ana Pérez López"));
            Select("Ana Pérez López");
            Assert.Contains(text, Screen);
            Do("back");
            // Opening the chat and leaving it clears the count, so the row no longer ends in "|
            // 1".
            Assert.DoesNotMatch(@"\| 1$", Row("Ana Pérez López"));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void APictureTravelsWithTheMessageAndOpens()
        {
            // Sixteen random bytes serve as picture content unique to this test, so the byte
            // comparison proves this very file was delivered.
            var picture = Guid.NewGuid().ToByteArray();
            SignIn();
            Tap("Chat");
            Tap("Nuevo chat");
            Select("Carlos Ramírez Soto");
            // The picker takes its file path from Answers, so the path must be queued before the
            // icon is tapped.
            Answers.Enqueue(PictureFile(picture));
            Tap("imageIconGroup");
            // Image messages notify with the body "Imagen" instead of any text.
            AssertPushed("/topics/topic_user_2", "Imagen", "60");

            // The newest message is lowest on screen, so the last ".jpg" line is the picture just
            // sent.
            TapLast(".jpg");
            Assert.Contains("== ImageViewPage ==", Screen);
            // The viewer shows "image: <path>"; reading that file must give back exactly the bytes
            // that were sent.
            Assert.Equal(picture, File.ReadAllBytes(Line("image: ").Substring("image: ".Length)));
        }

        [Fact]
        public async Task OneToOneMessagesShowInOrderGroupedByDay()
        {
            // ConversationIdFor is the same function the app uses, so the seeded messages land in
            // the conversation the app opens.
            string conversation = Chat11ViewModel.ConversationIdFor("4", "5"), first = Fresh("Buenos días"), second = Fresh("Buen día"), today = Fresh("Hoy sí");
            var jorge = new ChatUser { Id = "4", Name = "Jorge Martínez Ruiz" };
            var sofia = new ChatUser { Id = "5", Name = "Sofía Torres Vega" };
            // Both seeded messages are dated on the same earlier day. They are written before
            // sign-in, so the chat already holds them when opened.
            await Chat.SendChatMessage(conversation, Text(first, "5", "2025-05-14 09:30:00"), sofia, jorge);
            await Chat.SendChatMessage(conversation, Text(second, "4", "2025-05-14 09:31:00"), jorge, sofia);

            SignIn(Jorge, JorgePin);
            Tap("Chat");
            Select("Sofía Torres Vega");
            Send(today);

            // Finds the last position of each day header and text on screen, giving -1 when one is
            // missing. The earlier day's header is formatted dd/MM/yyyy and today's is "Hoy".
            var order = new[] { "-- 14/05/2025 --", first, second, "-- Hoy --", today }.Select(t => Screen.LastIndexOf(t)).ToList();
            // Passes only if every item is present and the positions rise in the listed order; the
            // screen text is the failure message.
            Assert.True(order.All(i => i >= 0) && order.SequenceEqual(order.OrderBy(i => i)), Screen);
        }

        [Fact]
        public void AGroupMessageReachesTheOtherMembers()
        {
            string text = Fresh("Hola equipo");
            // Clears user 2's count in channel 1 so the count of 2 checked below is exact.
            NothingUnreadInGroup("1", "2");
            SignIn();
            Tap("Chat");
            Select("Ventas Norte");
            Assert.Contains("== ChatPage ==", Screen);
            Send(text);
            // The picture is sent after the text, so the group row's last message becomes "Imagen"
            // and the receiver's count becomes 2.
            Answers.Enqueue(PictureFile(new byte[] { 1, 2, 3 }));
            Tap("pictureIcon");
            Assert.Contains(text, Screen);
            // Group sends go to topic_<channelId> with category 70 and carry the channel id in
            // their data.
            Assert.Contains(Api.FcmMessages, m => m.To == "/topics/topic_1" && (string)m.Notification["body"] == text
                && (string)m.Data["category"] == "70" && (string)m.Data["channelid"] == "1");

            SignInAgain(Carlos, CarlosPin, "Carlos Ramírez");
            Tap("Chat");
            // Count 2 is the text plus the picture sent by the first user.
            Assert.Matches(@"Ventas Norte \| Imagen \| \d\d:\d\d \| 2$", Row("Ventas Norte"));
            Select("Ventas Norte");
            Assert.Contains(text, Screen);
        }

        [Fact]
        public void TheMembersButtonListsTheGroupsMembers()
        {
            SignIn();
            Tap("Chat");
            Select("Equipo Comercial");
            Tap("grupchaticon");

            // The header count matches the five names checked next.
            Assert.Contains("5 Participantes", Screen);
            foreach (var name in new[] { "Ana Pérez López", "Carlos Ramírez Soto", "Lucía Hernández Díaz", "Jorge Martínez Ruiz", "Sofía Torres Vega" })
                Assert.Contains(name, Screen);
            Do("back");
            Assert.Contains("== ChatPage ==", Screen);
        }

        [Fact]
        public void ANewChatStartsWithSomeoneFoundInTheUserList()
        {
            SignIn();
            Tap("Chat");
            Tap("Nuevo chat");
            // Typing "luc" filters the user list down to one of the two names checked.
            Type("Buscar", "luc");
            Assert.Contains("Lucía Hernández Díaz", Screen);
            Assert.DoesNotContain("Carlos Ramírez Soto", Screen);

            Select("Lucía Hernández Díaz");
            // Picking a user from the new-chat list opens the one-to-one page for that user.
            Assert.Contains("== Chat11Page ==", Screen);
            Assert.Contains("Lucía Hernández Díaz", Screen);
        }

        [Fact]
        public void SharingAWallPostSendsItIntoTheChosenChats()
        {
            SignIn();
            Tap("Muro");
            // Number takes the first "Compartir" button after the post's text, so the share button
            // of that post is tapped and not another post's.
            Do("tap " + Number("tap: Compartir", after: "Recuerden registrarse"));
            Select("Ventas Norte");
            Select("Carlos Ramírez Soto");
            // The chosen targets are listed in the order picked, joined by ", ".
            Assert.Contains("\"Ventas Norte, Carlos Ramírez Soto\"", Screen);
            Tap("image-button: send");

            Assert.Contains("== WallPage ==", Screen);
            // Each target gets its own push: the group through its topic with 70, the user through
            // the per-user topic with 60.
            AssertPushed("/topics/topic_1", "Publicación compartida", "70");
            AssertPushed("/topics/topic_user_2", "Publicación compartida", "60");
            Do("back");
            Tap("Chat");
            Assert.Matches(@"Ventas Norte \| Publicación compartida \| \d\d:\d\d", Row("Ventas Norte"));
            Assert.Matches(@"Carlos Ramírez Soto \| Publicación compartida \| \d\d:\d\d", Row("Carlos Ramírez Soto"));
        }

        [Fact]
        public async Task AWallPostSharedInAChatOpensFromIt()
        {
            // For a wall-publish message, Message holds the publication id "3"; the channel
            // mapping test reads that field back as WallPublicationId.
            var message = new ChatMessage { Message = "3", MessageType = ChatMessage.WallPublishType, DateTimeStr = ChatMessage.Now(), SenderUser = LuciaId };
            // Sent by user 3 to user 1, who is the one signed in next, so the message is already
            // waiting in the chat.
            await Chat.SendChatMessage(Chat11ViewModel.ConversationIdFor("1", LuciaId), message, new ChatUser { Id = LuciaId, Name = "Lucía Hernández Díaz" }, new ChatUser { Id = "1", Name = "Ana Pérez López" });
            SignIn();
            Tap("Chat");
            Select("Lucía Hernández Díaz");
            // The last button is the newest shared post, the one just written.
            TapLast("button: Ver publicación");

            Assert.Contains("== WallDetailPage ==", Screen);
            Assert.Contains("Primera visita al nuevo hospital", Screen);
        }

        // ---- HelperMap through the database stand-in ------------------------------------------

        [Fact]
        public void AConversationRecordAndItsMessagesReadBackAsWritten()
        {
            // A fresh GUID key gives this test its own subtree in the shared tree.
            var at = Root.Child(Key());
            var written = new UserConversation
            {
                Nombre = "Carlos", LastMessage = "Hola", Timestamp = "2025-05-14 09:30:00", MessageType = "Text", Status = "enviado",
                UserId = "2", UserName = "Carlos Ramírez", UserImage = "http://x/c.png", Active = true, UnreadMessages = 3
            };
            // UpdateChildren writes the dictionary's fields under c1 without removing any other
            // children.
            at.Child("c1").UpdateChildren(HelperMap.UserConversationModelToDictionary(written));
            var read = HelperMap.MapToUserConversationModel(Read(at.Child("c1")));
            // Id is not a written field; it comes back from the node's key "c1".
            Assert.Equal(("c1", "Carlos", "Hola", "2025-05-14 09:30:00", "Text", "enviado", "2", "Carlos Ramírez", "http://x/c.png", true, 3),
                (read.Id, read.Nombre, read.LastMessage, read.Timestamp, read.MessageType, read.Status, read.UserId, read.UserName, read.UserImage, read.Active, read.UnreadMessages));
            // A node that was never written maps to null instead of an empty record.
            Assert.Null(HelperMap.MapToUserConversationModel(Read(at.Child("none"))));

            at.Child("m1").SetValue(HelperMap.ChatMessageModelToMap(Text("Hola", "2", "2025-05-14 09:30:00")));
            string m2 = Key();
            // An image message stores its bytes as base64 in Message. On read, the mapper writes
            // them to a file and sets Imagefile to its path.
            at.Child(m2).SetValue(HelperMap.ChatMessageModelToMap(new ChatMessage { Message = Convert.ToBase64String(new byte[] { 7, 8 }), MessageType = ChatMessage.ImageType, SenderUser = "2" }));
            // Both readers must produce the same fields from the same node; the status comes from
            // the Text helper's default.
            foreach (var message in new[] { HelperMap.MapToChatMessageModel(Read(at.Child("m1"))), HelperMap.MapValueToChatMessageModel(Read(at.Child("m1"))) })
                Assert.Equal(("m1", "Hola", "Text", "2", "2025-05-14 09:30:00", "enviado"), (message.Id, message.Message, message.MessageType, message.SenderUser, message.DateTimeStr, message.Status));
            Assert.Equal(new byte[] { 7, 8 }, File.ReadAllBytes(HelperMap.MapToChatMessageModel(Read(at.Child(m2))).Imagefile));
        }

        [Fact]
        public void AChannelReadsBackWithItsNameAndTheUsersOwnCounts()
        {
            var at = Root.Child(Key()).Child("g1");
            var channel = new ChannelConversation { Id = "g1", Name = "Ventas", LastMessage = "Hola", MessageType = "Text", SenderId = "2", Timestamp = "2025-05-14 09:30:00" };
            // The full and summary dictionaries are both written into the one node, the way the
            // channel record is built.
            at.UpdateChildren(HelperMap.FromChannelConvToDictionary(channel));
            at.UpdateChildren(HelperMap.FromChannelConvToSummaryDictionary(channel));
            // Each member's state lives under members/<userId> as an active flag and an unread
            // count.
            at.Child("members/1").UpdateChildren(HelperMap.FromKeyValueToDic("active", false, "unreadmessages", 4));
            at.Child("members/2").UpdateChildren(HelperMap.FromKeyValueToDic("active", true, "unreadmessages", 0));

            // With true, the channel is read through the member entry named by
            // AppMobileSettings.UserID. So user 1 sees (false, 4) and user 2 sees (true, 0) from
            // the same node.
            AppMobileSettings.UserID = "1";
            var read = HelperMap.MapToUserConversationModel(Read(at), true);
            Assert.Equal(("g1", "Ventas", "Hola", "2025-05-14 09:30:00", false, 4), (read.Id, read.Nombre, read.LastMessage, read.Timestamp, read.Active, read.UnreadMessages));
            AppMobileSettings.UserID = "2";
            read = HelperMap.MapToUserConversationModel(Read(at), true);
            Assert.Equal((true, 0), (read.Active, read.UnreadMessages));

            var message = new ChannelMessage { Message = "3", MessageType = ChatMessage.WallPublishType, DateTimeStr = "2025-05-14 09:30:00", Status = "enviado", SenderUserId = "2", SenderUserName = "Carlos", SenderUserImage = "http://x/c.png" };
            at.Child("messages/m1").SetValue(HelperMap.ChannelMessageModelToMap(message));
            var back = HelperMap.MapToChannelMessageModel(Read(at.Child("messages/m1")));
            // Message "3" of a wall-publish channel message reads back as WallPublicationId.
            Assert.Equal(("m1", "3", ChatMessage.WallPublishType, "2025-05-14 09:30:00", "enviado", "2", "Carlos", "http://x/c.png"),
                (back.Id, back.WallPublicationId, back.MessageType, back.DateTimeStr, back.Status, back.SenderUserId, back.SenderUserName, back.SenderUserImage));
        }

        // ---- Unread counts ---------------------------------------------------------------------

        [Fact]
        public async Task OneToOneUnreadCountsGrowForTheOtherPersonUntilOpened()
        {
            // Random user ids keep these conversations untouched by every other test.
            var a = new ChatUser { Id = Key(), Name = "A" };
            var b = new ChatUser { Id = Key(), Name = "B" };
            string id = Chat11ViewModel.ConversationIdFor(a.Id, b.Id);
            // Each user has a separate conversation record with a separate count, read here by
            // user id.
            async Task<int> Unread(ChatUser u) => (await Chat.GetConversation(u.Id, id)).UnreadMessages;

            await Chat.SendChatMessage(id, Text("1", a.Id), a, b);
            await Chat.SendChatMessage(id, Text("2", a.Id), a, b);
            // Two sends leave the sender at 0 and the receiver at 2.
            Assert.Equal((0, 2), (await Unread(a), await Unread(b)));

            // Marking the conversation active clears the count, and sends that arrive while it is
            // active don't raise it.
            await Chat.SetConversationActive(b.Id, id, true);
            Assert.Equal(0, await Unread(b));
            await Chat.SendChatMessage(id, Text("3", a.Id), a, b);
            Assert.Equal(0, await Unread(b));
            await Chat.SetConversationActive(b.Id, id, false);
            await Chat.SendChatMessage(id, Text("4", a.Id), a, b);
            // Once it is inactive again, the next send counts: 0 becomes 1.
            Assert.Equal(1, await Unread(b));

            // a sent without opening the chat (a shared post), so b's answer counts for a.
            await Chat.SendChatMessage(id, Text("5", b.Id), b, a);
            // Sending also clears the sender's own count: the second user goes from 1 to 0.
            Assert.Equal((1, 0), (await Unread(a), await Unread(b)));
        }

        [Fact]
        public async Task GroupUnreadCountsGrowForEveryOtherMemberWithoutItOpen()
        {
            string a = Key(), b = Key(), c = Key();
            var channel = new ChannelConversation { Id = Key(), Name = "Grupo" };
            var members = new[] { a, b, c };
            // Member c has the channel open before anything is sent, so c's count stays 0
            // throughout.
            await Chat.SetChannelActive(channel.Id, c, true);

            await Chat.SendChannelMessage(channel, new ChannelMessage { Message = "1", MessageType = "Text", SenderUserId = a }, members);
            await Chat.SendChannelMessage(channel, new ChannelMessage { Message = "2", MessageType = "Text", SenderUserId = a }, members);
            // Two sends from a: the sender stays 0, b without the channel open reaches 2, and
            // active c stays 0.
            Assert.Equal((0, 2, 0), (UnreadInGroup(channel.Id, a), UnreadInGroup(channel.Id, b), UnreadInGroup(channel.Id, c)));

            await Chat.SendChannelMessage(channel, new ChannelMessage { Message = "3", MessageType = "Text", SenderUserId = b }, members);
            // b's send clears b's own 2 and raises a to 1.
            Assert.Equal((1, 0, 0), (UnreadInGroup(channel.Id, a), UnreadInGroup(channel.Id, b), UnreadInGroup(channel.Id, c)));
            // The channel name comes back as the member's conversation name.
            Assert.Equal("Grupo", ChannelAs(channel.Id, a).Nombre);
        }

        // ---- steps ---------------------------------------------------------------------------

        void Send(string text)
        {
            // The message field is found by its placeholder text.
            Type("Escribe un mensaje", text);
            Tap("sendicon");
        }

        /// <summary>Back to the home menu, signs out from "Acerca de" and signs in as someone else.</summary>
        void SignInAgain(string email, string pin, string name)
        {
            // Backs out at most five times, so a screen that never reaches home ends the loop
            // instead of hanging.
            for (int i = 0; i < 5 && !Screen.Contains("== HomePage =="); i++)
                Do("back");
            Tap("Acerca de");
            Tap("CERRAR SESIÓN");
            // The Google sign-in prompts take the email first and the name second, so they are
            // queued in that order before the tap.
            Answers.Enqueue(email);
            Answers.Enqueue(name);
            Tap("Iniciar sesión con Google");
            Tap("pinhidemessage");
            EnterPin(pin);
            Assert.Contains("== HomePage ==", Screen);
        }

        /// <summary>
        /// A push matches only when its recipient, notification body and category all agree.
        /// </summary>
        void AssertPushed(string to, string body, string category) =>
            Assert.Contains(Api.FcmMessages, m => m.To == to && (string)m.Notification["body"] == body && (string)m.Data["category"] == category);

        /// <summary>
        /// Lines are trimmed; First throws when no line holds the text, which fails the test.
        /// </summary>
        string Line(string text) => Screen.Split('\n').Select(l => l.Trim()).First(l => l.Contains(text));

        /// <summary>A list row's text, without its number.</summary>
        string Row(string text) => Line("row: " + text).Split(new[] { "row: " }, 2, StringSplitOptions.None)[1];

        /// <summary>The number of the first line with the text after the first line with the other text.</summary>
        int Number(string text, string after)
        {
            // Keeps the lines from the first one containing the anchor onward, so the search below
            // can match the anchor line itself.
            var lines = Screen.Split('\n').SkipWhile(l => !l.Contains(after));
            // Reads the number inside the line's leading "[n]" tap marker.
            return int.Parse(System.Text.RegularExpressions.Regex.Match(lines.First(l => l.Contains(text)), @"\[(\d+)\]").Groups[1].Value);
        }

        /// <summary>
        /// Taps the last tappable line holding the text. Only lines that start with "[" count, so
        /// plain text with the same words is skipped.
        /// </summary>
        void TapLast(string text) =>
            Do("tap " + System.Text.RegularExpressions.Regex.Match(Screen.Split('\n').Last(l => l.Contains(text) && l.TrimStart().StartsWith("[")), @"\[(\d+)\]").Groups[1].Value);

        static string PictureFile(byte[] bytes)
        {
            // A GUID name keeps pictures from different tests from overwriting each other.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(file, bytes);
            return file;
        }

        /// <summary>
        /// When no time is given, the message is stamped with ChatMessage.Now().
        /// </summary>
        static ChatMessage Text(string text, string sender, string when = null) =>
            new ChatMessage { Message = text, MessageType = ChatMessage.TextType, SenderUser = sender, DateTimeStr = when ?? ChatMessage.Now(), Status = "enviado" };

        static void NothingUnread(string userId, string conversationId)
        {
            // Turning the conversation on clears the count, and turning it off again leaves it
            // closed so later messages count from zero.
            Chat.SetConversationActive(userId, conversationId, true).Wait();
            Chat.SetConversationActive(userId, conversationId, false).Wait();
        }

        static void NothingUnreadInGroup(string channelId, string userId)
        {
            // Same on-then-off reset for a member's channel count.
            Chat.SetChannelActive(channelId, userId, true).Wait();
            Chat.SetChannelActive(channelId, userId, false).Wait();
        }

        static DatabaseReference Root => FirebaseDatabase.Instance.Reference;

        /// <summary>
        /// Returns the snapshot right after adding the listener. It depends on OnDataChange having
        /// run before the call returns, or the result is null.
        /// </summary>
        static DataSnapshot Read(DatabaseReference at)
        {
            var once = new Once();
            at.AddListenerForSingleValueEvent(once);
            return once.Snapshot;
        }

        /// <summary>The channel as the member's conversation list reads it.</summary>
        static UserConversation ChannelAs(string channelId, string userId)
        {
            // The channel mapping picks the member entry for AppMobileSettings.UserID. This sets
            // it process-wide and leaves it set afterwards.
            AppMobileSettings.UserID = userId;
            UserConversation read = null;
            // The callback must have fired by the time ListenChannel returns, because listening
            // stops at once and read is returned.
            Chat.StopListening(Chat.ListenChannel(channelId, c => read = c));
            return read;
        }

        static int UnreadInGroup(string channelId, string userId) => ChannelAs(channelId, userId).UnreadMessages;

        /// <summary>
        /// Derives from Java.Lang.Object so the Xamarin.Android binding can hand it to Java as a
        /// listener.
        /// </summary>
        class Once : Java.Lang.Object, IValueEventListener
        {
            public DataSnapshot Snapshot;
            public void OnDataChange(DataSnapshot snapshot) => Snapshot = snapshot;
            /// <summary>
            /// A cancelled read leaves Snapshot null.
            /// </summary>
            public void OnCancelled(DatabaseError error) { }
        }
    }
}
