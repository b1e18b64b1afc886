/*
 * Shows a tags page without a navigation bar and hands the caller's callback to a TagsViewModel,
 * which becomes the page's binding context.
 */
using Xamarin.Forms;
using performance.ViewModels.Wall;
using System;
using System.Collections.Generic;
using performance.ViewModels.Chat;

namespace performance.Views.Wall
{
    public partial class TagsPage : ContentPage
    {
        public TagsPage(Action<List<ShareItem>> callbackTags)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // The page keeps no reference of its own to the callback.
            BindingContext = new TagsViewModel(callbackTags);
        }
    }
}
