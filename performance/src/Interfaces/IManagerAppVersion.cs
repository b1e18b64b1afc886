/*
 * A contract that returns the app's version name and build number as strings.
 */
namespace performance.Interfaces
{
    public interface IManagerAppVersion
    {
        string AppVersionName();
        string GetBuildNumber();
    }
}
