/*
 * Shows one wall post with its comment list and a comment entry, with the navigation bar hidden.
 * The constructor builds a WallDetailViewModel from the post and subscribes to its
 * scroll-to-bottom and focus events, so the view model can move the list and the entry. Scroll
 * requests are sent to the main thread first. The dots button opens a popup menu whose choice runs
 * the view model's edit or delete command with that button's CommandParameter. On iOS, the page's
 * safe-area insets are copied into application resources.
 */
using Newtonsoft.Json;
using performance.Models;
using performance.ViewModels.Wall;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xam.Plugin;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Wall
{
    public partial class WallDetailPage : ContentPage
    {
        bool _showKeyboard;
        List<string> _listItemsPopupMenu;
        public Action ShowPopupMenu;
        PopupMenu _popupmenu;
        
        public WallDetailPage(WallData data, bool showKeyboard = false, Action<WallData> deleteFromList = null)
        {
            InitializeComponent();
            // The loader receives this page as a parent value, so comment templates can reach it.
            CommentsListView.ItemTemplate = new DataTemplate(new CommentTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate);

            _showKeyboard = showKeyboard;

            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = new WallDetailViewModel(data, showKeyboard, deleteFromList);
            this.PropertyChanged += WallDetailPage_PropertyChanged;
            (BindingContext as WallDetailViewModel).NotifyScrollToBottom += Handle_NotifyScrollToBottom;
            (BindingContext as WallDetailViewModel).SetFocusCommentEntry += Handle_SetFocusCommentEntry;
        }

        private void WallDetailPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SafeAreaInsets")
            {
                var safeAreInserts = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(this.On<Xamarin.Forms.PlatformConfiguration.iOS>());
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // A bottom inset above 4 is reduced by 4, for example 34 becomes 30. Values of
                    // 4 or less are kept unchanged. The result goes into app-wide resources, where
                    // any page can read it.
                    if (safeAreInserts.Bottom > 4)
                        safeAreInserts.Bottom = safeAreInserts.Bottom - 4;

                    Application.Current.Resources["SafeAreaInsets"] = safeAreInserts;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void Handle_NotifyScrollToBottom(bool animated)
        {
            // The view model may raise this event off the UI thread, and ScrollTo must run on the
            // main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                ScroolToEnd(animated);
            });
        }

        private void Handle_SetFocusCommentEntry()
        {
            CommentEntry.Focus();
        }

        private void ScroolToEnd(bool animated = false)
        {
            try
            {
                // A null view model or list gives null, so there is no scroll. Last() on an empty
                // list throws, and the catch below then skips the scroll.
                var lastComment = (BindingContext as WallDetailViewModel)?.CommentsList?.Last();
                if (lastComment != null)
                    CommentsListView?.ScrollTo(lastComment, ScrollToPosition.End, animated);
            }
            catch (Exception)
            {
            }
        }


        void Handle_Clicked_OnDots(object sender, EventArgs e)
        {
            var imageButton = sender as ImageButton;

            if (_popupmenu != null)
            {
                _popupmenu = null;
            }

            // A new menu is built on each tap, and its handler captures this tap's button.
            _popupmenu = new PopupMenu();
            _popupmenu.ItemsSource = new List<string>() { "Editar publicación", "Eliminar publicación" };
            _popupmenu.OnItemSelected += (item) =>
            {
                // The selection is matched by its display text, so these strings must equal the
                // ItemsSource entries exactly.
                if (item == "Editar publicación")
                {
                    (BindingContext as WallDetailViewModel).OnEditPublicationCommand.Execute(imageButton.CommandParameter);
                }
                else if (item == "Eliminar publicación")
                {
                    (BindingContext as WallDetailViewModel).OnDeletePublicationCommand.Execute(imageButton.CommandParameter);
                }
            };

            _popupmenu.ShowPopup(imageButton);
        }
    }
}
