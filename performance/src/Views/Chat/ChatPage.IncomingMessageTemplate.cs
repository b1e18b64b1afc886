/*
 * Builds, in code, the list cell that shows one incoming chat message. LoadIncomingMessageTemplate
 * hands the page to a loader, and LoadDataTemplate returns a ViewCell whose root is a grid with
 * two rows and five columns. The avatar sits in column 0 across both rows, the message bubble
 * spans columns 1 to 4 of row 0, and the time spans all of row 1. Content comes from bindings to
 * the cell's binding context, and colors and fonts come from dynamic resources so they follow
 * resource changes. The one exception is the button command, which is bound through the page's
 * listMessages element.
 */
using System.Linq;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using performance.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace performance.Views.Chat
{
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new loader and a new set of controls. The page is wrapped in an
        /// object array so the loader can find it later by type.
        /// </summary>
        private object LoadIncomingMessageTemplate() => new IncomingMessageTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate();

        private sealed partial class IncomingMessageTemplateLoader
        {
            /// <summary>
            /// LoadDataTemplate takes the first ChatPage in this array, so First throws if the
            /// array holds no ChatPage.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Nothing is cached, so every call yields an independent control tree, returned as
            /// object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();
                // Attaching a name scope to each cell keeps the registered name "profileImage"
                // local to that cell, so many cells can each register it without a clash.
                var namescope = new NameScope();
                NameScope.SetNameScope(viewCell, namescope);

                var profileImage = new CachedImage();
                ((INameScope)namescope).RegisterName("profileImage", profileImage);
                // The name is copied into StyleId only when no StyleId has been set already.
                if (profileImage.StyleId == null)
                {
                    profileImage.StyleId = "profileImage";
                }

                var tframe = new Grid
                {
                    RowSpacing = 10,
                    ColumnSpacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0, 10, 0, 10)
                };
                // The five equal star columns each take a fifth of the width. For a 400-unit cell
                // with zero column spacing, the avatar column gets 80 and the bubble's four
                // columns get 320.
                tframe.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                tframe.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                tframe.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                tframe.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                tframe.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Both rows are auto-sized, so their heights follow their content rather than a
                // fixed value.
                tframe.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                tframe.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var avatarGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(avatarGrid, 0);
                // Spanning both rows keeps the avatar beside both the bubble and the time row.
                Grid.SetRowSpan(avatarGrid, 2);
                Grid.SetColumn(avatarGrid, 0);

                // A 49 by 49 frame with a corner radius of half its side, 24.5, draws as a circle
                // on the themed background color.
                var backgroundImage = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HeightRequest = 49,
                    WidthRequest = 49,
                    CornerRadius = 24.5f,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                backgroundImage.SetDynamicResource(VisualElement.BackgroundColorProperty, "RojoPrincipal");

                var letterLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 23,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                letterLabel.SetBinding(Label.TextProperty, "Letter");
                // The inverse converter shows the initial letter only when HasProfileImage is
                // false. The profile image below binds the same flag directly, so only one of the
                // two is visible.
                letterLabel.SetBinding(VisualElement.IsVisibleProperty, "HasProfileImage", converter: new BoolInverseConverter());
                letterLabel.SetDynamicResource(VisualElement.StyleProperty, "PoppinsRegularFont");
                backgroundImage.Content = letterLabel;
                avatarGrid.Children.Add(backgroundImage);

                // The image is added after the letter frame in the same grid cell, so it is drawn
                // over the frame when visible.
                profileImage.SetBinding(VisualElement.IsVisibleProperty, "HasProfileImage");
                profileImage.WidthRequest = 49;
                profileImage.HeightRequest = 49;
                profileImage.BackgroundColor = Color.White;
                profileImage.SetBinding(CachedImage.SourceProperty, "SenderUserImage");
                profileImage.Aspect = Aspect.AspectFit;
                // The same placeholder is used while loading and when loading fails.
                profileImage.LoadingPlaceholder = "foto";
                profileImage.ErrorPlaceholder = "foto";
                // Downsampling decodes the picture at roughly the 49-unit view size rather than at
                // full resolution. The circle transformation then matches the shape of the letter
                // frame.
                profileImage.DownsampleToViewSize = true;
                profileImage.HorizontalOptions = LayoutOptions.CenterAndExpand;
                profileImage.VerticalOptions = LayoutOptions.StartAndExpand;
                profileImage.Transformations.Add(new CircleTransformation());
                avatarGrid.Children.Add(profileImage);

                // Setting BindingContext to the image makes IsLoading below resolve against the
                // CachedImage rather than the message. The spinner therefore appears and runs only
                // while the picture loads. It is added last, so it draws on top.
                var activityIndicator = new ActivityIndicator
                {
                    BindingContext = profileImage,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Color = Color.White
                };
                activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
                activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
                avatarGrid.Children.Add(activityIndicator);
                tframe.Children.Add(avatarGrid);

                // The negative left margin of 20 pulls the arrow out of column 1 toward the avatar
                // so that it points from the bubble's left edge. It is added before the bubble
                // frame, so the frame draws over any overlap.
                var incomingArrow = new Image
                {
                    Source = "incomingarrow",
                    Aspect = Aspect.AspectFill,
                    Margin = new Thickness(-20, 0, 0, 0),
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 25,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(incomingArrow, 0);
                Grid.SetColumn(incomingArrow, 1);
                tframe.Children.Add(incomingArrow);

                var frame = new Frame
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(10, 10, 10, 10),
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 8f
                };
                // Column 1 with a span of 4 covers columns 1 to 4, matching the arrow's column.
                Grid.SetColumn(frame, 1);
                Grid.SetColumnSpan(frame, 4);
                Grid.SetRow(frame, 0);
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "IncomingBackgroundColor");

                var stackLayout = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10d
                };

                // The name and message labels wrap words and stack vertically inside the bubble
                // with 10 units between them.
                var userNameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Start
                };
                userNameLabel.SetBinding(Label.TextProperty, "SenderUserName");
                userNameLabel.SetDynamicResource(Label.TextColorProperty, "IncomingTextColor");
                userNameLabel.SetDynamicResource(VisualElement.StyleProperty, "PoppinsSemiBoldFont");
                stackLayout.Children.Add(userNameLabel);

                var messageLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = 15,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Start
                };
                messageLabel.SetBinding(Label.TextProperty, "Message");
                messageLabel.SetDynamicResource(Label.TextColorProperty, "IncomingTextColor");
                messageLabel.SetDynamicResource(VisualElement.StyleProperty, "PoppinsRegularFont");
                stackLayout.Children.Add(messageLabel);

                // The button starts hidden, and only the data trigger below makes it visible.
                var incomingShowMore = new Button
                {
                    IsVisible = false,
                    Text = "Ver publicación",
                    Margin = new Thickness(0),
                    Padding = new Thickness(15, 10, 15, 10),
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    FontSize = 13,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                incomingShowMore.SetDynamicResource(Button.TextColorProperty, "IncomingTextColor");
                incomingShowMore.SetDynamicResource(Button.BorderColorProperty, "IncomingTextColor");
                incomingShowMore.SetDynamicResource(VisualElement.StyleProperty, "PoppinsRegularFont");
                // The command is read from the BindingContext of the page's listMessages element,
                // not from the message item, which is the cell's own context. The parameter on the
                // next line still comes from the item's WallPublicationId.
                incomingShowMore.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowWallPublicationCommand", source: parentValues.OfType<ChatPage>().First().listMessages));
                incomingShowMore.SetBinding(Button.CommandParameterProperty, "WallPublicationId");

                // When the item's ContentType equals "WallPublish", the setter makes the button
                // visible. When it no longer matches, the trigger reverts IsVisible to the false
                // value set above.
                var wallPublishTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding("ContentType"),
                    Value = "WallPublish"
                };
                wallPublishTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.IsVisibleProperty,
                    Value = true
                });
                incomingShowMore.Triggers.Add(wallPublishTrigger);
                stackLayout.Children.Add(incomingShowMore);

                frame.Content = stackLayout;
                tframe.Children.Add(frame);

                var timeLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = 13,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The time label spans all five columns of row 1 with end-aligned text, so the
                // time sits at the right edge under the bubble.
                Grid.SetRow(timeLabel, 1);
                Grid.SetColumn(timeLabel, 0);
                Grid.SetColumnSpan(timeLabel, 5);
                timeLabel.SetBinding(Label.TextProperty, "Time");
                timeLabel.SetDynamicResource(Label.TextColorProperty, "IncomingTextColor");
                timeLabel.SetDynamicResource(VisualElement.StyleProperty, "SeravekRegularFont");
                tframe.Children.Add(timeLabel);

                // The grid becomes the cell's only view, and the cell is returned as the template
                // content.
                viewCell.View = tframe;
                return viewCell;
            }
        }
    }
}
