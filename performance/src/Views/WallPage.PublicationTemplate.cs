/*
 * Builds, entirely in code, the ViewCell shown for each publication in the wall list. The cell is
 * a rounded card with the author's name and date, the post text, an optional image, a comment
 * count, a like, comment and share row, and an owner-only corner menu, with a round avatar or
 * letter badge overlapping the card's top-left corner. LoadDataTemplate creates every view, binds
 * it to properties of the row's item, and routes taps to commands on the BindingContext of the
 * element found under the name wallListPage. Styles, colours and converters come from
 * FindStaticResource, and the page element comes from FindReference; both search parentValues and
 * throw when nothing matches, so one missing key or name fails the whole cell. Each cell gets its
 * own NameScope holding the post image and the avatar.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using performance.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Toolkit.Effects;

namespace performance.Views
{
    public partial class WallPage : ContentPage
    {
        private sealed partial class PublicationTemplateLoader
        {
            /// <summary>
            /// Returns a new ViewCell on each call, so every row owns its own view tree; rows share
            /// only the wallListPage object and the looked-up resources. Lookups run while the
            /// views are being configured, so a failing lookup throws out of this method before any
            /// cell is returned.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Every view is created before any is configured, so the later steps can set
                // properties, add children and wire bindings across the whole tree without
                // depending on creation order.
                var cell = new ViewCell();
                var rootGrid = new Grid();
                var cardFrame = new Frame();
                var cardGrid = new Grid();
                var contentStack = new StackLayout();
                var headerStack = new StackLayout();
                var nameLabel = new Label();
                var dateLabel = new Label();
                var bodyStack = new StackLayout();
                var textGrid = new Grid();
                var iosText = new Label();
                var androidText = new HtmlLabel();
                var imageFrame = new Frame();
                var imageGrid = new Grid();
                var publicationImage = new CachedImage();
                var imageTap = new TapGestureRecognizer();
                var loadingIndicator = new ActivityIndicator();
                var commentsSeparator = new BoxView();
                var commentsLabel = new Label();
                var actionsSeparator = new BoxView();
                var actionsGrid = new Grid();
                var likeStack = new StackLayout();
                var likeTap = new TapGestureRecognizer();
                var likeImage = new Image();
                var likesLabel = new Label();
                var commentStack = new StackLayout();
                var commentTap = new TapGestureRecognizer();
                var commentImage = new Image();
                var commentLabel = new Label();
                var shareStack = new StackLayout();
                var shareTap = new TapGestureRecognizer();
                var shareImage = new Image();
                var shareLabel = new Label();
                var deleteStack = new StackLayout();
                var deleteButton = new ImageButton();
                var userImage = new CachedImage();
                var letterFrame = new Frame();
                var letterLabel = new Label();

                // The name scope is attached to the cell itself, so the "pubImage" and "userImage"
                // names resolve within each row and don't collide across rows. StyleId is filled
                // in only when it is still null, so an identifier that is already set is kept.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                ((INameScope)nameScope).RegisterName("pubImage", publicationImage);
                if (publicationImage.StyleId == null)
                {
                    publicationImage.StyleId = "pubImage";
                }

                ((INameScope)nameScope).RegisterName("userImage", userImage);
                if (userImage.StyleId == null)
                {
                    userImage.StyleId = "userImage";
                }

                // Looked up once and reused as the binding source for the five command bindings
                // below (image, like, comment, share, delete). It throws InvalidOperationException
                // when no name scope in parentValues holds this name.
                var wallListPage = FindReference("wallListPage");

                // Nothing in rootGrid sets a row or column except cardFrame's explicit row 0, so
                // every child shares one cell. The avatar and the letter badge are added after the
                // card and are drawn on top of it.
                rootGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                rootGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                rootGrid.RowSpacing = 0;

                Grid.SetRow(cardFrame, 0);
                cardFrame.CornerRadius = 8f;
                cardFrame.BackgroundColor = Color.White;
                cardFrame.Padding = new Thickness(0);
                cardFrame.BorderColor = (Color)FindStaticResource("OrangeBorderWall");
                cardFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The left margin of 27 leaves room for the avatar, which has a left margin of 15
                // and a width of 49 and so spans 15 to 64. It therefore straddles the card's left
                // edge. The card starts 10 down and the avatar starts 20 down, so the avatar's top
                // sits 10 inside the card.
                cardFrame.Margin = new Thickness(27, 10, 27, 0);
                cardFrame.VerticalOptions = LayoutOptions.FillAndExpand;
                cardFrame.HasShadow = false;

                cardGrid.Margin = new Thickness(0);
                cardGrid.Padding = new Thickness(0);
                cardGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                cardGrid.VerticalOptions = LayoutOptions.FillAndExpand;

                contentStack.HorizontalOptions = LayoutOptions.FillAndExpand;
                contentStack.Spacing = 0;
                contentStack.Margin = new Thickness(0);
                contentStack.Padding = new Thickness(0);
                contentStack.VerticalOptions = LayoutOptions.FillAndExpand;
                contentStack.Orientation = StackOrientation.Vertical;

                headerStack.Orientation = StackOrientation.Vertical;
                headerStack.Spacing = 0;
                // The left inset of 40 inside the card starts the name at 27 + 40 = 67 from the
                // row's edge, just past the avatar's right edge at 64. Without it the name would
                // be drawn under the avatar.
                headerStack.Margin = new Thickness(40, 24.5, 0, 0);
                headerStack.VerticalOptions = LayoutOptions.FillAndExpand;
                headerStack.HorizontalOptions = LayoutOptions.FillAndExpand;

                // The bindings without a source resolve against the cell's BindingContext, which
                // is the publication item shown in the row.
                nameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
                nameLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                nameLabel.VerticalTextAlignment = TextAlignment.Start;
                nameLabel.TextColor = (Color)FindStaticResource("RojoPrincipal");
                nameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                nameLabel.HorizontalTextAlignment = TextAlignment.Start;
                nameLabel.FontSize = 15.8;
                nameLabel.Margin = new Thickness(0);
                nameLabel.Style = (Style)FindStaticResource("PoppinsRegularFont");
                headerStack.Children.Add(nameLabel);

                dateLabel.SetBinding(Label.TextProperty, new Binding("Fecha"));
                dateLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                dateLabel.VerticalTextAlignment = TextAlignment.Start;
                dateLabel.TextColor = (Color)FindStaticResource("OrangeMenu");
                dateLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                dateLabel.HorizontalTextAlignment = TextAlignment.Start;
                dateLabel.FontSize = 11.8;
                dateLabel.Margin = new Thickness(0, 0, 0, 0);
                dateLabel.Style = (Style)FindStaticResource("PoppinsRegularFont");
                headerStack.Children.Add(dateLabel);
                contentStack.Children.Add(headerStack);

                bodyStack.Orientation = StackOrientation.Vertical;
                bodyStack.Spacing = 0;
                bodyStack.Margin = new Thickness(0, 0, 0, 0);
                bodyStack.VerticalOptions = LayoutOptions.StartAndExpand;
                bodyStack.HorizontalOptions = LayoutOptions.FillAndExpand;

                textGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                textGrid.VerticalOptions = LayoutOptions.Start;
                textGrid.RowSpacing = 0;

                // The iOS label binds FormattedText to PublicationTextFormattedText, while the
                // Android HtmlLabel binds plain Text to PublicationText. The two also differ in
                // font size (15 against 13). Both stop at five lines and truncate the tail.
                iosText.TextColor = (Color)FindStaticResource("TextGrayColorWall");
                iosText.MaxLines = 5;
                iosText.LineBreakMode = LineBreakMode.TailTruncation;
                iosText.VerticalOptions = LayoutOptions.StartAndExpand;
                iosText.VerticalTextAlignment = TextAlignment.Start;
                iosText.HorizontalOptions = LayoutOptions.Start;
                iosText.HorizontalTextAlignment = TextAlignment.Start;
                iosText.FontSize = 15;
                iosText.Margin = new Thickness(25, 16, 25, 0);
                iosText.Style = (Style)FindStaticResource("PoppinsRegularFont");
                iosText.SetBinding(Label.FormattedTextProperty, new Binding("PublicationTextFormattedText"));

                androidText.TextColor = (Color)FindStaticResource("TextGrayColorWall");
                androidText.MaxLines = 5;
                androidText.LineBreakMode = LineBreakMode.TailTruncation;
                androidText.VerticalOptions = LayoutOptions.StartAndExpand;
                androidText.VerticalTextAlignment = TextAlignment.Start;
                androidText.HorizontalOptions = LayoutOptions.Start;
                androidText.HorizontalTextAlignment = TextAlignment.Start;
                androidText.FontSize = 13;
                androidText.Margin = new Thickness(25, 16, 25, 0);
                androidText.Style = (Style)FindStaticResource("PoppinsRegularFont");
                androidText.SetBinding(Label.TextProperty, new Binding("PublicationText"));

                // OnPlatform holds both labels, and the conversion to View when it is added to
                // textGrid selects the one for the running platform. Only that label joins the
                // tree; the other stays detached along with its bindings.
                var platformText = new OnPlatform<View>
                {
                    iOS = iosText,
                    Android = androidText
                };
                textGrid.Children.Add(platformText);
                bodyStack.Children.Add(textGrid);

                imageFrame.Margin = new Thickness(25, 5, 25, 5);
                // Hiding the frame removes the whole image section, placeholder included, when
                // HasImagePublication is false.
                imageFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasImagePublication"));
                imageFrame.Padding = new Thickness(0);
                imageFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
                imageFrame.VerticalOptions = LayoutOptions.FillAndExpand;
                // The fixed 180 height, together with AspectFill on the image and
                // IsClippedToBounds here, crops the picture to the frame's rounded rectangle
                // instead of letting the row's height follow the image.
                imageFrame.HeightRequest = 180;
                imageFrame.BackgroundColor = Color.Silver;
                imageFrame.CornerRadius = 8f;
                imageFrame.BorderColor = Color.Silver;
                imageFrame.IsClippedToBounds = true;

                imageGrid.Margin = new Thickness(0);
                imageGrid.Padding = new Thickness(0);
                imageGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                imageGrid.VerticalOptions = LayoutOptions.FillAndExpand;

                publicationImage.SetBinding(CachedImage.SourceProperty, new Binding("ImagenPublicacion"));
                // The same placeholder file is shown while loading and after a failed load, so an
                // error looks the same as a pending image.
                publicationImage.LoadingPlaceholder = ImageSource.FromFile("imageplaceholder");
                publicationImage.ErrorPlaceholder = ImageSource.FromFile("imageplaceholder");
                publicationImage.HorizontalOptions = LayoutOptions.FillAndExpand;
                publicationImage.VerticalOptions = LayoutOptions.FillAndExpand;
                publicationImage.Margin = new Thickness(0);
                publicationImage.Aspect = Aspect.AspectFill;
                // DownsampleToViewSize makes FFImageLoading decode the bitmap at the view's size
                // rather than the source's full resolution.
                publicationImage.DownsampleToViewSize = true;

                // Because the source is the page element, the path reads the command from the
                // page's BindingContext, not from the row item. The "." parameter passes the row's
                // item itself, which lets one shared command act on whichever post was tapped.
                imageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnTapOnImageCommand", source: wallListPage));
                imageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                publicationImage.GestureRecognizers.Add(imageTap);
                imageGrid.Children.Add(publicationImage);

                // The explicit BindingContext points the IsLoading bindings at the CachedImage's
                // own loading state instead of the row item. Without it, both bindings would look
                // for IsLoading on the publication. The indicator shares imageGrid's single cell
                // and is centred over the picture.
                loadingIndicator.BindingContext = publicationImage;
                loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
                loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));
                loadingIndicator.Color = Color.White;
                loadingIndicator.HorizontalOptions = LayoutOptions.Center;
                loadingIndicator.VerticalOptions = LayoutOptions.Center;
                imageGrid.Children.Add(loadingIndicator);

                imageFrame.Content = imageGrid;
                bodyStack.Children.Add(imageFrame);

                // The separator and commentsLabel both follow HasComments, so they appear and
                // disappear together.
                commentsSeparator.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasComments"));
                commentsSeparator.VerticalOptions = LayoutOptions.Start;
                commentsSeparator.HorizontalOptions = LayoutOptions.FillAndExpand;
                commentsSeparator.Margin = new Thickness(25, 5, 25, 0);
                commentsSeparator.HeightRequest = 0.5;
                commentsSeparator.BackgroundColor = (Color)FindStaticResource("OrangeMenu");
                bodyStack.Children.Add(commentsSeparator);

                commentsLabel.VerticalOptions = LayoutOptions.Start;
                commentsLabel.VerticalTextAlignment = TextAlignment.Start;
                commentsLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                commentsLabel.HorizontalTextAlignment = TextAlignment.End;
                commentsLabel.TextColor = Color.Black;
                // The string format turns a count into text; for example, 3 becomes "3
                // Comentarios". The trigger below replaces the text with the singular form when
                // the count matches "1".
                commentsLabel.SetBinding(Label.TextProperty, new Binding("NumeroComentarios", stringFormat: "{0} Comentarios"));
                commentsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasComments"));
                commentsLabel.FontSize = 12;
                commentsLabel.Margin = new Thickness(25, 5, 25, 5);
                commentsLabel.Style = (Style)FindStaticResource("PoppinsRegularFont");
                // While the trigger matches, its setter wins over the formatted binding. When the
                // count changes away from 1, the text goes back to the bound value.
                var singleCommentTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("NumeroComentarios"),
                    Value = "1"
                };
                singleCommentTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "1 Comentario" });
                commentsLabel.Triggers.Add(singleCommentTrigger);
                bodyStack.Children.Add(commentsLabel);

                actionsSeparator.VerticalOptions = LayoutOptions.Start;
                actionsSeparator.HorizontalOptions = LayoutOptions.FillAndExpand;
                actionsSeparator.HeightRequest = 0.5;
                actionsSeparator.BackgroundColor = (Color)FindStaticResource("OrangeMenu");
                // The margin changes with HasComments. When it is false, the comments separator
                // and label are hidden, so a top margin of 5 keeps a gap under the image. When it
                // is true, commentsLabel above already has a bottom margin of 5, so the top margin
                // drops to 0. If neither trigger matches, the separator keeps its default margin.
                var noCommentsTrigger = new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding("HasComments"),
                    Value = "false"
                };
                noCommentsTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(25, 5, 25, 0) });
                actionsSeparator.Triggers.Add(noCommentsTrigger);
                var withCommentsTrigger = new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding("HasComments"),
                    Value = "true"
                };
                withCommentsTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(25, 0, 25, 0) });
                actionsSeparator.Triggers.Add(withCommentsTrigger);
                bodyStack.Children.Add(actionsSeparator);

                // The column widths 1*, 2* and 2* split the width left after two gaps of 7 into
                // fifths. For example, 314 available gives 300 to share, so the columns are 60,
                // 120 and 120.
                actionsGrid.Margin = new Thickness(25, 16, 25, 16);
                actionsGrid.ColumnSpacing = 7;
                actionsGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                actionsGrid.VerticalOptions = LayoutOptions.Start;
                actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

                // The tap recognizer sits on the whole stack, so tapping either the heart or the
                // count fires OnLikeCommand.
                Grid.SetColumn(likeStack, 0);
                likeStack.Orientation = StackOrientation.Horizontal;
                likeStack.Spacing = 5;
                likeStack.Margin = new Thickness(3, 0, 5, 0);
                likeStack.VerticalOptions = LayoutOptions.CenterAndExpand;
                likeStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
                likeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnLikeCommand", source: wallListPage));
                likeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                likeStack.GestureRecognizers.Add(likeTap);

                // The plain heart is set locally as the fallback. The triggers below swap the
                // source by PuedeDarLike: "0" shows "corazonRojo" and "1" shows "corazon". When
                // neither matches, the source returns to this local value.
                likeImage.Source = ImageSource.FromFile("corazon");
                likeImage.Margin = new Thickness(0);
                likeImage.HeightRequest = 21;
                likeImage.WidthRequest = 21;
                likeImage.VerticalOptions = LayoutOptions.CenterAndExpand;
                likeImage.HorizontalOptions = LayoutOptions.StartAndExpand;
                var likedTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("PuedeDarLike"),
                    Value = "0"
                };
                likedTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("corazonRojo") });
                likeImage.Triggers.Add(likedTrigger);
                var notLikedTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("PuedeDarLike"),
                    Value = "1"
                };
                notLikedTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("corazon") });
                likeImage.Triggers.Add(notLikedTrigger);
                likeStack.Children.Add(likeImage);

                // Only the likes count is bound. The comment and share captions are fixed text.
                likesLabel.SetBinding(Label.TextProperty, new Binding("Likes"));
                likesLabel.TextColor = Color.Black;
                likesLabel.FontSize = 12;
                likesLabel.Margin = new Thickness(0);
                likesLabel.VerticalOptions = LayoutOptions.Center;
                likesLabel.VerticalTextAlignment = TextAlignment.Center;
                likesLabel.HorizontalOptions = LayoutOptions.Start;
                likesLabel.HorizontalTextAlignment = TextAlignment.Start;
                likesLabel.Style = (Style)FindStaticResource("PoppinsRegularFont");
                likeStack.Children.Add(likesLabel);
                actionsGrid.Children.Add(likeStack);

                // This is the middle column; like uses column 0 and share uses column 2.
                Grid.SetColumn(commentStack, 1);
                commentStack.Orientation = StackOrientation.Horizontal;
                commentStack.Spacing = 7;
                commentStack.Margin = new Thickness(0);
                commentStack.VerticalOptions = LayoutOptions.CenterAndExpand;
                commentStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
                commentTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnCommentCommand", source: wallListPage));
                commentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                commentStack.GestureRecognizers.Add(commentTap);

                // The comment icon has no triggers; it always shows the same file.
                commentImage.Source = ImageSource.FromFile("commen");
                commentImage.HeightRequest = 21;
                commentImage.WidthRequest = 21;
                commentImage.Margin = new Thickness(0);
                commentImage.VerticalOptions = LayoutOptions.CenterAndExpand;
                commentImage.HorizontalOptions = LayoutOptions.StartAndExpand;
                commentStack.Children.Add(commentImage);

                commentLabel.Text = "Comentar";
                commentLabel.TextColor = Color.Black;
                commentLabel.FontSize = 12;
                commentLabel.Margin = new Thickness(0);
                commentLabel.VerticalOptions = LayoutOptions.Center;
                commentLabel.VerticalTextAlignment = TextAlignment.Center;
                commentLabel.HorizontalOptions = LayoutOptions.Start;
                commentLabel.HorizontalTextAlignment = TextAlignment.Start;
                commentLabel.Style = (Style)FindStaticResource("PoppinsRegularFont");
                // LabelSizeFontToFit is attached only to the two fixed-caption labels in the
                // action row, not to the bound likes count.
                commentLabel.Effects.Add(new LabelSizeFontToFit());
                commentStack.Children.Add(commentLabel);
                actionsGrid.Children.Add(commentStack);

                Grid.SetColumn(shareStack, 2);
                shareStack.Orientation = StackOrientation.Horizontal;
                shareStack.Spacing = 7;
                shareStack.Margin = new Thickness(0);
                shareStack.VerticalOptions = LayoutOptions.CenterAndExpand;
                // EndAndExpand pushes the share group to the right edge of its column, where like
                // and comment are centred in theirs.
                shareStack.HorizontalOptions = LayoutOptions.EndAndExpand;
                shareTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnShareCommand", source: wallListPage));
                shareTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                shareStack.GestureRecognizers.Add(shareTap);

                shareImage.Source = ImageSource.FromFile("compartir");
                shareImage.HeightRequest = 21;
                shareImage.WidthRequest = 21;
                shareImage.Margin = new Thickness(0);
                shareImage.VerticalOptions = LayoutOptions.CenterAndExpand;
                shareImage.HorizontalOptions = LayoutOptions.StartAndExpand;
                shareStack.Children.Add(shareImage);

                shareLabel.Text = "Compartir";
                shareLabel.TextColor = Color.Black;
                shareLabel.FontSize = 12;
                shareLabel.Margin = new Thickness(0);
                shareLabel.VerticalOptions = LayoutOptions.Center;
                shareLabel.VerticalTextAlignment = TextAlignment.Center;
                shareLabel.HorizontalOptions = LayoutOptions.Start;
                shareLabel.HorizontalTextAlignment = TextAlignment.Start;
                shareLabel.Style = (Style)FindStaticResource("PoppinsRegularFont");
                shareLabel.Effects.Add(new LabelSizeFontToFit());
                shareStack.Children.Add(shareLabel);
                actionsGrid.Children.Add(shareStack);

                // The body is assembled bottom-up: actionsGrid goes into bodyStack, bodyStack into
                // contentStack, and contentStack into cardGrid. deleteStack then joins cardGrid
                // alongside it.
                bodyStack.Children.Add(actionsGrid);
                contentStack.Children.Add(bodyStack);
                cardGrid.Children.Add(contentStack);

                // deleteStack shares cardGrid's single cell with contentStack. End and Start
                // alignment place it as an overlay in the card's top-right corner.
                deleteStack.Margin = new Thickness(0);
                deleteStack.Padding = new Thickness(0);
                deleteStack.HeightRequest = 50;
                deleteStack.WidthRequest = 50;
                deleteStack.BackgroundColor = Color.Transparent;
                deleteStack.HorizontalOptions = LayoutOptions.End;
                deleteStack.VerticalOptions = LayoutOptions.Start;
                // The stack is hidden by default. ownerTrigger shows it while EsPropietario
                // matches "1", and the visibility falls back to false as soon as the bound value
                // stops matching. The trash and "…" buttons inside it therefore appear only on the
                // owner's posts.
                deleteStack.IsVisible = false;
                var ownerTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("EsPropietario"),
                    Value = "1"
                };
                ownerTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                deleteStack.Triggers.Add(ownerTrigger);

                deleteButton.Source = ImageSource.FromFile("basura");
                // This follows the same pattern as the tap commands: the command comes from the
                // page's BindingContext and the parameter is the row item.
                deleteButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.OnDeletePublicationCommand", source: wallListPage));
                deleteButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                deleteButton.BackgroundColor = Color.Transparent;
                deleteButton.HorizontalOptions = LayoutOptions.End;
                deleteButton.VerticalOptions = LayoutOptions.Start;
                deleteButton.WidthRequest = 20;
                deleteButton.HeightRequest = 20;
                deleteButton.Aspect = Aspect.AspectFit;
                deleteButton.Margin = new Thickness(0, 10, 20, 0);
                deleteStack.Children.Add(deleteButton);
                // "…" under the trash opens the page's edit/delete menu for this post.
                var dotsButton = new ImageButton { Source = ImageSource.FromFile("dots"), BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.End, WidthRequest = 20, HeightRequest = 20, Margin = new Thickness(0, 0, 20, 0) };
                // The item is bound as CommandParameter even though this button raises Clicked
                // rather than a command, so the post travels on the sending button.
                dotsButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                // The handler is attached once per cell built, and each button's delegate keeps a
                // reference to root.
                dotsButton.Clicked += root.Handle_Clicked_OnDots;
                deleteStack.Children.Add(dotsButton);
                cardGrid.Children.Add(deleteStack);

                // cardGrid becomes the frame's content only after both of its children are added.
                // The card then becomes the first child of rootGrid, which keeps it under the
                // avatar layers added next.
                cardFrame.Content = cardGrid;
                rootGrid.Children.Add(cardFrame);

                // The avatar shows while HasUserImage is true. letterFrame binds the same flag
                // through boolInverseConverter, so the two occupy the same 49×49 spot and take
                // turns.
                userImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasUserImage"));
                userImage.Margin = new Thickness(15, 20, 0, 0);
                userImage.DownsampleToViewSize = true;
                userImage.VerticalOptions = LayoutOptions.Start;
                userImage.HorizontalOptions = LayoutOptions.Start;
                // The loading and error placeholders are different files; "foto" is also what the
                // trigger below forces.
                userImage.LoadingPlaceholder = ImageSource.FromFile("loading");
                userImage.ErrorPlaceholder = ImageSource.FromFile("foto");
                userImage.WidthRequest = 49;
                userImage.HeightRequest = 49;
                userImage.SetBinding(CachedImage.SourceProperty, new Binding("ImagenPerfil"));
                // CircleTransformation crops the picture into a circle, matching the round letter
                // badge of the same size.
                userImage.Transformations.Add(new CircleTransformation());
                // ImagenPerfil is passed through stringContentToBoolConverter. When the result
                // matches "false", the setter replaces the source with the "foto" file, overriding
                // the bound image until the value changes.
                var noUserImageTrigger = new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("ImagenPerfil", converter: (IValueConverter)FindStaticResource("stringContentToBoolConverter")),
                    Value = "false"
                };
                noUserImageTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = ImageSource.FromFile("foto") });
                userImage.Triggers.Add(noUserImageTrigger);
                // The avatar is added after the card, so it is drawn over the card's left edge.
                rootGrid.Children.Add(userImage);

                letterFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasUserImage", converter: (IValueConverter)FindStaticResource("boolInverseConverter")));
                letterFrame.Margin = new Thickness(15, 20, 0, 0);
                letterFrame.Padding = new Thickness(0);
                letterFrame.BackgroundColor = (Color)FindStaticResource("RojoPrincipal");
                letterFrame.HeightRequest = 49;
                letterFrame.WidthRequest = 49;
                // A corner radius of 24.5, half of the 49 width and height, turns the frame into a
                // circle.
                letterFrame.CornerRadius = 24.5f;
                letterFrame.HasShadow = false;
                letterFrame.HorizontalOptions = LayoutOptions.Start;
                letterFrame.VerticalOptions = LayoutOptions.Start;

                letterLabel.SetBinding(Label.TextProperty, new Binding("Letter"));
                letterLabel.TextColor = Color.White;
                letterLabel.FontSize = 23;
                letterLabel.FontAttributes = FontAttributes.Bold;
                letterLabel.Margin = new Thickness(0);
                letterLabel.Style = (Style)FindStaticResource("PoppinsRegularFont");
                letterLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                letterLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                letterFrame.Content = letterLabel;
                rootGrid.Children.Add(letterFrame);

                // The cell's View is set only after the whole tree is built and bound.
                cell.View = rootGrid;
                return cell;
            }

            /// <summary>
            /// Looks through parentValues in order, and the first VisualElement whose Resources
            /// holds the key wins. Earlier entries therefore shadow later ones and the application
            /// dictionary. Entries that are not VisualElements, or that have null Resources, are
            /// skipped. The value is returned as object and cast at each call site, so a resource
            /// of the wrong type throws InvalidCastException there.
            /// </summary>
            private object FindStaticResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }

                // Application.Current's resources are the last fallback. They are consulted only
                // after no parent entry holds the key, and skipped if there is no current
                // application.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                {
                    return appValue;
                }

                // A key found nowhere aborts LoadDataTemplate with KeyNotFoundException naming the
                // key.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            /// <summary>
            /// Searches the name scope attached to each entry of parentValues in order. Entries
            /// that are not BindableObjects, or that have no scope, give null and are passed over,
            /// and the first non-null match is returned.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var parent in parentValues)
                {
                    var scope = parent is BindableObject bindable ? NameScope.GetNameScope(bindable) : null;
                    var value = scope?.FindByName(name);
                    if (value != null)
                    {
                        return value;
                    }
                }

                // Reached when no scope has the name; the exception propagates out of
                // LoadDataTemplate, so no cell is built.
                throw new InvalidOperationException($"Can not find the object referenced by {name}");
            }
        }
    }
}
