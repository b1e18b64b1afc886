// Stands in for Firebase core on Android: FirebaseApp.InitializeApp.
using Android.Content;

namespace Firebase
{
    public class FirebaseApp
    {
        public static FirebaseApp Instance { get; private set; }
        public Context Context { get; private set; }
        public static FirebaseApp InitializeApp(Context context) => Instance ??= new FirebaseApp { Context = context };
    }
}
