/*
 * Handles Google sign-in on Android through callbacks. LogIn stores the completion callback in a
 * static field, then either reports an existing sign-in or starts the sign-in activity. The
 * activity's result reaches the static OnActivityResult, which checks the request code and invokes
 * the stored callback with a user or a cancel message. CheckCurrentUser reuses that same stored
 * callback, so it only reports anything after LogIn has run.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api.SignIn;
using performance.Interfaces;
using performance.Models;
using Xamarin.Forms;

[assembly: Dependency(typeof(performance.Droid.Services.GoogleManager))]
namespace performance.Droid.Services
{
    /// <summary>
    /// Google sign-in on Android: the sign-in activity's result comes back through MainActivity.OnActivityResult.
    /// </summary>
    public class GoogleManager : IGoogleManager
    {
        /// <summary>
        /// Tags the sign-in request so OnActivityResult can ignore results meant for other
        /// activities.
        /// </summary>
        const int SignInRequestCode = 9001;
        /// <summary>
        /// Static so the static OnActivityResult can reach it; each LogIn call replaces the
        /// previous callback.
        /// </summary>
        static Action<GoogleUser, string> _onLoginComplete;

        public void LogIn(Action<GoogleUser, string> onLoginComplete, Action<bool> onLoginAlready)
        {
            _onLoginComplete = onLoginComplete;
            // An account already signed in is picked up by the caller through CheckCurrentUser.
            if (GoogleSignIn.GetLastSignedInAccount(MainActivity.Instance) != null)
                onLoginAlready(true);
            else
                MainActivity.Instance.StartActivityForResult(GoogleSignIn.SignInIntent, SignInRequestCode);
        }

        public void CheckCurrentUser()
        {
            var account = GoogleSignIn.GetLastSignedInAccount(MainActivity.Instance);
            // The callback runs on the UI thread, with an empty message.
            if (account != null)
                Device.BeginInvokeOnMainThread(() => _onLoginComplete?.Invoke(ToGoogleUser(account), string.Empty));
        }

        public void LogOut(Action onLogOutComplete)
        {
            GoogleSignIn.SignOut();
            // The callback runs straight after the SignOut call returns.
            onLogOutComplete?.Invoke();
        }

        public static void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != SignInRequestCode)
                return;

            // Any result other than Ok, or a null account from the intent, gives a null user
            // together with the cancel message.
            var account = resultCode == Result.Ok ? GoogleSignIn.GetSignedInAccountFromIntent(data) : null;
            _onLoginComplete?.Invoke(account == null ? null : ToGoogleUser(account), account == null ? "Inicio de sesión cancelado" : string.Empty);
        }

        static GoogleUser ToGoogleUser(GoogleSignInAccount account) => new GoogleUser
        {
            Id = account.Id,
            Email = account.Email,
            DisplayName = account.DisplayName,
            GivenName = account.GivenName,
            FamilyName = account.FamilyName,
            PhotoUrl = account.PhotoUrl
        };
    }
}
