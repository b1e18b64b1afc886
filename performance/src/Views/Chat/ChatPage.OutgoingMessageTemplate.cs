/*
 * Builds, in code, the list cell that shows one outgoing chat message. Each cell is a two-row,
 * five-column grid. The first row holds an arrow image under a rounded bubble, which contains the
 * message text and a button that is shown only for wall-publication messages. The second row holds
 * the time. Text, visibility and the command parameter bind to the message item, while the
 * button's command comes from the BindingContext of listMessages. Colors and styles are looked up
 * through FindResource, which checks the page before the application.
 */
using performance.Helpers;
using performance.Models;
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Chat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// Builds a new template on every call and creates one cell from it, returned as a ViewCell
        /// typed as object.
        /// </summary>
        private object LoadOutgoingMessageTemplate() => CreateOutgoingMessageTemplate().CreateContent();

        private DataTemplate CreateOutgoingMessageTemplate()
        {
            // The factory runs once per created cell, so each cell gets its own grid, labels and
            // button rather than sharing controls.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowSpacing = 10,
                    ColumnSpacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0, 10, 0, 10)
                };
                // Five equal star columns split the width evenly, so 300 units gives 60 per
                // column. The arrow sits in the last column, while the bubble and time span all
                // five.
                for (int column = 0; column < 5; column++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Added to the grid before the bubble, so where the two overlap the bubble is
                // drawn on top of the arrow.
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
                grid.Children.Add(arrow);

                // The 20-unit right margin leaves most of the 25-wide arrow visible at the grid's
                // right edge, so it reads as the bubble's tail. The cast expects the resource to
                // be a Color.
                var bubble = new Frame
                {
                    Margin = new Thickness(0, 0, 20, 0),
                    Padding = new Thickness(10, 10, 10, 10),
                    HasShadow = false,
                    BackgroundColor = (Color)FindResource("OutgoingBackgroundColor"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 8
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
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10
                };

                var message = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.White,
                    FontSize = 15,
                    Style = (Style)FindResource("PoppinsRegularFont"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Start
                };
                // Binds to the current message item's Message property.
                message.SetBinding(Label.TextProperty, "Message");
                content.Children.Add(message);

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
                // The cell's own context is the message item, so the command is taken from the
                // list's BindingContext instead. The parameter is the item's WallPublicationId.
                publicationButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowWallPublicationCommand", source: listMessages));
                publicationButton.SetBinding(Button.CommandParameterProperty, "WallPublicationId");

                // The button starts hidden. This trigger turns IsVisible on only while ContentType
                // equals "WallPublish", and the button hides again when the value changes.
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

                var time = new Label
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
                // Row 1 spans all five columns, so the right-aligned time lines up under the
                // bubble's full width.
                Grid.SetRow(time, 1);
                Grid.SetColumn(time, 0);
                Grid.SetColumnSpan(time, 5);
                time.SetBinding(Label.TextProperty, "Time");
                grid.Children.Add(time);

                // Wraps the grid in a ViewCell because list templates must produce cells rather
                // than bare views.
                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Page-level resources take precedence, so the page can override an application-wide key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Falls back to the application dictionary, whose indexer throws if the key is absent
            // there too.
            return Application.Current.Resources[key];
        }
    }
}
