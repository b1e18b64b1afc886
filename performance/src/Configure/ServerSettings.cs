namespace performance.Configure
{
    /// <summary>
    /// Where the app's web API and the push send endpoint live. A host (a test, or a device
    /// stand-in) may point them elsewhere before the app starts.
    /// </summary>
    public static class ServerSettings
    {
        public static string BaseUrl { get; set; } = "https://gateway.example/perfomance-comercial/";
        public static string FcmUrl { get; set; } = "https://fcm.googleapis.com/fcm/send";
    }
}
