// Stand-in for the Rg.Plugins.Popup package: pushing and removing popup pages on a navigation's modal stack.
using Rg.Plugins.Popup.Pages;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return navigation.PushModalAsync(page, animate);
        }

        public static async Task PopAllPopupAsync(this INavigation navigation, bool animate = true)
        {
            foreach (var page in navigation.ModalStack.OfType<PopupPage>().Reverse().ToList())
                await navigation.RemovePopupPageAsync(page, animate);
        }

        // INavigation can only pop the top modal page, so the pages above this one are popped and pushed back.
        public static async Task RemovePopupPageAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            var index = navigation.ModalStack.ToList().IndexOf(page);
            if (index < 0)
                return;
            var above = new List<Page>();
            while (navigation.ModalStack.Count > index + 1)
                above.Insert(0, await navigation.PopModalAsync(false));
            await navigation.PopModalAsync(animate);
            foreach (var p in above)
                await navigation.PushModalAsync(p, false);
        }
    }
}
