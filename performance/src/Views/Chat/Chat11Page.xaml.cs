/*
 * Chat page that binds to a Chat11ViewModel, built from either a UserConversation or a bare user
 * id, and keeps the message list scrolled to its last item. Scrolling happens when the view model
 * raises NotifyScrollToBottom or the list refreshes, and each time it is posted to the main
 * thread. On iOS, safe-area changes are written into an app-wide resource. On Android,
 * "FocusKeyboardStatus" messages hide and restore focus on the message entry.
 */
#region

using System;
using System.Linq;
using Xamarin.Forms;
using performance.Models;
using performance.ViewModels;
using performance.ViewModels.Chat;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

#endregion

namespace performance.Views.Chat
{
    public partial class Chat11Page : ContentPage
    {
        public string ChatWithUser;

        public string ConversationId;

        /// <summary>
        /// Static, so every Chat11Page instance shares it. It is true when the entry had focus at
        /// the last "hide" message, and each Android construction resets it to false.
        /// </summary>
        private static bool _isWasFirstResponder;

        public Chat11Page(UserConversation userConversation)
        {
            InitializeComponent();
            // Must follow InitializeComponent, because LoadTemplates reads the XAML resource
            // dictionary and listMessages.
            LoadTemplates();
            ChatWithUser = userConversation.UserId;
            BindingContext = new Chat11ViewModel(userConversation);
            NavigationPage.SetHasNavigationBar(this, false);
            (BindingContext as Chat11ViewModel).NotifyScrollToBottom += Handle_NotifyScrollToBottom;
            PropertyChanged += Chat11Page_PropertyChanged;
            if (Device.RuntimePlatform == "Android")
            {
                _isWasFirstResponder = false;

                this.SubcribeMessagerCenter();
            }
        }

        public Chat11Page(string userid)
        {
            InitializeComponent();
            LoadTemplates();
            ChatWithUser = userid;
            BindingContext = new Chat11ViewModel(userid);
            NavigationPage.SetHasNavigationBar(this, false);
            (BindingContext as Chat11ViewModel).NotifyScrollToBottom += Handle_NotifyScrollToBottom;
            PropertyChanged += Chat11Page_PropertyChanged;
            if (Device.RuntimePlatform == "Android")
            {
                _isWasFirstResponder = false;

                this.SubcribeMessagerCenter();
            }
        }

        /// <summary>
        /// The XAML leaves these message templates and the day header empty; the cells are built in code.
        /// </summary>
        private void LoadTemplates()
        {
            // The incoming text template is not set here, so it keeps whatever the XAML resource
            // supplies.
            var selector = (ChatTemplateSelector)Resources["chatTemplateSelector"];
            selector.OutgoingMessageTemplate = CreateOutgoingMessageTemplate();
            selector.OutgoingImageTemplate = new DataTemplate(CreateOutgoingImageCell);
            selector.IncomingImageTemplate = new DataTemplate(new IncomingImageTemplateLoader(this).LoadDataTemplate);
            listMessages.GroupHeaderTemplate = new DataTemplate(CreateHeadingCell);
        }

        void Handle_Refreshing(object sender, EventArgs e)
        {
            // A refresh always scrolls without animation, unlike the view model's request, which
            // passes its own animated flag.
            Device.BeginInvokeOnMainThread(() =>
            {
                ScroolToEnd(false);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as BaseViewModel)?.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as BaseViewModel)?.OnDisappearing();
        }

        void Handle_NotifyScrollToBottom(bool animated)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ScroolToEnd(animated);
            });
        }

        private void ScroolToEnd(bool animated = false)
        {
            try
            {
                // Takes the last item of the last group. Enumerable.Last throws on an empty list
                // or an empty final group, and the catch below swallows that, so an empty chat
                // simply does not scroll.
                var lastMessage = (BindingContext as Chat11ViewModel)?.ChannelMessageList?.Last()?.Last();
                if (lastMessage != null && listMessages!=null)
                {
                    listMessages?.ScrollTo(lastMessage, ScrollToPosition.End, animated);
                }
            }
            catch (Exception exception)
            {
                // ignored
            }
        }

        private void Chat11Page_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SafeAreaInsets")
            {
                // The insets are read on every platform, but only iOS uses them.
                var inserts = Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
                if (Device.RuntimePlatform == "iOS")
                {
                    // Trims 4 from the bottom inset, for example 34 becomes 30. Values of 4 or
                    // less are left as they are, so the result never goes negative.
                    if (inserts.Bottom > 4)
                    {
                        inserts.Bottom -= 4;
                    }

                    // Publishes the adjusted insets under the application-wide "SafeAreaInsets"
                    // resource key, replacing any earlier value.
                    Application.Current.Resources["SafeAreaInsets"] = inserts;
                }
            }
        }

        private void SubcribeMessagerCenter()
        {
            // Subscribe
            MessagingCenter.Subscribe<string>(this, "FocusKeyboardStatus", (sender) =>
            {
                // Any message other than "show" or "hide" is ignored.
                if (sender == "show")
                {
                    // Refocuses only if the entry had focus when the keyboard was last hidden, so
                    // a "show" never steals focus on its own.
                    if (_isWasFirstResponder)
                        messageEntry.Focus();
                }
                else if (sender == "hide")
                {
                    // Records the focus state before unfocusing, so the next "show" can restore
                    // it.
                    if (messageEntry.IsFocused)
                    {
                        _isWasFirstResponder = true;
                        messageEntry.Unfocus();
                    }
                    else
                    {
                        _isWasFirstResponder = false;
                    }
                }
            });
        }
    }
}
