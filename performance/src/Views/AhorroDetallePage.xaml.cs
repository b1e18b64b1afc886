/*
 * Shows a popup listing saving detail items sorted by their Orden value, with the page itself as
 * the binding source. The list is sorted in the constructor before InitializeComponent, so the
 * markup binds to the ordered copy. Both the tap handler and the close command dismiss the popup
 * by queueing its removal on the main thread. The subscribe command opens a link taken from its
 * string parameter.
 */
using Plugin.Settings;
using performance.Helpers;
using performance.Models;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace performance.Views
{
    public partial class AhorroDetallePage : PopupPage
    {
        private CommandExtended _onCloseCommand;
        private Command _onSubscribeCommand;
        private List<SavingDetailsDataItem> _list;
      

        public AhorroDetallePage(List<SavingDetailsDataItem> list)
        {
            // A null list stays null instead of throwing, and sorting builds a new list, so the
            // caller's list keeps its order.
            List = list?.OrderBy(n=>n.Orden)?.ToList();

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // With the page as its own binding context, the markup reaches List and both commands
            // directly.
            BindingContext = this;

        }

        public List<SavingDetailsDataItem> List
        {
            get
            {
                return _list;
            }
            set
            {
                // Notifies only when a different list instance is assigned, so changing items
                // inside the same list sends no notification.
                if (_list != value)
                {
                    _list = value;
                    OnPropertyChanged(nameof(List));
                }
            }
        }

        /// <summary>
        /// The carousel's current offer.
        /// </summary>
        public int Position { get; set; }

        void Handle_Tapped(object sender, System.EventArgs e)
        {

            Device.BeginInvokeOnMainThread(async () =>
            {
                await App.AppNavigation.RemovePopupPageAsync(this);
            });
        }

        public Command OnSubscribeCommand
        {
            get
            {
                // Created on first read and reused after that; the command passes its binding
                // parameter to the handler as a string.
                return _onSubscribeCommand
                    ?? (_onSubscribeCommand = new Command<string>(ExecuteOnSubsribeCommand));
            }
        }

        public CommandExtended OnCloseCommand
        {
            get
            {
                return _onCloseCommand
                    ?? (_onCloseCommand = new CommandExtended(ExecuteOnCloseCommand));
            }
        }

        private async Task ExecuteOnCloseCommand()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await App.AppNavigation.RemovePopupPageAsync(this);
            });
        }
        void ExecuteOnSubsribeCommand(string url)
        {
            // Only well-formed absolute URLs are opened, while relative, empty or null strings are
            // silently ignored.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
                Device.OpenUri(uri);
        }
}

}
