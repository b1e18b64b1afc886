// The phone: its main thread, the app's launch from a launcher Intent, the touches a person gives it, its notification bar and network.
using System;
using System.Collections.Generic;
using Process = System.Diagnostics.Process;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace PhoneDevice
{
    public sealed class Phone : IDisposable
    {
        public const string Commands = "tap N | type N text | select N | back | refresh N | more N | yes | no | choose N | push key=value ... | " +
            "notification N | home | network off|on | script data | quit";

        readonly List<string> notices = new List<string>();
        /// <summary>The notifications delivered to this phone, by number; those the push plugin still shows are on the bar.</summary>
        readonly Dictionary<int, (string Tag, Dictionary<string, object> Data)> notifications = new Dictionary<int, (string, Dictionary<string, object>)>();
        bool inBackground;
        string serverAddress;
        global::Server.ApiHost server;
        Looper looper;
        Thread main;
        Activity activity;
        Screen screen;

        /// <param name="serverBaseAddress">A running API replacement (ending in '/'); null starts one in-process.</param>
        public Phone(string serverBaseAddress = null) { serverAddress = serverBaseAddress; }

        /// <summary>How long nothing may happen on the main thread before the app counts as idle.</summary>
        public int QuietMs { get; set; } = 300;
        /// <summary>Idle even with async work pending (a poll loop, a dialog's caller) after this long quiet.</summary>
        public int LongQuietMs { get; set; } = 2500;
        /// <summary>The longest a command waits for the app to settle.</summary>
        public int MaxWaitMs { get; set; } = 20000;

        public string ServerAddress => serverAddress;
        /// <summary>The API replacement this phone started (null when it was given one).</summary>
        public global::Server.ApiHost Api => server;
        public bool IsClosed => activity == null || activity.IsFinishing;
        /// <summary>Every exception that reached the main thread uncaught (each would crash the app on a phone).</summary>
        public List<string> Errors { get; } = new List<string>();
        /// <summary>Every URL the app asked the phone to open.</summary>
        public List<string> Opened { get; } = new List<string>();
        /// <summary>How the phone asks the person something outside the app's screens (the Google account chooser,
        /// the camera, the gallery): the question in, the answer out; an empty answer cancels.</summary>
        public Func<string, string> Ask { get; set; } = question => "";
        /// <summary>The numbered things on the last screen printed.</summary>
        public IReadOnlyList<Target> Targets => screen?.Targets ?? new List<Target>();

        /// <summary>Starts the app as the launcher does; extras ("key=value") go into the launch Intent, as a
        /// tapped notification's data does. Returns the first screen.</summary>
        public string Start(params string[] extras)
        {
            if (Environment.GetEnvironmentVariable("PERFORMANCE_SETTINGS_FILE") == null)
                Environment.SetEnvironmentVariable("PERFORMANCE_SETTINGS_FILE", Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "performance-phone", "settings.json"));
            if (serverAddress == null) StartServer();
            performance.Configure.ServerSettings.BaseUrl = serverAddress + "perfomance-comercial/";
            performance.Configure.ServerSettings.FcmUrl = serverAddress + "fcm/send";
            HttpWatch.Install();

            using (var ready = new ManualResetEventSlim())
            {
                main = new Thread(() => { looper = Looper.PrepareMainLooper(); ready.Set(); looper.Loop(); }) { Name = "main", IsBackground = true };
                main.Start();
                ready.Wait();
            }
            looper.Crashed += OnCrash;
            Context.ActivityStarted += OnActivityStarted;
            Activity.ActivityForResultStarted += OnActivityForResultStarted;
            Plugin.Media.CrossMedia.ChooseFile = source => System.Threading.Tasks.Task.FromResult(AskPerson(
                (source == "camera" ? "Cámara" : "Galería") + ": ruta del archivo de la foto (vacío para cancelar): "));

            var intent = new Intent(Intent.ActionMain);
            foreach (var (key, value) in Pairs(extras)) intent.PutExtra(key, value);
            foreach (var (tag, id) in Push.ShownNotifications) Push.RemoveNotification(tag, id); // a phone just switched on
            inBackground = false;
            looper.Post(() =>
            {
                // The app's process starts: Android creates its Application, then the launched activity.
                new performance.Droid.MainApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer).OnCreate();
                activity = new performance.Droid.MainActivity { Intent = intent };
                activity.PerformCreate(null);
                activity.PerformStart();
                activity.PerformResume();
            });
            return Settle();
        }

        void StartServer()
        {
            server = global::Server.ApiServer.Start();
            serverAddress = server.BaseAddress;
        }

        /// <summary>The screen as it is now.</summary>
        public string Screen() => Read();

        /// <summary>Runs one command (see <see cref="Commands"/>), waits until the app is idle, returns the new screen.</summary>
        public string Run(string command)
        {
            var words = (command ?? "").Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return Read();
            var verb = words[0].ToLowerInvariant();
            if (verb == "quit") { Stop(); return "(off)"; }
            if (IsClosed) return "(the app is closed)";
            if (verb == "script") return Script(words.Length > 1 ? string.Join(" ", words.Skip(1)) : "");
            Action action;
            try { action = Command(verb, words); }
            catch (ArgumentException ex) { return "?? " + ex.Message + "\n" + Read(); }
            looper.Post(action);
            return Settle();
        }

        /// <summary>Runs what the app itself does with nothing on screen to touch (for example App.LogOut) on the
        /// main thread, waits until the app is idle, returns the new screen.</summary>
        public string Run(Action action)
        {
            looper.Post(action);
            return Settle();
        }

        Action Command(string verb, string[] words)
        {
            Target Number(string kind = null)
            {
                if (words.Length < 2 || !int.TryParse(words[1], out var n) || n < 1 || n > Targets.Count) throw new ArgumentException("no number " + (words.Length > 1 ? words[1] : "given") + " on screen");
                var target = Targets[n - 1];
                if (kind != null && target.Kind != kind) throw new ArgumentException(words[1] + " is not a " + kind);
                return target;
            }
            Dialog Top() => Platform.Current?.Dialogs.LastOrDefault(d => !d.IsAnswered) ?? throw new ArgumentException("no alert on screen");
            switch (verb)
            {
                case "tap": var tap = Number(); return () => Touch.Tap(tap);
                case "type": var input = Number(); var text = words.Length > 2 ? words[2] : ""; return () => Touch.Type(input, text);
                case "select": var row = Number("row"); return () => Touch.Select(row);
                case "refresh": var list = Number("list"); return () => Touch.Refresh(list);
                case "more": var more = Number("list"); return () => Touch.More(more);
                case "back": return () => { activity.OnBackPressed(); if (activity.IsFinishing) Close(); };
                case "yes": var yes = Top(); return () => yes.Press(yes.Accept ?? yes.Cancel);
                case "no": var no = Top(); return () => no.Press(no.Cancel);
                case "choose":
                    var sheet = Top();
                    var choices = PhoneDevice.Screen.Choices(sheet);
                    if (words.Length < 2 || !int.TryParse(words[1], out var k) || k < 1 || k > choices.Count) throw new ArgumentException("no choice " + (words.Length > 1 ? words[1] : ""));
                    return () => sheet.Press(choices[k - 1]);
                case "push": return Receive(Pairs(words.Skip(1).SelectMany(w => w.Split(' '))));
                case "notification":
                    if (words.Length < 2 || !int.TryParse(words[1], out var shown) || !OnBar().Contains(shown)) throw new ArgumentException("no notification " + (words.Length > 1 ? words[1] : "given") + " on the bar");
                    return () => TapNotification(shown);
                case "home": return () => { if (inBackground) return; inBackground = true; activity.PerformPause(); activity.PerformStop(); };
                case "network":
                    if (words.Length < 2 || words[1] != "on" && words[1] != "off") throw new ArgumentException("network on or network off");
                    var access = words[1] == "on" ? Xamarin.Essentials.NetworkAccess.Internet : Xamarin.Essentials.NetworkAccess.None;
                    return () => Xamarin.Essentials.Connectivity.SetNetworkAccess(access);
                default: throw new ArgumentException("unknown command; commands: " + Commands);
            }
        }

        static Plugin.FirebasePushNotification.FirebasePushNotificationImplementation Push =>
            (Plugin.FirebasePushNotification.FirebasePushNotificationImplementation)Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current;

        /// <summary>A notification arrives (FCM data): the push plugin shows it on the bar, under the data's "tag" and a
        /// number, and, in the foreground only, hands it to the app with that number as its id, as it puts them into a
        /// tapped one's intent.</summary>
        Action Receive(List<KeyValuePair<string, string>> pairs)
        {
            var id = notifications.Count + 1;
            var data = pairs.ToDictionary(p => p.Key, p => (object)p.Value);
            var tag = data.TryGetValue("tag", out var t) ? (string)t : "";
            data["action_notification_id"] = id.ToString();
            data["action_notification_tag"] = tag;
            notifications[id] = (tag, data);
            return () => Push.ReceiveNotification(data, tag, id, !inBackground);
        }

        /// <summary>The numbers of the notifications on the bar.</summary>
        List<int> OnBar() => notifications.Where(n => Push.ShownNotifications.Contains((n.Value.Tag, n.Key))).Select(n => n.Key).ToList();

        /// <summary>A tap on the bar: the notification goes away and its intent reaches the running activity
        /// (paused first, or brought back from the background after it), as Android does with the plugin's intent.</summary>
        void TapNotification(int id)
        {
            var (tag, data) = notifications[id];
            Push.RemoveNotification(tag, id);
            var intent = new Intent(Intent.ActionMain);
            foreach (var pair in data) intent.PutExtra(pair.Key, pair.Value?.ToString());
            if (!inBackground) activity.PerformPause();
            activity.PerformNewIntent(intent);
            if (inBackground) activity.PerformStart();
            inBackground = false;
            activity.PerformResume();
        }

        /// <summary>The visible hybrid web view's page calls invokeCSharpAction(data): the bridge hands it to the app
        /// on a thread of its own.</summary>
        string Script(string data)
        {
            performance.Controls.HybridWebView web = null;
            using (var done = new ManualResetEventSlim())
            {
                looper.Post(() => { try { web = Visible<performance.Controls.HybridWebView>(Platform.Current?.VisiblePage); } finally { done.Set(); } });
                done.Wait(MaxWaitMs);
            }
            if (web == null) return "?? no web page that takes a script call on screen\n" + Read();
            var bridge = new Thread(() => { try { web.InvokeAction(data); } catch (Exception ex) { OnCrash(ex); } });
            bridge.Start();
            bridge.Join();
            return Settle();
        }

        static T Visible<T>(Element element) where T : Element
        {
            if (element == null || element is VisualElement view && !view.IsVisible) return null;
            if (element is T found) return found;
            foreach (var child in ((IElementController)element).LogicalChildren)
                if (Visible<T>(child) is T inner) return inner;
            return null;
        }

        void Close()
        {
            if (!inBackground) { activity.PerformPause(); activity.PerformStop(); }
            activity.PerformDestroy();
        }

        /// <summary>Closes the app as Android does when the phone goes off, and stops the main thread and the server.</summary>
        public void Stop()
        {
            if (looper == null) return;
            // The network is back when the phone is switched on again; the app still hears it (its flag is static).
            looper.Post(() => Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet));
            if (!IsClosed) looper.Post(() => { activity.Finish(); Close(); });
            WaitIdle();
            looper.Quit();
            main.Join(MaxWaitMs);
            // The app's process ends, and with it the handlers it left on the phone's services.
            Forget(Push);
            Forget(typeof(Xamarin.Essentials.Connectivity), null);
            looper.Crashed -= OnCrash;
            Context.ActivityStarted -= OnActivityStarted;
            Activity.ActivityForResultStarted -= OnActivityForResultStarted;
            looper = null;
            if (server != null) { server.Dispose(); server = null; serverAddress = null; }
        }

        public void Dispose() => Stop();

        static void Forget(object target) => Forget(target.GetType(), target);

        static void Forget(Type type, object target)
        {
            foreach (var field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && field.IsStatic == (target == null)) field.SetValue(target, null);
        }

        string Settle()
        {
            WaitIdle();
            return Read();
        }

        /// <summary>Waits until the main thread has been quiet for <see cref="QuietMs"/>, no HTTP request is in
        /// flight, no async work is pending (short of a dialog waiting for an answer) or waits for a pool thread, and the process has used
        /// little CPU over that time (work off the main thread, such as parsing a response); at most
        /// <see cref="MaxWaitMs"/>.</summary>
        void WaitIdle()
        {
            var clock = Stopwatch.StartNew();
            var samples = new Queue<(long At, double Cpu)>();
            while (clock.ElapsedMilliseconds < MaxWaitMs)
            {
                if (asking) { clock.Restart(); samples.Clear(); Thread.Sleep(5); continue; }
                long now = clock.ElapsedMilliseconds;
                double cpu;
                using (var self = Process.GetCurrentProcess()) cpu = self.TotalProcessorTime.TotalMilliseconds;
                samples.Enqueue((now, cpu));
                while (samples.Count > 1 && now - samples.ElementAt(1).At >= QuietMs) samples.Dequeue();
                var (at, before) = samples.Peek();
                var calm = now - at >= QuietMs && (cpu - before) / (now - at) < 0.3;
                var waitingForPerson = Platform.Current?.Dialogs.Any(d => !d.IsAnswered) == true;
                if (calm && HttpWatch.InFlight == 0 && ThreadPool.PendingWorkItemCount == 0 && (looper.IsIdle(QuietMs, !waitingForPerson) || looper.IsIdle(LongQuietMs, false))) return;
                Thread.Sleep(5);
            }
            Note("(still busy after " + MaxWaitMs + " ms)");
        }

        string Read()
        {
            if (looper == null) return "(off)";
            Screen read = null;
            using (var done = new ManualResetEventSlim())
            {
                looper.Post(() => { try { read = PhoneDevice.Screen.Read(Platform.Current, IsClosed); } finally { done.Set(); } });
                if (!done.Wait(MaxWaitMs)) return "(the main thread does not answer)";
            }
            screen = read;
            var output = new StringBuilder();
            lock (notices) { foreach (var notice in notices) output.AppendLine(notice); notices.Clear(); }
            foreach (var id in OnBar())
                output.AppendLine("[notification " + id + "] " + notifications[id].Data.GetValueOrDefault("title") + ": " + notifications[id].Data.GetValueOrDefault("message"));
            if (inBackground) output.AppendLine("(in the background)");
            return output.Append(read.Text).ToString();
        }

        void Note(string notice) { lock (notices) notices.Add(notice); }

        void OnCrash(Exception ex)
        {
            lock (notices) Errors.Add(ex.ToString());
            var at = ex.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Note("!! " + ex.GetType().Name + ": " + ex.Message + (at == null ? "" : " (" + at + ")"));
        }

        volatile bool asking;

        string AskPerson(string question)
        {
            asking = true;
            try { return Ask(question)?.Trim(); }
            finally { asking = false; }
        }

        /// <summary>The Google account chooser: an e-mail and a name, or nothing to cancel.</summary>
        void OnActivityForResultStarted(Activity from, Intent intent, int requestCode)
        {
            if (intent.Action != Android.Gms.Auth.Api.SignIn.GoogleSignIn.ActionSignIn) return;
            var email = AskPerson("Cuenta de Google: correo (vacío para cancelar): ");
            var data = new Intent();
            if (!string.IsNullOrEmpty(email))
                data.PutExtra("authAccount", email).PutExtra("name", AskPerson("Cuenta de Google: nombre: "));
            looper.Post(() => from.PerformActivityResult(requestCode, string.IsNullOrEmpty(email) ? Result.Canceled : Result.Ok, data));
        }

        void OnActivityStarted(Intent intent)
        {
            lock (notices) Opened.Add(intent.DataString);
            Note("(opened " + intent.DataString + ")");
        }

        /// <summary>key=value pairs; a word without '=' continues the value before it ("title=Hola a todos").</summary>
        static List<KeyValuePair<string, string>> Pairs(IEnumerable<string> args)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            foreach (var arg in args)
            {
                var i = arg.IndexOf('=');
                if (i > 0) pairs.Add(new KeyValuePair<string, string>(arg.Substring(0, i), arg.Substring(i + 1)));
                else if (pairs.Count > 0) pairs[pairs.Count - 1] = new KeyValuePair<string, string>(pairs[^1].Key, pairs[^1].Value + " " + arg);
            }
            return pairs;
        }
    }
}
