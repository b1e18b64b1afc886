/*
 * A contract for something that returns a base URL as a string through Get.
 */
namespace performance.Interfaces
{
    public interface IBaseUrl
    {
        string Get();
    }
}
