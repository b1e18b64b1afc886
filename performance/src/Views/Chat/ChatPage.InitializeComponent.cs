/*
 * Builds the chat page in code as a four-row grid: header, message list, input bar and a footer
 * that hides while the entry has focus. Controls bind by name to view-model properties and
 * commands. The four message templates feed a ChatTemplateSelector and are stored in the page
 * resources. listMessages is registered in a name scope so cells can find it.
 */
using performance.Effects;
using System.Collections.Generic;
using Xamarin.Forms;

namespace performance.Views.Chat {
    public partial class ChatPage : ContentPage {
        private ChatPage chatPage;
        private Grid mainGrid;
        private ListView listMessages;
        private Entry messageEntry;

        public ChatPage() {
            InitializeComponent();
        }

        private object GetStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            // Page resources win over application resources; a key found in neither yields null,
            // so the casts to Color at call sites throw for a missing color key.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Builds the whole view in code.
        /// </summary>
        private void InitializeComponent() {
            chatPage = this;

            var outgoingMessageTemplate = new DataTemplate(LoadOutgoingMessageTemplate);
            var outgoingImageTemplate = new DataTemplate(LoadOutgoingImageTemplate);
            var incomingMessageTemplate = new DataTemplate(LoadIncomingMessageTemplate);
            var incomingImageTemplate = new DataTemplate(LoadIncomingImageTemplate);
            var chatTemplateSelector = new ChatTemplateSelector {
                OutgoingMessageTemplate = outgoingMessageTemplate,
                OutgoingImageTemplate = outgoingImageTemplate,
                IncomingMessageTemplate = incomingMessageTemplate,
                IncomingImageTemplate = incomingImageTemplate
            };
            Resources = new ResourceDictionary {
                { "OutgoingMessageTemplate", outgoingMessageTemplate },
                { "OutgoingImageTemplate", outgoingImageTemplate },
                { "IncomingMessageTemplate", incomingMessageTemplate },
                { "IncomingImageTemplate", incomingImageTemplate },
                { "chatTemplateSelector", chatTemplateSelector }
            };

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, false);
            SetDynamicResource(BackgroundColorProperty, "NavigationBarColor");
            Effects.Add(new SafeAreaPageEffect());

            mainGrid = new Grid {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(50) },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(75) },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            mainGrid.Effects.Add(new KeyboardGridEffect());
            mainGrid.Effects.Add(new SafeAreaLayoutEffect());

            // Header
            var headerGrid = new Grid {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                BackgroundColor = (Color)GetStaticResource("NavigationBarColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(headerGrid, 0);

            var backLayout = new StackLayout {
                Style = (Style)GetStaticResource("BackArrowLayout")
            };
            backLayout.SetBinding(IsVisibleProperty, "ShowBackButton");
            Grid.SetColumn(backLayout, 0);
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnBackCommand");
            backLayout.GestureRecognizers.Add(backTap);
            var backButton = new ImageButton {
                Style = (Style)GetStaticResource("BackArrowImageButton")
            };
            backButton.SetBinding(ImageButton.CommandProperty, "OnBackCommand");
            backLayout.Children.Add(backButton);
            headerGrid.Children.Add(backLayout);

            var titleLabel = new Label {
                TextColor = Color.White,
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)GetStaticResource("PoppinsRegularFont")
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(BindingContextProperty, "Conversation");
            titleLabel.SetBinding(Label.TextProperty, "Nombre");
            headerGrid.Children.Add(titleLabel);

            var groupMembersGrid = new Grid {
                HeightRequest = 50,
                WidthRequest = 50,
                Margin = new Thickness(0),
                Padding = new Thickness(0, 10, 0, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(groupMembersGrid, 2);
            var groupMembersButton = new ImageButton {
                Source = "grupchaticon",
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            groupMembersButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.OnGroupMembers", source: mainGrid));
            groupMembersGrid.Children.Add(groupMembersButton);
            headerGrid.Children.Add(groupMembersGrid);

            mainGrid.Children.Add(headerGrid);

            // Messages
            listMessages = new ListView(ListViewCachingStrategy.RecycleElement) {
                Margin = new Thickness(16, 0, 16, 0),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                IsPullToRefreshEnabled = true,
                ItemTemplate = chatTemplateSelector
            };
            Grid.SetRow(listMessages, 1);
            listMessages.SetBinding(ListView.ItemsSourceProperty, "ChannelMessageList");
            listMessages.SetBinding(ListView.SelectedItemProperty, "SelectedItem", BindingMode.TwoWay);
            listMessages.SetBinding(ListView.RefreshCommandProperty, "RefreshMessagesCommand");
            listMessages.SetBinding(ListView.IsRefreshingProperty, "IsMessagesRefreshing");
            mainGrid.Children.Add(listMessages);
            // The cells look listMessages up by name through the page (OutgoingImageTemplateLoader).
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("listMessages", listMessages);

            // Input bar
            var inputGrid = new Grid {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = (Color)GetStaticResource("OrangeChat2"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(58) }
                }
            };
            Grid.SetRow(inputGrid, 2);

            var entryFrame = new Frame {
                HasShadow = false,
                CornerRadius = 15f,
                HeightRequest = 45,
                Margin = new Thickness(8, 15, 0, 15),
                Padding = new Thickness(0),
                BorderColor = (Color)GetStaticResource("RojoPrincipal"),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(entryFrame, 0);

            var entryGrid = new Grid {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(35) },
                    new ColumnDefinition { Width = new GridLength(38) }
                }
            };

            messageEntry = new Entry {
                Margin = new Thickness(0),
                TextColor = (Color)GetStaticResource("OrangeMenu"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)GetStaticResource("PoppinsRegularFont"),
                FontSize = 15,
                Keyboard = Keyboard.Chat,
                Placeholder = "Escribe un mensaje",
                PlaceholderColor = (Color)GetStaticResource("OrangeMenu")
            };
            Grid.SetColumn(messageEntry, 0);
            messageEntry.SetBinding(Entry.TextProperty, "MessageText");
            messageEntry.Effects.Add(new BorderlessEntryEffect());
            messageEntry.Effects.Add(new KeyboardKeepOpenEntryEffect());
            var entryMargin = new OnPlatform<Thickness>();
            entryMargin.Platforms.Add(new On {
                Platform = new List<string> { "iOS" },
                Value = new Thickness(7, 0, 0, 0)
            });
            entryMargin.Platforms.Add(new On {
                Platform = new List<string> { "Android", "WinPhone", "Windows" },
                Value = new Thickness(7, 0, 0, 0)
            });
            messageEntry.Margin = entryMargin;
            entryGrid.Children.Add(messageEntry);

            var pickPictureButton = new ImageButton {
                Margin = new Thickness(0),
                Padding = new Thickness(5, 10, 5, 10),
                Source = "imageIconGroup",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = 45,
                WidthRequest = 35
            };
            Grid.SetColumn(pickPictureButton, 1);
            pickPictureButton.SetBinding(ImageButton.CommandProperty, "OnPickPictureCommand");
            entryGrid.Children.Add(pickPictureButton);

            var takePictureButton = new ImageButton {
                Margin = new Thickness(0),
                Padding = new Thickness(5, 10, 8, 10),
                Source = "pictureIcon",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = 45,
                WidthRequest = 38
            };
            Grid.SetColumn(takePictureButton, 2);
            takePictureButton.SetBinding(ImageButton.CommandProperty, "OnTakePictureCommand");
            entryGrid.Children.Add(takePictureButton);

            entryFrame.Content = entryGrid;
            inputGrid.Children.Add(entryFrame);

            var sendGrid = new Grid {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(sendGrid, 1);
            var sendTap = new TapGestureRecognizer();
            sendTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnSendChannelMessage");
            sendGrid.GestureRecognizers.Add(sendTap);
            var sendButton = new ImageButton {
                Margin = new Thickness(0),
                Padding = new Thickness(5, 15, 8, 15),
                Source = "sendicon",
                HeightRequest = 75,
                WidthRequest = 58,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            sendButton.SetBinding(ImageButton.CommandProperty, "OnSendChannelMessage");
            sendGrid.Children.Add(sendButton);
            inputGrid.Children.Add(sendGrid);

            mainGrid.Children.Add(inputGrid);

            // Footer
            var footerLayout = new StackLayout {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(footerLayout, 3);
            var hideWhileTyping = new DataTrigger(typeof(StackLayout)) {
                Binding = new Binding("IsFocused", source: messageEntry),
                Value = true
            };
            hideWhileTyping.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
            footerLayout.Triggers.Add(hideWhileTyping);

            var homeButton = new ImageButton {
                Source = "logoherdez",
                HeightRequest = 41,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(0, 7.2, 0, 1.5),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            homeButton.SetBinding(ImageButton.CommandProperty, "OnHomeCommand");
            footerLayout.Children.Add(homeButton);

            mainGrid.Children.Add(footerLayout);

            Content = mainGrid;
        }
    }
}
