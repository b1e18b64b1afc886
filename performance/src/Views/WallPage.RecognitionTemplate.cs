/*
 * Builds, in code, one wall-feed cell for a recognition post and returns it as a ViewCell. Most
 * inner views bind to the list item's properties; the like, comment, share and delete controls
 * instead bind their commands to the BindingContext of the element named wallListPage and pass the
 * item as the parameter. The card frame and the round profile picture share the root grid's single
 * cell, so the picture overlaps the card's top-left corner. The static helpers set the platform
 * font, build image-swap triggers and tap gestures, and FindResource looks up styles and
 * converters in root's resources and then in the application's.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Toolkit.Effects;

namespace performance.Views
{
    public partial class WallPage : ContentPage
    {
        private sealed partial class RecognitionTemplateLoader
        {
            /// <summary>
            /// Views are built leaf-first and composed bottom-up, so each container receives fully
            /// configured children; the returned cell takes the list item as its binding context,
            /// and unqualified binding paths resolve against that item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The page element is fetched once here and reused as the explicit binding source
                // for every action command below, so taps reach the page's view model instead of
                // the item, which has no such commands.
                var wallListPage = root.FindByName<Element>("wallListPage");

                // The header text starts 40 units into the card, which begins 27 units from the
                // edge, so names start at 67; this clears the 49-wide avatar placed at 15, which
                // ends at 64.
                var fullNameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 15.8,
                    Margin = new Thickness(0),
                    FontFamily = SeravekFontFamily()
                };
                fullNameLabel.SetBinding(Label.TextProperty, "FullName");

                var dateLabel = new Label
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    VerticalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 11.8,
                    Margin = new Thickness(0, 0, 0, 0),
                    FontFamily = SeravekFontFamily()
                };
                dateLabel.SetBinding(Label.TextProperty, "Fecha");

                var headerStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(40, 24.5, 0, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                headerStack.Children.Add(fullNameLabel);
                headerStack.Children.Add(dateLabel);

                // The three spans run together in this order inside one label: the ReconText value
                // prefixed with "@", then the bold recognition name followed by a period, then the
                // plain description.
                var reconTextSpan = new Span { TextColor = Color.FromRgb(41, 166, 221) };
                // The stringFormat wraps the bound value, so a ReconText of "x" shows as "@x".
                reconTextSpan.SetBinding(Span.TextProperty, "ReconText", stringFormat: "@{0}");

                var reconNameSpan = new Span { TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
                reconNameSpan.SetBinding(Span.TextProperty, "Reconocimiento.Nombre", stringFormat: "{0}.");

                var reconDescriptionSpan = new Span { TextColor = Color.Black };
                reconDescriptionSpan.SetBinding(Span.TextProperty, "Reconocimiento.Descripcion");

                var formattedText = new FormattedString();
                formattedText.Spans.Add(reconTextSpan);
                formattedText.Spans.Add(reconNameSpan);
                formattedText.Spans.Add(reconDescriptionSpan);

                // The label requests 74 units, the same as its grid row, and MaxLines with
                // TailTruncation keeps longer descriptions from growing the cell beyond that
                // height.
                var descriptionLabel = new Label
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HeightRequest = 74,
                    MaxLines = 5,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 15.3,
                    Margin = new Thickness(25, 16, 25, 0),
                    FontFamily = SeravekFontFamily(),
                    FormattedText = formattedText
                };

                // The single fixed 74-unit row pins the description block's height whatever the
                // text length.
                var descriptionGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    RowSpacing = 0,
                    RowDefinitions = { new RowDefinition { Height = 74 } }
                };
                descriptionGrid.Children.Add(descriptionLabel);

                // AspectFit with DownsampleToViewSize decodes the image at roughly its displayed
                // size inside the 100-high image grid instead of at full resolution.
                var reconImage = new CachedImage
                {
                    StyleId = "reconImage",
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0),
                    Aspect = Aspect.AspectFit,
                    DownsampleToViewSize = true
                };
                reconImage.SetBinding(CachedImage.SourceProperty, "Reconocimiento.Imagen");

                // The indicator's binding context is the image itself rather than the list item,
                // so "IsLoading" below reads the CachedImage's own loading state and the spinner
                // shows only while that image loads.
                var loadingIndicator = new ActivityIndicator
                {
                    BindingContext = reconImage,
                    Color = Color.Red,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
                loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");

                // The image and the indicator are both added without row or column, so they stack
                // in the same cell with the indicator centred over the picture.
                var imageGrid = new Grid
                {
                    Margin = new Thickness(25, 0, 25, 0),
                    Padding = new Thickness(0, 10, 0, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 100,
                    BackgroundColor = Color.Transparent
                };
                imageGrid.Children.Add(reconImage);
                imageGrid.Children.Add(loadingIndicator);

                var commentsLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    TextColor = Color.Black,
                    FontSize = 15,
                    Margin = new Thickness(25, 5, 25, 0),
                    FontFamily = SeravekFontFamily()
                };
                // With NumeroComentarios 3 the text reads "3 Comentarios"; the trigger below
                // replaces the whole text when the count is 1.
                commentsLabel.SetBinding(Label.TextProperty, "NumeroComentarios", stringFormat: "{0} Comentarios");
                // Visibility follows a separate HasComments flag, not the count itself.
                commentsLabel.SetBinding(VisualElement.IsVisibleProperty, "HasComments");
                // While the trigger matches, its setter overrides the formatted binding; once the
                // count changes away from "1" the bound "{n} Comentarios" text returns.
                commentsLabel.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("NumeroComentarios"),
                    Value = "1",
                    Setters = { new Setter { Property = Label.TextProperty, Value = "1 Comentario" } }
                });

                var separator = new BoxView
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(25, 10, 25, 0),
                    HeightRequest = 0.5,
                    BackgroundColor = Color.Silver
                };

                // The heart's default source is the plain icon; the four triggers below swap it to
                // the red icon or back from the IsLiked and PuedeDarLike values.
                var likeImage = new Image
                {
                    Source = "corazon",
                    HeightRequest = 21,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start
                };
                // IsLiked "true" selects the red heart and "false" the plain one.
                likeImage.Triggers.Add(CreateImageTrigger("IsLiked", "true", "corazonRojo"));
                likeImage.Triggers.Add(CreateImageTrigger("IsLiked", "false", "corazon"));
                // PuedeDarLike "0" selects the red heart and "1" the plain one.
                likeImage.Triggers.Add(CreateImageTrigger("PuedeDarLike", "0", "corazonRojo"));
                likeImage.Triggers.Add(CreateImageTrigger("PuedeDarLike", "1", "corazon"));

                var likesLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 12,
                    Margin = new Thickness(3, 0, 5, 0),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("PoppinsRegularFont")
                };
                likesLabel.SetBinding(Label.TextProperty, "Likes");

                var likeStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Tapping anywhere in the heart-and-count row runs the page view model's
                // OnLikeCommand with the tapped item as its parameter.
                likeStack.GestureRecognizers.Add(CreateTapGesture(wallListPage, "BindingContext.OnLikeCommand"));
                likeStack.Children.Add(likeImage);
                likeStack.Children.Add(likesLabel);

                var commentImage = new Image
                {
                    Source = "commen",
                    HeightRequest = 21,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start
                };

                var commentLabel = new Label
                {
                    Text = "Comentar",
                    TextColor = Color.Black,
                    FontSize = 12,
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("PoppinsRegularFont")
                };
                // The label keeps its fixed 12 size in code; the effect is attached so the
                // platform can shrink the text to fit its space.
                commentLabel.Effects.Add(new LabelSizeFontToFit());

                var commentStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 7,
                    Margin = new Thickness(20.5, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                commentStack.GestureRecognizers.Add(CreateTapGesture(wallListPage, "BindingContext.OnCommentCommand"));
                commentStack.Children.Add(commentImage);
                commentStack.Children.Add(commentLabel);

                var shareImage = new Image
                {
                    Source = "compartir",
                    HeightRequest = 21,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start
                };

                var shareLabel = new Label
                {
                    Text = "Compartir",
                    TextColor = Color.Black,
                    FontSize = 15.3,
                    Margin = new Thickness(5.5, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("PoppinsRegularFont")
                };
                shareLabel.Effects.Add(new LabelSizeFontToFit());

                // EndAndExpand pushes the share control to the right end of the action row, after
                // the like and comment controls.
                var shareStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 7,
                    Margin = new Thickness(0, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // Like the other actions, the share tap resolves its command on the page's binding
                // context and sends the current item.
                shareStack.GestureRecognizers.Add(CreateTapGesture(wallListPage, "BindingContext.OnShareCommand"));
                shareStack.Children.Add(shareImage);
                shareStack.Children.Add(shareLabel);

                // Horizontal margins of 25 match the description, comments and separator, so the
                // card's body contents line up on both sides.
                var actionsStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Margin = new Thickness(25, 16, 25, 0),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                actionsStack.Children.Add(likeStack);
                actionsStack.Children.Add(commentStack);
                actionsStack.Children.Add(shareStack);

                var bodyStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(0, 0, 0, 0),
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                bodyStack.Children.Add(descriptionGrid);
                bodyStack.Children.Add(imageGrid);
                bodyStack.Children.Add(commentsLabel);
                bodyStack.Children.Add(separator);
                bodyStack.Children.Add(actionsStack);

                // Header and body stack vertically with no spacing, so all gaps between them come
                // from the margins set on each child.
                var contentStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical
                };
                contentStack.Children.Add(headerStack);
                contentStack.Children.Add(bodyStack);

                var deleteButton = new ImageButton
                {
                    Source = "basura",
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = 20,
                    HeightRequest = 20,
                    Aspect = Aspect.AspectFit,
                    Margin = new Thickness(0, 20, 20, 0)
                };
                // The command binding uses the page as its source while the parameter binding on
                // the next line uses "." against the button's inherited context, which is the list
                // item being shown.
                deleteButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.OnDeletePublicationCommand", source: wallListPage));
                deleteButton.SetBinding(ImageButton.CommandParameterProperty, ".");

                // The 50 by 50 transparent stack gives the 20 by 20 trash icon a larger area in
                // the card's top-right corner; it starts hidden and only the trigger below can
                // show it.
                var deleteStack = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HeightRequest = 50,
                    WidthRequest = 50,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    IsVisible = false
                };
                // The delete control becomes visible only for posts whose EsPropietario value
                // matches "1"; any other value leaves it hidden.
                deleteStack.Triggers.Add(new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("EsPropietario"),
                    Value = "1",
                    Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
                });
                deleteStack.Children.Add(deleteButton);

                // Content and delete control share one grid cell, so the delete control floats
                // over the top-right of the content instead of taking its own row.
                var cardGrid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                cardGrid.Children.Add(contentStack);
                cardGrid.Children.Add(deleteStack);

                // The 27-unit side margins inset the white card from the list edges and leave room
                // on the left for the avatar that overlaps it.
                var cardFrame = new Frame
                {
                    CornerRadius = 4f,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(27, 10, 27, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false,
                    Content = cardGrid
                };
                // The row is set explicitly, and the avatar below, added without a row, also lands
                // in row 0, so both occupy the same cell.
                Grid.SetRow(cardFrame, 0);

                // At a 15,20 offset with 49 by 49 size, the avatar spans 15 to 64 horizontally and
                // overlaps the card edge at 27 while staying left of the header text at 67.
                var profileImage = new CachedImage
                {
                    Margin = new Thickness(15, 20, 0, 0),
                    DownsampleToViewSize = true,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    LoadingPlaceholder = "loading",
                    ErrorPlaceholder = "foto",
                    WidthRequest = 49,
                    HeightRequest = 49
                };
                profileImage.SetBinding(CachedImage.SourceProperty, "ImagenPerfil");
                // The circle transformation crops the downsampled picture to a round avatar.
                profileImage.Transformations.Add(new CircleTransformation());
                // When the converter maps ImagenPerfil to "false", the trigger sets the fallback
                // "foto" file image in place of the bound source.
                profileImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("ImagenPerfil", converter: (IValueConverter)FindResource("stringContentToBoolConverter")),
                    Value = "false",
                    Setters = { new Setter { Property = CachedImage.SourceProperty, Value = ImageSource.FromFile("foto") } }
                });

                // The root grid declares no rows or columns, so every child shares its single
                // cell; the avatar, added last, is drawn over the card.
                var rootGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 0
                };
                rootGrid.Children.Add(cardFrame);
                rootGrid.Children.Add(profileImage);

                // Wrapping the grid in a ViewCell lets the list give each cell the item it
                // displays as binding context.
                return new ViewCell { View = rootGrid };
            }

            /// <summary>
            /// Each platform names a custom font differently: iOS uses the family name, Android
            /// uses the asset file and family joined by "#".
            /// </summary>
            private static string SeravekFontFamily()
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return "Seravek";
                    case Device.Android:
                        return "Seravek.ttf#Seravek";
                    // On other platforms the null family leaves the label's default font in place.
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Each call builds a separate trigger that replaces an Image's source with the named
            /// file when the bound path equals the given value; a setter object cannot be shared
            /// among triggers.
            /// </summary>
            private static DataTrigger CreateImageTrigger(string path, string value, string source)
            {
                return new DataTrigger(typeof(Image))
                {
                    Binding = new Binding(path),
                    Value = value,
                    Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile(source) } }
                };
            }

            /// <summary>
            /// Binding the command with an explicit source lets a gesture inside an item cell reach
            /// a command on another element, here the page's binding context.
            /// </summary>
            private static TapGestureRecognizer CreateTapGesture(object source, string commandPath)
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: source));
                // The "." path binds the parameter to the gesture's own inherited binding context,
                // the list item, so the command learns which post was tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                return tapGesture;
            }

            /// <summary>
            /// A key present in root's resources takes precedence; otherwise the lookup goes to the
            /// application-wide resource dictionary.
            /// </summary>
            private object FindResource(string key)
            {
                // The null check covers a root with no resource dictionary set, so the lookup
                // falls through to the application's.
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                return Application.Current.Resources[key];
            }
        }
    }
}
