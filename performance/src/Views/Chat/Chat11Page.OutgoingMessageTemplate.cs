/*
 * Builds, in code, the row template for outgoing chat messages, producing one ViewCell per item.
 * Each row is a five-column, two-row grid: an arrow image in the last column, a rounded frame
 * spanning every column that holds the message text and a button, and a time label beneath. The
 * button is hidden unless the item's ContentType is "WallPublish". When shown, it runs the page
 * view model's command with the item's WallPublicationId. Colours and font styles are read from
 * application resources, which must exist when a row is created.
 */
using performance.Effects;
using performance.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Chat
{
    public partial class Chat11Page : ContentPage
    {
        /// <summary>
        /// The factory lambda runs once for each cell created, so every row gets its own grid and
        /// controls. Rows share only the resources they look up.
        /// </summary>
        private DataTemplate CreateOutgoingMessageTemplate() 
        {
            return new DataTemplate(() =>
            {
                var rootItemGrid = new Grid { RowSpacing = 10, ColumnSpacing = 0, Margin = new Thickness(0), Padding = new Thickness(0, 10, 0, 10) };

                // Five equal star columns split the row width evenly: a 500-wide row gives 100 per
                // column, so column 4 is the rightmost fifth.
                var columnDefinitionManyMediaOne = new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")};
                var columnDefinitionManyMediaTwo = new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")};
                var columnDefinitionManyMediaThree = new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")};
                var columnDefinitionManyMediaFour = new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")};
                var columnDefinitionManyMediaFive = new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")};

                rootItemGrid.ColumnDefinitions.Add(columnDefinitionManyMediaOne);
                rootItemGrid.ColumnDefinitions.Add(columnDefinitionManyMediaTwo);
                rootItemGrid.ColumnDefinitions.Add(columnDefinitionManyMediaThree);
                rootItemGrid.ColumnDefinitions.Add(columnDefinitionManyMediaFour);
                rootItemGrid.ColumnDefinitions.Add(columnDefinitionManyMediaFive);

                // Both rows are Auto, so each is as tall as its content. Row 0 holds the arrow and
                // the frame; row 1 holds the time.
                var rowDefinitionManyMediaOne = new RowDefinition() { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") };
                var rowDefinitionManyMediaTwo = new RowDefinition() { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") };

                rootItemGrid.RowDefinitions.Add(rowDefinitionManyMediaOne);
                rootItemGrid.RowDefinitions.Add(rowDefinitionManyMediaTwo);

                // The arrow is added before the frame, so the frame draws over it. The frame stops
                // 20 short of the right edge and the 25-wide arrow sits at that edge, so 5 units
                // overlap.
                var arrowImage = new Image { Source = "outgoingarrow", Aspect = Aspect.AspectFill, Margin = new Thickness(0), BackgroundColor = Color.Transparent, WidthRequest = 25, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };
                Grid.SetRow(arrowImage, 0);
                Grid.SetColumn(arrowImage, 4);

                rootItemGrid.Children.Add(arrowImage);

                // Resources are cast directly. A missing key throws when the row is created, and
                // so does a value of the wrong type.
                var mediaFrame = new Frame { Margin = new Thickness(0, 0, 20, 0), Padding = new Thickness(10, 10, 10, 10), BackgroundColor = (Color)Application.Current.Resources["OutgoingBackgroundColor"], HasShadow = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, CornerRadius = 8 };
                Grid.SetColumn(mediaFrame, 0);
                Grid.SetColumnSpan(mediaFrame, 5);
                Grid.SetRow(mediaFrame, 0);
                var mediaFrameStackLayout = new StackLayout { Margin = new Thickness(0), Padding = new Thickness(0), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical };
                var messageLabel = new Label { LineBreakMode = LineBreakMode.WordWrap, TextColor = Color.White, FontSize = 13, Style = (Style)Application.Current.Resources["PoppinsRegularFont"], HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Start };
                messageLabel.SetBinding(Label.TextProperty, "Message");
                // The button starts hidden. The DataTrigger makes it visible while the item's
                // ContentType equals "WallPublish" and hides it again when that stops being true.
                var openWallButton = new Button { IsVisible = false,Text = "Ver publicación", TextColor = Color.White, Margin = new Thickness(0), Padding = new Thickness(15, 10, 15, 10), BackgroundColor = Color.Transparent, BorderWidth = 1, BorderColor = Color.White, FontSize = 13 , Style = (Style)Application.Current.Resources["PoppinsRegularFont"], HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, Triggers=
                    {
                        new DataTrigger(typeof(Button))
                        {
                            Binding = new Binding("ContentType"),Value ="WallPublish",
                            Setters =
                            {
                                new Setter { Property = Button.IsVisibleProperty, Value = true },
                            }
                        }
                    }
                };
                // The source is the page, so the command comes from the page's BindingContext
                // rather than from the row's message item.
                openWallButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowWallPublicationCommand", source: this));
                // This binding has no source, so it reads WallPublicationId from the row's item
                // and passes it to the command.
                openWallButton.SetBinding(Button.CommandParameterProperty, "WallPublicationId");
                mediaFrameStackLayout.Children.Add(messageLabel);
                mediaFrameStackLayout.Children.Add(openWallButton);

                mediaFrame.Content = mediaFrameStackLayout;

                rootItemGrid.Children.Add(mediaFrame);

                // The time label spans all five columns of row 1, and its text is right-aligned
                // under the bubble.
                var timeLabel = new Label { LineBreakMode = LineBreakMode.WordWrap, TextColor = (Color)Application.Current.Resources["OutgoingDateTimeColor"], FontSize = 13, Style = (Style)Application.Current.Resources["SeravekRegularFont"], HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.End, VerticalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Center };
                Grid.SetRow(timeLabel, 1);
                Grid.SetColumn(timeLabel, 0);
                Grid.SetColumnSpan(timeLabel, 5);
                timeLabel.SetBinding(Label.TextProperty, "Time");

                rootItemGrid.Children.Add(timeLabel);

                // The grid is wrapped in a ViewCell because the template has to yield a cell, not
                // a bare view.
                return new ViewCell { View = rootItemGrid };
            });
        }
    }
}
