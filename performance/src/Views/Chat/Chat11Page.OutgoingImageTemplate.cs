/*
 * Builds in code the list cell for an outgoing image message: a five-column grid whose first row
 * holds a rounded bubble over an arrow image and whose second row holds the time. The bubble
 * stacks a clipped image with a loading spinner, the message text and a button shown only for one
 * content type. Text and image values bind to each item's binding context, while both commands
 * bind to the BindingContext of chat11Page. Colors and font styles come from FindResource, which
 * checks the page's resources before the application's.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace performance.Views.Chat
{
    public partial class Chat11Page : ContentPage
    {
        /// <summary>
        /// Looks in the page's own Resources first and falls back to the application dictionary; a
        /// key missing from both is not caught here, and callers cast the result, so a value of the
        /// wrong type throws at the cast.
        /// </summary>
        private object FindResource(string key)
        {
            // Resources can be null, so the null check keeps TryGetValue from being called on a
            // null dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Each call builds a new tree of views, so no view instance is shared between cells.
        /// </summary>
        private ViewCell CreateOutgoingImageCell()
        {
            // Five equal star columns let children be placed by column and span; the two Auto rows
            // size to the bubble and to the time label.
            var grid = new Grid
            {
                RowSpacing = 10,
                ColumnSpacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0, 10, 0, 10),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // The arrow is 25 wide and pinned to the right of the last column, while the bubble
            // leaves a 20-unit right margin, so about 20 units of arrow show beside the bubble.
            var arrow = new Image
            {
                Source = "outgoingarrow",
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(arrow, 0);
            Grid.SetColumn(arrow, 4);
            // Adding the arrow before the bubble puts the bubble on top where they overlap, hiding
            // the arrow's leftmost 5 units.
            grid.Children.Add(arrow);

            var bubble = new Frame
            {
                Margin = new Thickness(0, 0, 20, 0),
                Padding = new Thickness(10, 10, 10, 10),
                HasShadow = false,
                BackgroundColor = (Color)FindResource("OutgoingBackgroundColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 8f
            };
            Grid.SetColumn(bubble, 0);
            Grid.SetColumnSpan(bubble, 5);
            Grid.SetRow(bubble, 0);

            var content = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            // IsClippedToBounds cuts the image to the 8-unit rounded corners; silver shows behind
            // it until the image covers it.
            var imageFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = Color.Silver,
                CornerRadius = 8f,
                IsClippedToBounds = true,
                HeightRequest = 200,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false
            };

            // A one-cell grid lets the spinner sit centred on top of the image.
            var imageGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // The same placeholder is shown while loading and on failure; DownsampleToViewSize
            // decodes the picture at the view's size rather than at full resolution.
            var sharedImage = new CachedImage
            {
                StyleId = "sharedImage",
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                HeightRequest = 200,
                LoadingPlaceholder = ImageSource.FromFile("imageplaceholder"),
                ErrorPlaceholder = ImageSource.FromFile("imageplaceholder"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            sharedImage.SetBinding(CachedImage.SourceProperty, new Binding("Imagefile"));

            var imageTap = new TapGestureRecognizer();
            // The cell's context is the message item, so the command is read from chat11Page's
            // BindingContext instead; "." passes the whole tapped item as the parameter.
            imageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnTapOnImageCommand", source: chat11Page));
            imageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            sharedImage.GestureRecognizers.Add(imageTap);

            // While IsLoading is true the aspect switches to Fill so the placeholder is stretched;
            // when loading ends the trigger's setter is undone and AspectFill returns.
            var loadingTrigger = new Trigger(typeof(CachedImage))
            {
                Property = CachedImage.IsLoadingProperty,
                Value = true
            };
            loadingTrigger.Setters.Add(new Setter { Property = CachedImage.AspectProperty, Value = Aspect.Fill });
            sharedImage.Triggers.Add(loadingTrigger);
            imageGrid.Children.Add(sharedImage);

            // Setting BindingContext to the image makes "IsLoading" resolve against the
            // CachedImage rather than the message item, since an explicit context is not replaced
            // by the inherited one.
            var loadingIndicator = new ActivityIndicator
            {
                BindingContext = sharedImage,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Color = Color.White
            };
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));
            imageGrid.Children.Add(loadingIndicator);

            imageFrame.Content = imageGrid;
            content.Children.Add(imageFrame);

            var messageLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.White,
                FontSize = 13,
                Style = (Style)FindResource("PoppinsRegularFont"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Start
            };
            messageLabel.SetBinding(Label.TextProperty, new Binding("Message"));

            // Hides the label only when Message equals the empty string; a null Message does not
            // match "" and leaves the label visible with no text.
            var emptyMessageTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Message"),
                Value = ""
            };
            emptyMessageTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            messageLabel.Triggers.Add(emptyMessageTrigger);
            content.Children.Add(messageLabel);

            // Hidden by default; the DataTrigger below makes it visible only when ContentType
            // equals "WallPublish".
            var publicationButton = new Button
            {
                IsVisible = false,
                Text = "Ver publicación",
                TextColor = Color.White,
                Margin = new Thickness(0),
                Padding = new Thickness(15, 10, 15, 10),
                BackgroundColor = Color.Transparent,
                BorderWidth = 1,
                BorderColor = Color.White,
                FontSize = 13,
                Style = (Style)FindResource("PoppinsRegularFont"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            // Like the image tap, the command comes from chat11Page's BindingContext, and the
            // parameter is the item's WallPublicationId.
            publicationButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowWallPublicationCommand", source: chat11Page));
            publicationButton.SetBinding(Button.CommandParameterProperty, new Binding("WallPublicationId"));

            var wallPublishTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("ContentType"),
                Value = "WallPublish"
            };
            wallPublishTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            publicationButton.Triggers.Add(wallPublishTrigger);
            content.Children.Add(publicationButton);

            bubble.Content = content;
            grid.Children.Add(bubble);

            // Sits in row 1 across all five columns with end alignment, so the time lines up under
            // the bubble's right side.
            var timeLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = (Color)FindResource("OutgoingDateTimeColor"),
                FontSize = 13,
                Style = (Style)FindResource("SeravekRegularFont"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            timeLabel.SetBinding(Label.TextProperty, new Binding("Time"));
            Grid.SetRow(timeLabel, 1);
            Grid.SetColumn(timeLabel, 0);
            Grid.SetColumnSpan(timeLabel, 5);
            grid.Children.Add(timeLabel);

            // The grid becomes the cell's whole view; nothing else is added after this point.
            return new ViewCell { View = grid };
        }
    }
}
