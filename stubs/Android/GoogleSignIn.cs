// Stand-in for Google's sign-in service on the phone: its sign-in activity is the device's account chooser, which answers with an e-mail and a name.
using Android.Content;

namespace Android.Gms.Auth.Api.SignIn
{
    public class GoogleSignInAccount
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public string PhotoUrl { get; set; }
    }

    public static class GoogleSignIn
    {
        /// <summary>The action of the sign-in activity; its result carries the extras "authAccount" and "name".</summary>
        public const string ActionSignIn = "com.google.android.gms.auth.GOOGLE_SIGN_IN";

        static GoogleSignInAccount signedIn;

        public static Intent SignInIntent => new Intent(ActionSignIn);

        public static GoogleSignInAccount GetLastSignedInAccount(Context context) => signedIn;

        /// <summary>The account chosen in the sign-in activity; null when none was chosen.</summary>
        public static GoogleSignInAccount GetSignedInAccountFromIntent(Intent data)
        {
            var email = data?.Extras?.GetString("authAccount");
            if (string.IsNullOrWhiteSpace(email)) return null;
            var name = data.Extras.GetString("name", "").Trim();
            var space = name.IndexOf(' ');
            return signedIn = new GoogleSignInAccount
            {
                Id = email.Trim().ToLowerInvariant().GetHashCode().ToString("x8"),
                Email = email.Trim(),
                DisplayName = name,
                GivenName = space < 0 ? name : name.Substring(0, space),
                FamilyName = space < 0 ? "" : name.Substring(space + 1),
                PhotoUrl = ""
            };
        }

        public static void SignOut() => signedIn = null;
    }
}
