/*
 * Builds in code the list cell for one comment under a wall post. The cell is a white card with
 * rounded corners: the author's name and date sit on a 40-unit top row and the comment text below.
 * A 30-unit avatar is laid over the card's top-left edge; it is either the profile picture or,
 * when HasUserImage is false, a round frame showing Letter. LoadDataTemplate returns a new cell on
 * each call. Every color and style it needs comes from FindResource, which searches parentValues
 * and then the running Application, so parentValues must be filled before the first cell is built.
 */
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using performance.Controls;
using performance.Converters;
using performance.Effects;
using performance.Helpers;
using Xamarin.Forms;

namespace performance.Views.Wall {

    public partial class WallDetailPage {

        private sealed partial class CommentTemplateLoader {
            /// <summary>
            /// The lookup chain FindResource walks from first to last; only VisualElement and
            /// Application entries are searched and others are passed over. If it is null, the
            /// first lookup throws.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call builds a whole new control tree, so cells never share views, and the
            /// bindings resolve against the item the list gives the cell. Because FindResource
            /// throws on a missing key, one absent resource makes every call fail.
            /// </summary>
            internal object LoadDataTemplate() {
                ViewCell cell = new ViewCell();

                // The root grid defines no rows or columns, so the card, the image and the letter
                // frame share one cell and are drawn in the order added, avatar over card. With 25
                // units of side padding and the avatar's -10 left margin, the avatar spans 15 to
                // 45 from the row's left edge while the card starts at 25, overlapping it by 20.
                Grid rootGrid = new Grid();
                rootGrid.Margin = new Thickness(0, 5, 0, 5);
                rootGrid.Padding = new Thickness(25, 0, 25, 0);
                rootGrid.RowSpacing = 0;
                rootGrid.ColumnSpacing = 0;
                rootGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                rootGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                rootGrid.IsClippedToBounds = true;

                // The card's 1-unit padding lets its NavigationBarColor background show around the
                // white content grid as a thin border; both grids carry a RoundCornersEffect
                // corner radius of 10.
                Grid cardGrid = new Grid();
                cardGrid.Margin = new Thickness(0);
                cardGrid.Padding = new Thickness(1);
                cardGrid.RowSpacing = 0;
                cardGrid.ColumnSpacing = 0;
                // The cast throws if the resource is not a Color, as the Style casts below do for
                // styles.
                cardGrid.BackgroundColor = (Color)FindResource("NavigationBarColor");
                cardGrid.IsClippedToBounds = true;
                cardGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                cardGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                cardGrid.SetValue(RoundCornersEffect.CornerRadiusProperty, 10);
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                Grid contentGrid = new Grid();
                Grid.SetRow(contentGrid, 0);
                contentGrid.BackgroundColor = Color.White;
                contentGrid.Margin = new Thickness(0);
                contentGrid.Padding = new Thickness(0, 5, 0, 8);
                contentGrid.IsClippedToBounds = true;
                contentGrid.ColumnSpacing = 0;
                contentGrid.RowSpacing = 0;
                contentGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                contentGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                contentGrid.SetValue(RoundCornersEffect.CornerRadiusProperty, 10);
                // Column 0 takes the leftover width and column 1 only the date's width; row 0 is
                // fixed at 40 units and row 1 takes the rest. For a 300-unit content grid and a
                // 70-unit date, column 0 gets 230.
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // The name spans both columns, so a long name can run under the date column. It is
                // added before the date stack, so the date is drawn over it; EndAndExpand puts the
                // name at the bottom of the 40-unit row.
                StackLayout nameStack = new StackLayout();
                Grid.SetRow(nameStack, 0);
                Grid.SetColumn(nameStack, 0);
                Grid.SetColumnSpan(nameStack, 2);
                nameStack.Orientation = StackOrientation.Vertical;
                nameStack.Margin = new Thickness(0);
                nameStack.Padding = new Thickness(0);
                nameStack.HorizontalOptions = LayoutOptions.FillAndExpand;
                nameStack.VerticalOptions = LayoutOptions.EndAndExpand;

                Label nameLabel = new Label();
                nameLabel.TextColor = Color.Black;
                nameLabel.FontAttributes = FontAttributes.Bold;
                nameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                nameLabel.HorizontalTextAlignment = TextAlignment.Start;
                nameLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                nameLabel.VerticalTextAlignment = TextAlignment.Start;
                nameLabel.LineBreakMode = LineBreakMode.WordWrap;
                nameLabel.FontSize = 15;
                // The name starts 56 units from the row's left edge (25 root padding, 1 card
                // padding, 30 margin), which is 11 units right of the avatar's edge at 45.
                nameLabel.Margin = new Thickness(30, 0, 0, 0);
                nameLabel.Style = (Style)FindResource("PoppinsSemiBoldFont");
                nameLabel.SetBinding(Label.TextProperty, new Binding("Nombre"));
                nameStack.Children.Add(nameLabel);
                contentGrid.Children.Add(nameStack);

                // Sitting only in the auto column, the date's own width sets column 1;
                // StartAndExpand keeps it at the top of row 0, opposite the name at the bottom.
                StackLayout dateStack = new StackLayout();
                Grid.SetRow(dateStack, 0);
                Grid.SetColumn(dateStack, 1);
                dateStack.Orientation = StackOrientation.Vertical;
                dateStack.Margin = new Thickness(0);
                dateStack.Padding = new Thickness(0);
                dateStack.HorizontalOptions = LayoutOptions.FillAndExpand;
                dateStack.VerticalOptions = LayoutOptions.StartAndExpand;

                Label dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, new Binding("Fecha"));
                dateLabel.TextColor = (Color)FindResource("TextGrayColorWallComment");
                dateLabel.FontSize = 12;
                dateLabel.Margin = new Thickness(0, 5, 15, 0);
                dateLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                dateLabel.HorizontalTextAlignment = TextAlignment.End;
                dateLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                dateLabel.VerticalTextAlignment = TextAlignment.Start;
                dateLabel.Style = (Style)FindResource("PoppinsRegularFont");
                dateStack.Children.Add(dateLabel);
                contentGrid.Children.Add(dateStack);

                StackLayout textStack = new StackLayout();
                Grid.SetRow(textStack, 1);
                Grid.SetColumn(textStack, 0);
                Grid.SetColumnSpan(textStack, 2);
                textStack.Orientation = StackOrientation.Vertical;
                textStack.Margin = new Thickness(0);
                textStack.Padding = new Thickness(0);
                textStack.IsClippedToBounds = true;
                textStack.HorizontalOptions = LayoutOptions.FillAndExpand;
                textStack.VerticalOptions = LayoutOptions.FillAndExpand;

                // Holds one text view per platform. Adding it to the stack converts it to the view
                // for Device.RuntimePlatform, so iOS shows the formatted-string label and Android
                // the HtmlLabel; no other platform is given one here.
                OnPlatform<View> publicationView = new OnPlatform<View>();

                Label formattedTextLabel = new Label();
                formattedTextLabel.TextColor = (Color)FindResource("TextGrayColorWall");
                formattedTextLabel.LineBreakMode = LineBreakMode.WordWrap;
                formattedTextLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                formattedTextLabel.VerticalTextAlignment = TextAlignment.Start;
                formattedTextLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                formattedTextLabel.HorizontalTextAlignment = TextAlignment.Start;
                formattedTextLabel.FontSize = 15;
                formattedTextLabel.Margin = new Thickness(25, 16, 25, 0);
                formattedTextLabel.Style = (Style)FindResource("PoppinsRegularFont");
                // The iOS label takes ready-built formatted text from
                // PublicationTextFormattedString, with 25-unit side margins and 16 above.
                formattedTextLabel.SetBinding(Label.FormattedTextProperty, new Binding("PublicationTextFormattedString"));
                publicationView.iOS = formattedTextLabel;

                HtmlLabel htmlTextLabel = new HtmlLabel();
                // The Android label receives the raw PublicationText string and leaves its
                // rendering to HtmlLabel. Its 30-unit left margin matches the name label rather
                // than the iOS label's 25.
                htmlTextLabel.SetBinding(Label.TextProperty, new Binding("PublicationText"));
                htmlTextLabel.LineBreakMode = LineBreakMode.WordWrap;
                htmlTextLabel.TextColor = (Color)FindResource("TextGrayColorWall");
                htmlTextLabel.Style = (Style)FindResource("PoppinsRegularFont");
                htmlTextLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                htmlTextLabel.VerticalTextAlignment = TextAlignment.Start;
                htmlTextLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                htmlTextLabel.HorizontalTextAlignment = TextAlignment.Start;
                htmlTextLabel.Margin = new Thickness(30, 0, 0, 0);
                htmlTextLabel.FontSize = 15;
                publicationView.Android = htmlTextLabel;

                textStack.Children.Add(publicationView);
                contentGrid.Children.Add(textStack);
                cardGrid.Children.Add(contentGrid);
                rootGrid.Children.Add(cardGrid);

                // The image binds IsVisible to HasUserImage, and the letter frame binds it through
                // BoolInverseConverter. The two sit at the same position, so they take turns as
                // the avatar.
                CachedImage userImage = new CachedImage();
                userImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasUserImage"));
                userImage.Margin = new Thickness(-10, 10, 0, 0);
                // Decodes the picture at the requested 30 by 30 instead of full resolution,
                // keeping memory low across many rows.
                userImage.DownsampleToViewSize = true;
                userImage.VerticalOptions = LayoutOptions.Start;
                userImage.HorizontalOptions = LayoutOptions.Start;
                // Shows the image named loading while fetching, and foto if the load fails.
                userImage.SetValue(CachedImage.LoadingPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("loading"));
                userImage.SetValue(CachedImage.ErrorPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("foto"));
                userImage.WidthRequest = 30;
                userImage.HeightRequest = 30;
                userImage.SetBinding(CachedImage.SourceProperty, new Binding("ImagenPerfil"));
                userImage.Transformations.Add(new CircleTransformation());

                // When StringContentToBoolConverter turns ImagenPerfil into a value matching
                // "false", the setter swaps the source for foto, the same image used on load
                // errors.
                DataTrigger noImageTrigger = new DataTrigger(typeof(CachedImage));
                noImageTrigger.Binding = new Binding("ImagenPerfil", converter: new StringContentToBoolConverter());
                noImageTrigger.Value = "false";
                noImageTrigger.Setters.Add(new Setter {
                    Property = CachedImage.SourceProperty,
                    Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("foto")
                });
                userImage.Triggers.Add(noImageTrigger);
                rootGrid.Children.Add(userImage);

                Frame letterFrame = new Frame();
                letterFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasUserImage", converter: new BoolInverseConverter()));
                letterFrame.Margin = new Thickness(-10, 10, 0, 0);
                letterFrame.Padding = new Thickness(0);
                letterFrame.BackgroundColor = (Color)FindResource("RojoPrincipal");
                letterFrame.HeightRequest = 30;
                letterFrame.WidthRequest = 30;
                // A radius of 15, half of the 30-unit side, makes the frame a full circle like the
                // cropped picture.
                letterFrame.CornerRadius = 15f;
                letterFrame.HasShadow = false;
                letterFrame.HorizontalOptions = LayoutOptions.Start;
                letterFrame.VerticalOptions = LayoutOptions.Start;

                Label letterLabel = new Label();
                letterLabel.SetBinding(Label.TextProperty, new Binding("Letter"));
                letterLabel.TextColor = Color.White;
                letterLabel.FontSize = 16;
                letterLabel.FontAttributes = FontAttributes.Bold;
                letterLabel.Margin = new Thickness(0);
                letterLabel.Style = (Style)FindResource("PoppinsRegularFont");
                letterLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                letterLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                letterFrame.Content = letterLabel;
                rootGrid.Children.Add(letterFrame);

                cell.View = rootGrid;
                return cell;
            }

            /// <summary>
            /// Returns the first match in parentValues order: an element's own Resources or an
            /// Application's Resources. A page listed before the app therefore wins for a shared
            /// key. Application.Current is consulted only when no entry holds the key, and if it
            /// also lacks it, a KeyNotFoundException naming the key is thrown.
            /// </summary>
            private object FindResource(string key) {
                foreach (object parent in parentValues) {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object elementValue))
                        return elementValue;
                    if (parent is Application application && application.Resources != null && application.Resources.TryGetValue(key, out object applicationValue))
                        return applicationValue;
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object currentValue))
                    return currentValue;
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
