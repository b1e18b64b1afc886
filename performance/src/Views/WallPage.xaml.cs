/*
 * Sets up a WallViewModel as the page's binding context and forwards appearance and editor-focus
 * events to it. It also builds an edit/delete popup for a publication's dots button. In the other
 * direction, the view model's FocusTextPublication event calls Focus on entryText. A chosen popup
 * item passes the tapped button's CommandParameter to the matching edit or delete command.
 */
using performance.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xam.Plugin;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WallPage : ContentPage
    {
        private List<string> _listItemsPopupMenu;
        public Action ShowPopupMenu;
        private PopupMenu _popupmenu;
        private Editor entryText;
        private StackLayout bottomView;
        private WallPage wallListPage;

        public WallPage()
		{
			InitializeComponent();
            Device.SetFlags (new [] {
                "CarouselView_Experimental",
                "Shapes_Experimental",
                "AppTheme_Experimental"
                });
            BindingContext = new WallViewModel();

            (BindingContext as WallViewModel).FocusTextPublication += Handle_FocusTextPublication;
            NavigationPage.SetHasNavigationBar(this, false);
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as WallViewModel).OnAppearing();
        }

        /// <summary>
        /// Clearing the selection keeps the tapped row from staying highlighted.
        /// </summary>
        void HandleItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }

        /// <summary>
        /// Null-conditionals skip the command when either the context or OnShowPublishCommand is
        /// null.
        /// </summary>
        void Handle_Focused(object sender, FocusEventArgs e)
        {
            (BindingContext as WallViewModel)?.OnShowPublishCommand?.Execute(null);
        }

        private void Handle_Clicked_OnDots(System.Object sender, System.EventArgs e)
        {
            var _ = sender as ImageButton;
            if (_popupmenu != null)
            {
                _popupmenu = null;
            }

            // A fresh menu is built on every click, so each one's handler holds the button that
            // opened it.
            _popupmenu = new PopupMenu();
            _popupmenu.ItemsSource = new List<string>
            {
                "Editar publicación",
                "Eliminar publicación",
            };
            _popupmenu.OnItemSelected += (item) =>
            {
                // Items are matched by their exact text, so any change to the labels above must be
                // mirrored in these comparisons.
                if (item == "Editar publicación")
                {
                    (BindingContext as WallViewModel).OnEditPublicationCommand.Execute(_.CommandParameter);
                }
                else if (item == "Eliminar publicación")
                {
                    (BindingContext as WallViewModel).OnDeletePublicationCommand.Execute(_.CommandParameter);
                }
            };
            _popupmenu.ShowPopup(_);
        }

        private void Handle_FocusTextPublication()
        {
            entryText.Focus();
        }

        // The two card builders (WallPage.PublicationTemplate and WallPage.RecognitionTemplate)
        // get the page and its resources from the loaders InitializeComponent sets up.
        private sealed partial class PublicationTemplateLoader
        {
            internal WallPage root;
            internal object[] parentValues;
        }

        private sealed partial class RecognitionTemplateLoader
        {
            internal WallPage root;
            internal object[] parentValues;
        }
    }
}
