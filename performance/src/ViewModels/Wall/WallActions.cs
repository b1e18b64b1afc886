using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using performance.Views;

namespace performance.ViewModels.Wall
{
    /// <summary>
    /// What the wall, the post detail and the single post pages do alike with a post.
    /// </summary>
    public static class WallActions
    {
        /// <summary>
        /// Likes the post while the user still can ("1"), otherwise takes the like back; the post
        /// changes only when the server accepts.
        /// </summary>
        public static async Task ToggleLike(WallData item)
        {
            if (item == null)
                return;

            bool like = item.PuedeDarLike != "0";
            var (isSuccess, _, _) = like
                ? await SessionManager.Instance.LikePost(AppMobileSettings.UserID, item.Id)
                : await SessionManager.Instance.DislikePost(AppMobileSettings.UserID, item.Id);
            if (!isSuccess)
                return;

            item.Likes += like ? 1 : -1;
            item.PuedeDarLike = like ? "0" : "1";
        }

        public static async Task<bool> AddComment(WallData item, string text)
        {
            if (item == null || string.IsNullOrWhiteSpace(text))
                return false;

            var (isSuccess, _, _) = await SessionManager.Instance.AddComment(AppMobileSettings.UserID, item.Id, text);
            if (isSuccess)
                item.NumeroComentarios++;
            return isSuccess;
        }

        public static async Task<bool> DeletePublication(WallData item)
        {
            if (item == null)
                return false;

            var (isSuccess, _, _) = await SessionManager.Instance.DeletePublication(item.Id);
            return isSuccess;
        }

        public static async Task Share(WallData item)
        {
            if (item != null)
                await NavigationPageHelper.Instance.PushAsync(new Views.Chat.SharePage(item), true);
        }

        public static async Task OpenImage(WallData item)
        {
            if (item?.HasImagePublication == true)
                await NavigationPageHelper.Instance.PushModalAsync(new ImageViewPage(item.ImagenPublicacion), true);
        }
    }
}
