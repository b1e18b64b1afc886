/*
 * Builds, entirely in code, the ViewCell for an incoming chat message that carries a picture. The
 * cell is a five-column, two-row grid: the sender's avatar (a letter badge or a circular photo)
 * sits in the first column, an arrow and a rounded bubble span the other four, and a time row runs
 * underneath. The loader keeps the owning page for two jobs: resource lookups try the page's
 * dictionary before the application's, and command bindings reach the page's BindingContext
 * instead of the message item. Each call to LoadDataTemplate builds a fresh view tree with its own
 * converters and triggers, so no state is shared between cells.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using performance.Converters;
using performance.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Chat
{
    public partial class Chat11Page : ContentPage
    {
        /// <summary>
        /// Builds, in code, the cell layout for one incoming picture message. Bindings without an
        /// explicit source resolve against the message item set as the cell's BindingContext;
        /// command bindings reach back to the page instead.
        /// </summary>
        private sealed class IncomingImageTemplateLoader
        {
            /// <summary>
            /// Serves as the first place to look up resources and as the explicit binding source
            /// for the tap and button commands; FindResource also tolerates a null value here.
            /// </summary>
            private readonly Chat11Page page;

            public IncomingImageTemplateLoader(Chat11Page page)
            {
                this.page = page;
            }

            /// <summary>
            /// Looks in the page's resources first and falls back to Application.Current.Resources,
            /// so a page entry shadows an application entry with the same key; callers cast the
            /// result, so a value of the wrong type fails at that cast.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                // TryGetValue keeps a key that is absent on the page from throwing, letting the
                // lookup fall through to the application dictionary.
                if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Assembles the views from the inside out and attaches each finished subtree to its
            /// parent, then returns the completed ViewCell typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var grid = new Grid
                {
                    RowSpacing = 10,
                    ColumnSpacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0, 10, 0, 10)
                };
                // Five equal star columns with zero column spacing and no horizontal padding split
                // the full width evenly: at 375 units wide each column is 75, so the avatar gets
                // 75 and the bubble's four columns get 300.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Both rows are Auto: row 0 takes the height of the bubble or avatar, row 1 the
                // height of the time label, with RowSpacing 10 between them.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // A corner radius of 24.5 is half of the 49-unit size, which turns the frame into
                // a circle.
                var letterFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BackgroundColor = (Color)FindResource("RojoPrincipal"),
                    HeightRequest = 49,
                    WidthRequest = 49,
                    CornerRadius = 24.5f,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                // The badge binds HasProfileImage through BoolInverseConverter, while the photo
                // below binds the same property directly, so the two show in opposite cases in the
                // same grid slot.
                letterFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasProfileImage", converter: new BoolInverseConverter()));
                Grid.SetRow(letterFrame, 0);
                Grid.SetRowSpan(letterFrame, 2);
                Grid.SetColumn(letterFrame, 0);

                var letterLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 23,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0),
                    Style = (Style)FindResource("PoppinsRegularFont"),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                letterLabel.SetBinding(Label.TextProperty, "Letter");
                letterFrame.Content = letterLabel;
                grid.Children.Add(letterFrame);

                var userImage = new CachedImage
                {
                    WidthRequest = 49,
                    HeightRequest = 49,
                    Aspect = Aspect.AspectFit,
                    LoadingPlaceholder = "foto",
                    ErrorPlaceholder = "foto",
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start
                };
                userImage.SetBinding(VisualElement.IsVisibleProperty, "HasProfileImage");
                userImage.SetBinding(CachedImage.SourceProperty, "UserImage");
                Grid.SetRow(userImage, 0);
                Grid.SetRowSpan(userImage, 2);
                Grid.SetColumn(userImage, 0);
                userImage.Transformations.Add(new CircleTransformation());
                // When the converted UserImage value matches "False", this trigger replaces the
                // bound Source with the "foto" image; the string-to-ImageSource conversion is
                // Xamarin.Forms' implicit file-source operator.
                userImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("UserImage", converter: new StringContentToBoolConverter()),
                    Value = "False",
                    Setters = { new Setter { Property = CachedImage.SourceProperty, Value = (ImageSource)"foto" } }
                });
                grid.Children.Add(userImage);

                // The -20 left margin pulls the 25-wide arrow back across the column edge, so 20
                // units lie in column 0 and 5 in column 1. Because the bubble is added to the grid
                // later, it draws on top of those last 5 units.
                var arrow = new Image
                {
                    Source = "incomingarrow",
                    Aspect = Aspect.AspectFill,
                    Margin = new Thickness(-20, 0, 0, 0),
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 25,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(arrow, 0);
                Grid.SetColumn(arrow, 1);
                grid.Children.Add(arrow);

                // The bubble occupies columns 1 to 4 of row 0 only, which leaves row 1 free for
                // the time label.
                var bubble = new Frame
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(10, 10, 10, 10),
                    HasShadow = false,
                    BackgroundColor = (Color)FindResource("IncomingBackgroundColor"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 8f
                };
                Grid.SetColumn(bubble, 1);
                Grid.SetColumnSpan(bubble, 4);
                Grid.SetRow(bubble, 0);

                var content = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10
                };

                // IsClippedToBounds combined with the 8-unit corner radius crops the picture to
                // rounded corners, and the silver background shows wherever no image pixels cover
                // it.
                var imageFrame = new Frame
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Silver,
                    CornerRadius = 8f,
                    IsClippedToBounds = true,
                    WidthRequest = 200,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false
                };

                var imageGrid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // DownsampleToViewSize decodes the picture at roughly the 200-unit view height
                // rather than its full resolution.
                var sharedImage = new CachedImage
                {
                    StyleId = "sharedImage",
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true,
                    HeightRequest = 200,
                    LoadingPlaceholder = "imageplaceholder",
                    ErrorPlaceholder = "imageplaceholder",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                sharedImage.SetBinding(CachedImage.SourceProperty, "Imagefile");

                var imageTap = new TapGestureRecognizer();
                // The command path starts at the page, so it resolves to OnTapOnImageCommand on
                // the page's view model instead of the message. The "." parameter below passes the
                // whole message item to that command.
                imageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnTapOnImageCommand", source: page));
                imageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                sharedImage.GestureRecognizers.Add(imageTap);

                // While IsLoading is true, Aspect is switched to Fill so the placeholder stretches
                // over the frame; once loading ends, the trigger restores AspectFill.
                sharedImage.Triggers.Add(new Trigger(typeof(CachedImage))
                {
                    Property = CachedImage.IsLoadingProperty,
                    Value = true,
                    Setters = { new Setter { Property = CachedImage.AspectProperty, Value = Aspect.Fill } }
                });
                imageGrid.Children.Add(sharedImage);

                // Assigning BindingContext directly makes IsLoading below bind to sharedImage's
                // own property instead of the message item. Added after the image in the same grid
                // cell, the spinner is drawn centred on top of it.
                var loadingIndicator = new ActivityIndicator
                {
                    BindingContext = sharedImage,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Color = Color.White
                };
                loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
                loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
                imageGrid.Children.Add(loadingIndicator);

                imageFrame.Content = imageGrid;
                content.Children.Add(imageFrame);

                var messageLabel = new Label
                {
                    IsVisible = true,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = (Color)FindResource("IncomingTextColor"),
                    FontSize = 15,
                    Style = (Style)FindResource("PoppinsRegularFont"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Start
                };
                messageLabel.SetBinding(Label.TextProperty, "Message");
                // Only an exact empty string hides the label; any other value, null included,
                // leaves it visible.
                messageLabel.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Message"),
                    Value = "",
                    Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
                });
                content.Children.Add(messageLabel);

                // The button starts hidden. The DataTrigger shows it only when ContentType equals
                // "WallPublish", and clicking sends WallPublicationId to
                // ShowWallPublicationCommand on the page's view model. EndAndExpand pushes it to
                // the bottom-right of the stack.
                var showPublicationButton = new Button
                {
                    IsVisible = false,
                    Text = "Ver publicación",
                    TextColor = (Color)FindResource("IncomingTextColor"),
                    Margin = new Thickness(0),
                    Padding = new Thickness(15, 10, 15, 10),
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    BorderColor = (Color)FindResource("IncomingTextColor"),
                    FontSize = 13,
                    Style = (Style)FindResource("PoppinsRegularFont"),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                showPublicationButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowWallPublicationCommand", source: page));
                showPublicationButton.SetBinding(Button.CommandParameterProperty, "WallPublicationId");
                showPublicationButton.Triggers.Add(new DataTrigger(typeof(Button))
                {
                    Binding = new Binding("ContentType"),
                    Value = "WallPublish",
                    Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
                });
                content.Children.Add(showPublicationButton);

                bubble.Content = content;
                grid.Children.Add(bubble);

                // Spanning all five columns of row 1 means this label shares column 0 with the
                // avatar, which covers both rows; end alignment places the time under the bubble's
                // right edge.
                var timeLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = (Color)FindResource("IncomingTextColor"),
                    FontSize = 13,
                    Style = (Style)FindResource("SeravekRegularFont"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(timeLabel, 1);
                Grid.SetColumn(timeLabel, 0);
                Grid.SetColumnSpan(timeLabel, 5);
                timeLabel.SetBinding(Label.TextProperty, "Time");
                grid.Children.Add(timeLabel);

                // Nothing here sets the cell's BindingContext, so every path binding without an
                // explicit source stays unresolved until one is assigned.
                cell.View = grid;
                return cell;
            }
        }
    }
}
