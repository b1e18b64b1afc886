// Stand-in for the Xam.Plugin popup menu package: shows its items as an action sheet on the anchor's page and reports the choice.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Xam.Plugin
{
    public class PopupMenu
    {
        public IEnumerable<string> ItemsSource { get; set; }

        public event Action<string> OnItemSelected;

        public async void ShowPopup(View anchor)
        {
            var items = (ItemsSource ?? Enumerable.Empty<string>()).ToArray();
            Element element = anchor;
            while (element != null && !(element is Page))
                element = element.Parent;
            var page = element as Page ?? Application.Current?.MainPage;
            if (page == null || items.Length == 0)
                return;
            var choice = await page.DisplayActionSheet(null, "Cancelar", null, items);
            if (choice != null && items.Contains(choice))
                OnItemSelected?.Invoke(choice);
        }
    }
}
