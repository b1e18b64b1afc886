using System.Threading.Tasks;
using performance.Models;
using performance.Services;

namespace performance.Helpers
{
    public static partial class Helper
    {
        /// <summary>
        /// The post a wall notification names (GetPublication); null when it cannot be read.
        /// </summary>
        public static async Task<WallData> GetWallDataFromId(string id)
        {
            var (isSuccess, response, _) = await SessionManager.Instance.GetPublication(id);
            return isSuccess ? response?.Data : null;
        }
    }
}
