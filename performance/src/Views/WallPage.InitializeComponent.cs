/*
 * Builds the wall page's whole view tree in code and installs it as the page content. It first
 * registers the page in a name scope and fills a page-level resource dictionary with converters,
 * two item templates and a selector that picks between them. It then lays out a four-row grid: a
 * header, a shared content row, a publish bar and a bottom bar. Almost every control takes its
 * text, visibility and actions from bindings to property and command names on the page's
 * BindingContext, so the view model must expose those names. The editor's focus hides the bottom
 * bar through a trigger. The fields wallListPage, entryText and bottomView are assigned here.
 */
using Plugin.FirebasePushNotification;
using performance.Converters;
using performance.Effects;
using performance.Helpers;
using performance.Views.Wall;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.Xaml;

namespace performance.Views {
    public partial class WallPage : ContentPage {
        /// <summary>
        /// Replaces Resources and Content outright rather than merging into them, so anything set
        /// on either before this call is discarded.
        /// </summary>
        private void InitializeComponent () {
            // Reads a resource once from the application dictionary and casts it.
            // Application.Current must be set and each key used below must exist with the expected
            // type, or page construction fails. Values read this way do not follow later changes,
            // unlike SetDynamicResource.
            T AppResource<T> (string key) => (T) Application.Current.Resources [key];

            // Registers the page under the name "wallListPage" in its own name scope, so name
            // lookups made from inside the page's content can resolve it.
            wallListPage = this;
            var nameScope = new Xamarin.Forms.Internals.NameScope ();
            Xamarin.Forms.Internals.NameScope.SetNameScope (this, nameScope);
            ((Xamarin.Forms.Internals.INameScope) nameScope).RegisterName ("wallListPage", wallListPage);

            // Built as a local dictionary and assigned to Resources only once it holds the
            // converters, both templates and the selector.
            var resources = new ResourceDictionary ();
            resources.Add ("boolInverseConverter", new BoolInverseConverter ());
            resources.Add ("stringContentToBoolConverter", new StringContentToBoolConverter ());

            // The loader is created before the template so its LoadDataTemplate can serve as the
            // template factory. parentValues is filled afterwards because it has to contain the
            // template object, which exists only once constructed.
            var publicationLoader = new PublicationTemplateLoader { root = this };
            var publicationTemplate = new DataTemplate (publicationLoader.LoadDataTemplate);
            // Filled here, during construction, so it is in place before the list asks the
            // template for its first cell.
            publicationLoader.parentValues = new object [] { publicationTemplate, resources, this };
            resources.Add ("Publication", publicationTemplate);

            // Same pattern as the publication template, producing the template stored under
            // "Reconocimiento".
            var recognitionLoader = new RecognitionTemplateLoader { root = this };
            var recognitionTemplate = new DataTemplate (recognitionLoader.LoadDataTemplate);
            recognitionLoader.parentValues = new object [] { recognitionTemplate, resources, this };
            resources.Add ("Reconocimiento", recognitionTemplate);

            // The selector holds the two template objects directly, so renaming their resource
            // keys does not affect which template a list item gets.
            var wallTemplateSelector = new WallTemplateSelector {
                PublicationTemplate = publicationTemplate,
                ReconocimientoTemplate = recognitionTemplate
            };
            resources.Add ("wallTemplateSelector", wallTemplateSelector);

            Resources = resources;
            // Turns off the iOS safe-area inset for this page; the setting has no effect on other
            // platforms.
            SetValue (Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, false);
            // Dynamic resource: the page background follows later changes to "NavigationBarColor"
            // in the application resources.
            SetDynamicResource (BackgroundColorProperty, "NavigationBarColor");
            Effects.Add (new SafeAreaPageEffect ());

            var mainGrid = new Grid {
                Padding = new Thickness (0),
                Margin = new Thickness (0),
                BackgroundColor = Color.White,
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.Effects.Add (new KeyboardGridEffect ());
            mainGrid.Effects.Add (new SafeAreaLayoutEffect ());
            // Row 0 is a fixed 50-unit header and row 1 takes all remaining height. Rows 2 and 3
            // are Auto, so they take only what the publish bar and bottom bar request. When
            // bottomView is hidden, its height goes back to row 1.
            mainGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (50) });
            mainGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

            // Header
            var headerGrid = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow (headerGrid, 0);
            headerGrid.SetDynamicResource (BackgroundColorProperty, "NavigationBarColor");
            // A 50/star/50 split keeps the title in column 1 centred on the screen even though
            // only the left side column holds a control.
            headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (50) });
            headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (50) });

            var titleLabel = new Label {
                Text = "MURO",
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                Style = AppResource<Style> ("PoppinsRegularFont"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn (titleLabel, 1);
            headerGrid.Children.Add (titleLabel);

            var backLayout = new StackLayout {
                Style = AppResource<Style> ("BackArrowLayout")
            };
            Grid.SetColumn (backLayout, 0);
            var backTap = new TapGestureRecognizer ();
            // Both the tap on the surrounding layout and the button's own command are bound to
            // OnBackCommand, so a tap on the layout's padding and a tap on the arrow image both
            // lead back.
            backTap.SetBinding (TapGestureRecognizer.CommandProperty, "OnBackCommand");
            backLayout.GestureRecognizers.Add (backTap);
            var backButton = new ImageButton {
                Style = AppResource<Style> ("BackArrowImageButton")
            };
            backButton.SetBinding (ImageButton.CommandProperty, "OnBackCommand");
            backLayout.Children.Add (backButton);
            headerGrid.Children.Add (backLayout);

            mainGrid.Children.Add (headerGrid);

            // Error message
            var errorLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            // Row 1 is shared by the error panel, the empty-list message and the list. Each has
            // its own visibility flag, so the view model must keep the three flags consistent or
            // the views draw on top of each other.
            Grid.SetRow (errorLayout, 1);
            errorLayout.SetBinding (IsVisibleProperty, "ShowingErrorTextMessage");

            var errorLabel = new Label {
                TextColor = Color.Black,
                FontSize = 16,
                Style = AppResource<Style> ("PoppinsSemiBoldFont"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The message text comes entirely from the binding; the label sets no text of its own.
            errorLabel.SetBinding (Label.TextProperty, "ErrorTextMessage");
            errorLayout.Children.Add (errorLabel);

            var reloadButton = new Button {
                Text = "Cargar de nuevo",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = AppResource<Color> ("OrangeChat"),
                BorderRadius = 10,
                FontSize = 16,
                Margin = new Thickness (40, 0, 40, 0),
                Padding = new Thickness (0),
                Style = AppResource<Style> ("PoppinsSemiBoldFont")
            };
            // The retry action is whatever ReloadDataCommand does on the view model.
            reloadButton.SetBinding (Button.CommandProperty, "ReloadDataCommand");
            errorLayout.Children.Add (reloadButton);

            mainGrid.Children.Add (errorLayout);

            // Empty list message
            var emptyLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Margin = new Thickness (0),
                Padding = new Thickness (20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow (emptyLayout, 1);
            // Only this flag controls the empty message; its text is fixed.
            emptyLayout.SetBinding (IsVisibleProperty, "IsEmptyList");

            var emptyLabel = new Label {
                Text = "No hay publicaciones por mostrar",
                TextColor = Color.Black,
                FontSize = 16,
                Style = AppResource<Style> ("PoppinsMediumFont"),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            emptyLayout.Children.Add (emptyLabel);

            mainGrid.Children.Add (emptyLayout);

            // Wall list
            var wallList = new ListView (ListViewCachingStrategy.RecycleElement) {
                Margin = new Thickness (0),
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsPullToRefreshEnabled = true,
                ItemTemplate = wallTemplateSelector
            };
            Grid.SetRow (wallList, 1);
            // IsShowingList is separate from IsEmptyList and ShowingErrorTextMessage, the other
            // two flags for this row.
            wallList.SetBinding (IsVisibleProperty, "IsShowingList");
            wallList.SetBinding (ListView.ItemsSourceProperty, "List");
            // TwoWay so a user's selection is written back to SelectedItem, and the view model can
            // also set or clear the selection.
            wallList.SetBinding (ListView.SelectedItemProperty, "SelectedItem", BindingMode.TwoWay);
            wallList.SetDynamicResource (ListView.RefreshControlColorProperty, "NavigationBarColor");
            // The pull-to-refresh spinner follows IsRefreshing, so the view model has to set it
            // back to false when RefreshCommand finishes or the spinner keeps showing.
            wallList.SetBinding (ListView.IsRefreshingProperty, "IsRefreshing");
            wallList.SetBinding (ListView.RefreshCommandProperty, "RefreshCommand");
            // InfiniteScrollBehavior has no bindings set here; the footer below shows loading
            // state only from IsLoadingMore on the binding context.
            wallList.Behaviors.Add (new InfiniteScrollBehavior ());
            // Tap events go to HandleItemTapped on the page, in addition to the SelectedItem
            // binding.
            wallList.ItemTapped += HandleItemTapped;

            var footerLayout = new StackLayout {
                Padding = new Thickness (6),
                BackgroundColor = Color.Transparent,
                Spacing = 10,
                Orientation = StackOrientation.Vertical
            };
            // The footer's visibility, the indicator's running state and the label's visibility
            // all follow the one flag IsLoadingMore, so they show and hide together.
            footerLayout.SetBinding (IsVisibleProperty, "IsLoadingMore");

            var loadingIndicator = new ActivityIndicator {
                Color = AppResource<Color> ("NavigationBarColor")
            };
            loadingIndicator.SetBinding (ActivityIndicator.IsRunningProperty, "IsLoadingMore");
            footerLayout.Children.Add (loadingIndicator);

            var loadingLabel = new Label {
                Text = "Cargando...",
                TextColor = AppResource<Color> ("NavigationBarColor"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            loadingLabel.SetBinding (IsVisibleProperty, "IsLoadingMore");
            footerLayout.Children.Add (loadingLabel);

            // Footer is assigned as a single view instance rather than a template.
            wallList.Footer = footerLayout;

            mainGrid.Children.Add (wallList);

            // Publish bar
            var publishGrid = new Grid {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                BackgroundColor = AppResource<Color> ("OrangeChat2")
            };
            Grid.SetRow (publishGrid, 2);
            // The fixed 58-unit column matches the send button's WidthRequest of 58, and the star
            // column gives the editor frame the rest.
            publishGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            publishGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (58) });

            var editorFrame = new Frame {
                HasShadow = false,
                CornerRadius = 15,
                HeightRequest = 45,
                Margin = new Thickness (8, 15, 0, 15),
                Padding = new Thickness (0),
                BorderColor = AppResource<Color> ("RojoPrincipal"),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn (editorFrame, 0);

            var frameGrid = new Grid {
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            frameGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            // The 35 and 38 column widths match the WidthRequest of the pick-picture and
            // take-picture buttons placed in columns 1 and 2.
            frameGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (35) });
            frameGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (38) });

            var editorGrid = new Grid {
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn (editorGrid, 0);

            // entryText is stored in a field because the bottom-bar trigger below uses it as an
            // explicit binding source. AutoSize with TextChanges lets the editor resize as its
            // text changes.
            entryText = new Editor {
                TextColor = AppResource<Color> ("OrangeMenu"),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Style = AppResource<Style> ("PoppinsMediumFont"),
                FontSize = 15,
                Keyboard = Keyboard.Chat,
                AutoSize = EditorAutoSizeOption.TextChanges,
                Placeholder = "Escribe una publicación",
                PlaceholderColor = AppResource<Color> ("OrangeMenu")
            };
            // Editor.Text binds two-way by default, so typed text reaches PublishText, and
            // clearing PublishText in the view model empties the editor.
            entryText.SetBinding (Editor.TextProperty, "PublishText");
            entryText.Effects.Add (new BorderlessEditorEffect ());
            // Handle_Focused runs on the page each time the editor gains focus.
            entryText.Focused += Handle_Focused;
            // Both entries give the same thickness (7, 0, 5, 0). iOS, Android, WinPhone and
            // Windows therefore get identical margins, and any other platform gets the default
            // Thickness.
            entryText.Margin = new OnPlatform<Thickness> {
                Platforms = {
                    new On { Platform = new [] { "iOS" }, Value = new Thickness (7, 0, 5, 0) },
                    new On { Platform = new [] { "Android", "WinPhone", "Windows" }, Value = new Thickness (7, 0, 5, 0) }
                }
            };
            editorGrid.Children.Add (entryText);
            frameGrid.Children.Add (editorGrid);

            var pickPictureButton = new ImageButton {
                Margin = new Thickness (0),
                Padding = new Thickness (5, 10, 5, 10),
                Source = "imageIconGroup",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HeightRequest = 45,
                WidthRequest = 35,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetColumn (pickPictureButton, 1);
            // Picking a picture goes through OnPickPictureCommand on the view model.
            pickPictureButton.SetBinding (ImageButton.CommandProperty, "OnPickPictureCommand");
            frameGrid.Children.Add (pickPictureButton);

            var takePictureButton = new ImageButton {
                Margin = new Thickness (0),
                Padding = new Thickness (5, 10, 8, 10),
                Source = "pictureIcon",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HeightRequest = 45,
                WidthRequest = 38,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetColumn (takePictureButton, 2);
            // Taking a picture goes through OnTakePictureCommand on the view model.
            takePictureButton.SetBinding (ImageButton.CommandProperty, "OnTakePictureCommand");
            frameGrid.Children.Add (takePictureButton);

            editorFrame.Content = frameGrid;
            publishGrid.Children.Add (editorFrame);

            var sendGrid = new Grid {
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn (sendGrid, 1);
            // As with the back arrow, the grid's tap and the button's command are both bound to
            // OnPublishCommand, so a tap anywhere in the 58-unit send column publishes.
            var sendTap = new TapGestureRecognizer ();
            sendTap.SetBinding (TapGestureRecognizer.CommandProperty, "OnPublishCommand");
            sendGrid.GestureRecognizers.Add (sendTap);

            var sendButton = new ImageButton {
                Margin = new Thickness (0),
                Padding = new Thickness (5, 15, 8, 15),
                Source = "sendicon",
                HeightRequest = 75,
                WidthRequest = 58,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            sendButton.SetBinding (ImageButton.CommandProperty, "OnPublishCommand");
            sendGrid.Children.Add (sendButton);
            publishGrid.Children.Add (sendGrid);

            mainGrid.Children.Add (publishGrid);

            // Bottom bar, hidden while writing
            bottomView = new StackLayout {
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow (bottomView, 3);
            // The trigger's binding names entryText as its source, so it does not depend on the
            // BindingContext. It must come after entryText is assigned, or its source would be
            // null. While the editor has focus the setter hides the bar. When focus is lost the
            // trigger reverts IsVisible, and the Auto row regains its height.
            var focusTrigger = new DataTrigger (typeof (StackLayout)) {
                Binding = new Binding ("IsFocused", source: entryText),
                Value = true
            };
            focusTrigger.Setters.Add (new Setter { Property = IsVisibleProperty, Value = false });
            bottomView.Triggers.Add (focusTrigger);

            var homeButton = new ImageButton {
                Source = "logoherdez",
                HeightRequest = 41,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness (0, 7.2, 0, 1.5),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The home action is OnHomeCommand on the view model.
            homeButton.SetBinding (ImageButton.CommandProperty, "OnHomeCommand");
            bottomView.Children.Add (homeButton);

            mainGrid.Children.Add (bottomView);

            // Content is set last, so the page receives the fully built tree with every binding
            // and trigger already attached.
            Content = mainGrid;
        }
    }
}
