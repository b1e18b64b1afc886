/*
 * Builds, in code, the list row for an incoming chat message that carries an image, and a small
 * set of chat state names. Each row is a Grid with five equal columns and two rows: the sender's
 * initial badge and an arrow, a rounded bubble holding sender name, cached image with a loading
 * spinner, optional text and a publication button, and a time line under it all. Colors and styles
 * come from FindResource, which checks the page's resources before the application's. The image
 * tap and the button reach their commands through listMessages' BindingContext, while every other
 * binding reads the message item the cell is bound to.
 */
using performance.ViewModels;
using System.Timers;
using performance.Models;
using Xamarin.Forms;
using Plugin.Media;
using performance.Services;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using FFImageLoading.Forms;

namespace performance.Views.Chat
{
    /// <summary>
    /// Because of nameof, each constant's value is its own identifier, so NoConnection is the
    /// string "NoConnection".
    /// </summary>
    public class ChatStates
    {
        public const string NoConnection = nameof(NoConnection);
        public const string IsLoading = nameof(IsLoading);
        public const string HaveData = nameof(HaveData);
    }
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// CreateContent runs the template's factory lambda again, so each call yields a brand-new
        /// ViewCell with its own controls.
        /// </summary>
        private object LoadIncomingImageTemplate() => CreateIncomingImageTemplate().CreateContent();

        /// <summary>
        /// Page-level resources win over application-level ones for the same key; the fallback
        /// reads the application dictionary without checking that the key exists, and the cast to T
        /// fails if the stored value has another type.
        /// </summary>
        private T FindResource<T>(string key)
        {
            object value;
            // The null check lets lookup still work when the page has no resource dictionary of
            // its own.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        private DataTemplate CreateIncomingImageTemplate()
        {
            // The factory runs once per cell created, so no control is shared between rows and
            // every resource is looked up again for each row.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowSpacing = 10d,
                    ColumnSpacing = 0d,
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d, 10d, 0d, 10d)
                };
                // Five star columns each take a fifth of the width, e.g. 80 units each on a
                // 400-unit row; column 0 holds the badge and columns 1 to 4 the bubble.
                for (int column = 0; column < 5; column++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Row 0 carries the badge and the bubble, row 1 the time, and both size to their
                // content.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Round badge with the sender's initial
                var letterLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 23d,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0d),
                    Style = FindResource<Style>("PoppinsRegularFont"),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                letterLabel.SetBinding(Label.TextProperty, "Letter");

                // A corner radius of 24.5, half of the 49-unit size, turns the square frame into a
                // circle.
                var letterFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    BackgroundColor = FindResource<Color>("RojoPrincipal"),
                    HeightRequest = 49d,
                    WidthRequest = 49d,
                    CornerRadius = 24.5f,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Content = letterLabel
                };
                Grid.SetRow(letterFrame, 0);
                // Spanning both rows keeps the badge in column 0 beside the bubble and beside the
                // time line.
                Grid.SetRowSpan(letterFrame, 2);
                Grid.SetColumn(letterFrame, 0);
                grid.Children.Add(letterFrame);

                // The -20 left margin pulls the arrow out of column 1 toward the badge; only its
                // rightmost 5 of 25 units stay inside column 1.
                var arrowImage = new Image
                {
                    Source = "incomingarrow",
                    Aspect = Aspect.AspectFill,
                    Margin = new Thickness(-20d, 0d, 0d, 0d),
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 25d,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(arrowImage, 0);
                Grid.SetColumn(arrowImage, 1);
                // Added before the bubble, so where the two overlap the bubble is drawn over the
                // arrow.
                grid.Children.Add(arrowImage);

                // Message bubble
                var bubbleLayout = new StackLayout
                {
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10d
                };

                var senderLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = FindResource<Color>("IncomingTextColor"),
                    FontSize = 15d,
                    FontAttributes = FontAttributes.Bold,
                    Style = FindResource<Style>("PoppinsSemiBoldFont"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    VerticalTextAlignment = TextAlignment.Start
                };
                senderLabel.SetBinding(Label.TextProperty, "SenderUserName");
                bubbleLayout.Children.Add(senderLabel);

                // DownsampleToViewSize decodes the picture at the view's size rather than full
                // resolution; the same placeholder shows both while loading and when loading
                // fails.
                var sharedImage = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true,
                    HeightRequest = 200d,
                    LoadingPlaceholder = "imageplaceholder",
                    ErrorPlaceholder = "imageplaceholder",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                sharedImage.SetBinding(CachedImage.SourceProperty, "Imagefile");

                var imageTap = new TapGestureRecognizer();
                // The binding source is listMessages, so the command comes from the list's
                // BindingContext, not from the message item; the "." path passes the whole message
                // item as the command parameter.
                imageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnTapOnImageCommand", source: listMessages));
                imageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                sharedImage.GestureRecognizers.Add(imageTap);

                // While IsLoading is true the image uses Fill instead of AspectFill; when loading
                // ends the trigger no longer applies and AspectFill returns.
                var loadingTrigger = new Trigger(typeof(CachedImage))
                {
                    Property = CachedImage.IsLoadingProperty,
                    Value = true
                };
                loadingTrigger.Setters.Add(new Setter { Property = CachedImage.AspectProperty, Value = Aspect.Fill });
                sharedImage.Triggers.Add(loadingTrigger);

                // The indicator's BindingContext is the image itself, so its "IsLoading" bindings
                // follow the image's loading state instead of a property on the message item.
                var imageIndicator = new ActivityIndicator
                {
                    BindingContext = sharedImage,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Color = Color.White
                };
                imageIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
                imageIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");

                // Both children sit in the single cell of this inner grid; the indicator, added
                // last, is drawn centered on top of the image.
                var imageGrid = new Grid
                {
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                imageGrid.Children.Add(sharedImage);
                imageGrid.Children.Add(imageIndicator);

                // IsClippedToBounds with radius 8 trims the image to the rounded corners, and the
                // 200-unit height matches the image's own height request.
                var imageFrame = new Frame
                {
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    BackgroundColor = Color.Silver,
                    CornerRadius = 8f,
                    IsClippedToBounds = true,
                    HeightRequest = 200d,
                    BorderColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HasShadow = false,
                    Content = imageGrid
                };
                bubbleLayout.Children.Add(imageFrame);

                var messageLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = FindResource<Color>("IncomingTextColor"),
                    FontSize = 15d,
                    Style = FindResource<Style>("PoppinsRegularFont"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Start
                };
                messageLabel.SetBinding(Label.TextProperty, "Message");
                // Hides the text label when Message is exactly the empty string, so an image sent
                // without text leaves no blank line in the bubble.
                var emptyMessageTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Message"),
                    Value = ""
                };
                emptyMessageTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                messageLabel.Triggers.Add(emptyMessageTrigger);
                bubbleLayout.Children.Add(messageLabel);

                // Hidden by default; the trigger below shows it only when the item's ContentType
                // equals "WallPublish".
                var publicationButton = new Button
                {
                    IsVisible = false,
                    Text = "Ver publicación",
                    TextColor = FindResource<Color>("IncomingTextColor"),
                    Margin = new Thickness(0d),
                    Padding = new Thickness(15d, 10d, 15d, 10d),
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1d,
                    BorderColor = FindResource<Color>("IncomingTextColor"),
                    FontSize = 13d,
                    Style = FindResource<Style>("PoppinsRegularFont"),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                // As with the image tap, the command is taken from listMessages' BindingContext,
                // while the parameter below is the item's WallPublicationId.
                publicationButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowWallPublicationCommand", source: listMessages));
                publicationButton.SetBinding(Button.CommandParameterProperty, "WallPublicationId");
                var wallPublishTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding("ContentType"),
                    Value = "WallPublish"
                };
                wallPublishTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                publicationButton.Triggers.Add(wallPublishTrigger);
                bubbleLayout.Children.Add(publicationButton);

                var bubbleFrame = new Frame
                {
                    Margin = new Thickness(0d, 0d, 0d, 0d),
                    Padding = new Thickness(10d, 10d, 10d, 10d),
                    HasShadow = false,
                    BackgroundColor = FindResource<Color>("IncomingBackgroundColor"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 8f,
                    Content = bubbleLayout
                };
                // Spanning columns 1 to 4 gives the bubble four fifths of the row, e.g. 320 of 400
                // units, next to the badge.
                Grid.SetColumn(bubbleFrame, 1);
                Grid.SetColumnSpan(bubbleFrame, 4);
                Grid.SetRow(bubbleFrame, 0);
                grid.Children.Add(bubbleFrame);

                // The time spans all five columns of row 1 and is right-aligned, so it sits under
                // the bubble's right edge whatever the bubble's height.
                var timeLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = FindResource<Color>("IncomingTextColor"),
                    FontSize = 13d,
                    Style = FindResource<Style>("SeravekRegularFont"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                timeLabel.SetBinding(Label.TextProperty, "Time");
                Grid.SetRow(timeLabel, 1);
                Grid.SetColumn(timeLabel, 0);
                Grid.SetColumnSpan(timeLabel, 5);
                grid.Children.Add(timeLabel);

                // Wrapping the grid in a ViewCell is what lets the template be used as a list row.
                return new ViewCell { View = grid };
            });
        }
    }
}
