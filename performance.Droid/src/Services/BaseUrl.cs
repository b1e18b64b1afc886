using performance.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(performance.Droid.Services.BaseUrl))]

namespace performance.Droid.Services
{
    /// <summary>
    /// The app's asset folder, where the game's local page (index.html) is.
    /// </summary>
    public class BaseUrl : IBaseUrl
    {
        public string Get()
        {
            return "file:///android_asset/";
        }
    }
}
