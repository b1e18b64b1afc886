/*
 * Code-behind for a chat screen that builds a ChatViewModel from the given conversation and
 * scrolls the message list to its newest item whenever the view model or a refresh asks. Scroll
 * requests are always marshalled to the main thread before touching the list. Page appearing and
 * disappearing are passed on to the view model. On Android it restores the message entry's focus
 * across keyboard hide and show signals, and on iOS it publishes adjusted safe area insets as an
 * application resource.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using performance.ViewModels.Chat;
using System;
using System.Linq;
using performance.Models;
using performance.ViewModels;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace performance.Views.Chat
{
    public partial class ChatPage : ContentPage
    {
        public string ChatGroupId;
        /// <summary>
        /// Static, so shared by every ChatPage instance; remembers whether the message entry had
        /// focus when the keyboard last hid.
        /// </summary>
        private static bool _isWasFirstResponder;

        public ChatPage(UserConversation userConversation)
        {
            InitializeComponent();
            BindingContext = new ChatViewModel(userConversation);
            ChatGroupId = userConversation.Id;
            NavigationPage.SetHasNavigationBar(this, false);
            (BindingContext as ChatViewModel).NotifyScrollToBottom += Handle_NotifyScrollToBottom;
            PropertyChanged += ChatPage_PropertyChanged;

            if (Device.RuntimePlatform == Device.Android)
            {
                _isWasFirstResponder = false;
                // The keyboard focus subscription is made only on Android; iOS pages never
                // subscribe.
                SubcribeMessagerCenter();
            }
        }

        void Handle_Refreshing(object sender, EventArgs e)
        {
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
                // Takes the last message as the scroll target; an empty or null list leaves the
                // target null and nothing scrolls.
                var target = (BindingContext as ChatViewModel)?.ChannelMessageList?.LastOrDefault();
                if (target != null && listMessages != null)
                {
                    // Any exception from scrolling is swallowed below, so a failed scroll never
                    // reaches the caller.
                    listMessages?.ScrollTo(target, ScrollToPosition.End, animated);
                }
            }
            catch (Exception)
            {
            }
        }
        private void ChatPage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SafeAreaInsets")
            {
                var safeAreaInsets = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Trims 4 from the bottom inset, e.g. 34 becomes 30; insets of 4 or less are
                    // left as they are, so the value never goes negative.
                    if (safeAreaInsets.Bottom > 4)
                    {
                        safeAreaInsets.Bottom = safeAreaInsets.Bottom - 4;
                    }

                    // Stored under the "SafeAreaInsets" resource key, so layouts that read that
                    // resource get the trimmed value.
                    Application.Current.Resources["SafeAreaInsets"] = safeAreaInsets;
                }
            }
        }
        private void SubcribeMessagerCenter()
        {

            MessagingCenter.Subscribe<string>(this, "FocusKeyboardStatus", (sender) => {
                /// For Android OnFocus comletion
                if (sender == "show") // keyboard is about to show
                {

                    if (_isWasFirstResponder)
                    {
                        messageEntry.Focus();
                    }
                }
                else if (sender == "hide") // keyboard is about to hide
                {
                    if (messageEntry.IsFocused)
                    {
                        // Focus is dropped while the keyboard hides, and this flag makes the next
                        // "show" message put it back.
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
