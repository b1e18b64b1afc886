using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using performance.Helpers;
using PhoneDevice;
using Xunit;

namespace performance.Tests
{
    /// <summary>
    /// Each test starts the app on the phone stand-in as the device does (MainActivity.OnCreate on a fresh
    /// API replacement), signed out, and touches it by the text on screen.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        public const string Ana = "ana.perez@company.example", AnaPin = "10234";
        public const string Carlos = "carlos.ramirez@company.example", CarlosPin = "10457";

        static readonly Dictionary<char, string> PinKeys = new Dictionary<char, string>
        {
            ['1'] = "firstPin", ['2'] = "secondPin", ['3'] = "thirdPin", ['4'] = "fourPin", ['5'] = "fivePin",
            ['6'] = "sixPin", ['7'] = "sevenPin", ['8'] = "eightPin", ['9'] = "ninePin", ['0'] = "zeroBtn", ['x'] = "xBtn"
        };

        protected readonly Phone Phone;
        /// <summary>What the person answers when the phone asks (account chooser, camera, gallery).</summary>
        protected readonly Queue<string> Answers = new Queue<string>();
        protected string Screen = "";

        protected PhoneTest()
        {
            AppMobileSettings.IsLogIn = false;
            AppMobileSettings.IsLogInGuest = false;
            AppMobileSettings.UserEmail = "";
            AppMobileSettings.UserID = "";
            AppMobileSettings.NotificationNavigateToFromPush = false;
            Android.Gms.Auth.Api.SignIn.GoogleSignIn.SignOut();
            Phone = new Phone { Ask = question => Answers.Count > 0 ? Answers.Dequeue() : "" };
        }

        public void Dispose() => Phone.Dispose();

        protected Server.State Api => Phone.Api.State;

        protected string Start(params string[] extras) => Screen = Phone.Start(extras);

        protected string Do(string command) => Screen = Phone.Run(command);

        /// <summary>The number of the first line on screen that shows the text.</summary>
        protected int Number(string text)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            Assert.True(line != null, $"'{text}' is not on screen:\n{Screen}");
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        protected string Tap(string text) => Do("tap " + Number(text));

        protected string Select(string text) => Do("select " + Number(text));

        protected string Type(string into, string text) => Do($"type {Number(into)} {text}");

        protected string EnterPin(string pin)
        {
            foreach (var key in pin)
                Tap("| " + PinKeys[key]);
            return Screen;
        }

        /// <summary>Signs in with a Google account the replacement knows and enters the PIN: the home menu.</summary>
        protected string SignIn(string email = Ana, string pin = AnaPin)
        {
            Start();
            Answers.Enqueue(email);
            Answers.Enqueue("Ana Pérez");
            Tap("Iniciar sesión con Google");
            Tap("pinhidemessage");
            EnterPin(pin);
            Assert.Contains("== HomePage ==", Screen);
            return Screen;
        }
    }
}
