/*
 * Builds the leader board page entirely in code: InitializeComponent lays out a header, podium,
 * top-three labels, current-user panel, ranking list and error panel in one grid, and the
 * constructor then sets a LeaderBoardGuestViewModel as the binding context that every binding
 * reads. Podium rows come from CreatePodiumLabel, list rows from LoadLeaderBoardItemTemplate, and
 * styles and colours from application resources through StaticResource.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using performance.Converters;
using performance.Effects;
using performance.Helpers;
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Toolkit.Effects;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaderBoardPage : ContentPage
    {
        public LeaderBoardPage()
        {
            InitializeComponent();
            // Bindings created in InitializeComponent resolve once this context is assigned, so
            // building the tree first is fine.
            BindingContext = new LeaderBoardGuestViewModel();
        }

        protected override void OnAppearing()
        {
            // The forward is skipped when the context is not a LeaderBoardGuestViewModel.
            base.OnAppearing();
            (BindingContext as LeaderBoardGuestViewModel)?.OnAppearing();
        }

        private static T StaticResource<T>(string key)
        {
            // Throws if the key is absent from the application resources or holds another type, so
            // every key used here must be defined before the page is built.
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// The error layout spans rows 1–4 over the podium, top three and list, which hide through
        /// the inverted ShowErrorTextMessage binding.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, false);
            SetDynamicResource(BackgroundColorProperty, "NavigationBarColor");
            Effects.Add(new SafeAreaPageEffect());

            var mainGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.Effects.Add(new SafeAreaLayoutEffect());
            var userRow = new RowDefinition();
            userRow.SetBinding(RowDefinition.HeightProperty, "HeightUser");
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = 50 });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(userRow);
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Navigation bar
            var headerGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(headerGrid, 0);
            headerGrid.SetDynamicResource(BackgroundColorProperty, "NavigationBarColor");
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 50 });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 50 });

            var titleLabel = new Label
            {
                Text = "LEADER BOARD",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 5, 0, 0),
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                Style = StaticResource<Style>("PoppinsMediumFont")
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.Effects.Add(new LabelSizeFontToFit());
            headerGrid.Children.Add(titleLabel);

            var backLayout = new StackLayout
            {
                Style = StaticResource<Style>("BackArrowLayout")
            };
            Grid.SetColumn(backLayout, 0);
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnBackCommand");
            backLayout.GestureRecognizers.Add(backTap);
            var backButton = new ImageButton
            {
                Style = StaticResource<Style>("BackArrowImageButton")
            };
            backButton.SetBinding(ImageButton.CommandProperty, "OnBackCommand");
            backLayout.Children.Add(backButton);
            headerGrid.Children.Add(backLayout);
            mainGrid.Children.Add(headerGrid);

            // Podium
            var podiumGrid = new Grid
            {
                Margin = new Thickness(0, 5, 0, 10),
                Padding = new Thickness(0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(podiumGrid, 1);
            podiumGrid.SetBinding(IsVisibleProperty, new Binding("ShowErrorTextMessage", converter: new BoolInverseConverter()));
            podiumGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            podiumGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            podiumGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            podiumGrid.RowDefinitions.Add(new RowDefinition { Height = 130 });
            podiumGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var podiumImage = new Image
            {
                Margin = new Thickness(0),
                Source = "podioimage",
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(podiumImage, 0);
            Grid.SetColumn(podiumImage, 1);
            podiumGrid.Children.Add(podiumImage);

            var percentageLabel = new Label
            {
                BackgroundColor = Color.Transparent,
                Text = "Porcentaje de Calificación",
                FontSize = 20,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS
                    ? new Thickness(0, 10, 0, 0)
                    : new Thickness(0)
            };
            Grid.SetRow(percentageLabel, 1);
            Grid.SetColumn(percentageLabel, 0);
            Grid.SetColumnSpan(percentageLabel, 3);
            podiumGrid.Children.Add(percentageLabel);
            mainGrid.Children.Add(podiumGrid);

            // Top three
            var topGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(23, 0, 5, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.White
            };
            Grid.SetRow(topGrid, 2);
            topGrid.SetBinding(IsVisibleProperty, new Binding("ShowErrorTextMessage", converter: new BoolInverseConverter()));
            topGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            topGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            topGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            topGrid.Children.Add(CreatePodiumLabel(0, "First"));
            topGrid.Children.Add(CreatePodiumLabel(1, "Second"));
            topGrid.Children.Add(CreatePodiumLabel(2, "Third"));
            mainGrid.Children.Add(topGrid);

            // Current user
            var userGrid = new Grid
            {
                Margin = new Thickness(0),
                HeightRequest = 132,
                Padding = new Thickness(30, 0, 35, 0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(userGrid, 3);
            userGrid.SetBinding(IsVisibleProperty, "ShowUserInfo");
            userGrid.RowDefinitions.Add(new RowDefinition { Height = 33 });
            userGrid.RowDefinitions.Add(new RowDefinition { Height = 33 });
            userGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            userGrid.RowDefinitions.Add(new RowDefinition { Height = 33 });
            userGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            userGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            userGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 58 });

            var avatarGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(avatarGrid, 2);
            Grid.SetRowSpan(avatarGrid, 2);
            Grid.SetColumn(avatarGrid, 0);

            var initialLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 0, 0, 0),
                Style = StaticResource<Style>("PoppinsRegularFont"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            initialLabel.SetBinding(Label.TextProperty, "FirstLetterCurrent");
            initialLabel.Effects.Add(new LabelSizeFontToFit());

            var initialFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = StaticResource<Color>("RojoPrincipal"),
                HeightRequest = 28,
                WidthRequest = 28,
                CornerRadius = 14,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Content = initialLabel
            };
            initialFrame.SetBinding(IsVisibleProperty, new Binding("HasProfileImage", converter: new BoolInverseConverter()));
            avatarGrid.Children.Add(initialFrame);

            var profileImage = new CachedImage
            {
                WidthRequest = 28,
                HeightRequest = 28,
                Aspect = Aspect.AspectFit,
                LoadingPlaceholder = ImageSource.FromFile("foto"),
                ErrorPlaceholder = ImageSource.FromFile("foto"),
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            profileImage.SetBinding(IsVisibleProperty, "HasProfileImage");
            profileImage.SetBinding(CachedImage.SourceProperty, "ProfileImage");
            profileImage.Transformations.Add(new CircleTransformation());
            var placeholderTrigger = new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding("ProfileImage", converter: new StringContentToBoolConverter()),
                Value = "False"
            };
            placeholderTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = ImageSource.FromFile("foto") });
            profileImage.Triggers.Add(placeholderTrigger);
            avatarGrid.Children.Add(profileImage);
            userGrid.Children.Add(avatarGrid);

            var userNameSpan = new Span();
            userNameSpan.SetBinding(Span.TextProperty, "NombreApellidosCurrent");
            var userLevelSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = StaticResource<Color>("RojoPrincipal")
            };
            userLevelSpan.SetBinding(Span.TextProperty, new Binding("NivelCurrent", stringFormat: " - Nivel {0}"));
            var userText = new FormattedString();
            userText.Spans.Add(userNameSpan);
            userText.Spans.Add(userLevelSpan);

            var userLabel = new Label
            {
                Margin = new Thickness(10, 10, 15, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = 15,
                Style = StaticResource<Style>("PoppinsMediumFont"),
                FormattedText = userText
            };
            Grid.SetRow(userLabel, 2);
            Grid.SetRowSpan(userLabel, 2);
            Grid.SetColumn(userLabel, 1);
            userLabel.SetDynamicResource(Label.TextColorProperty, "TextGrayColor");
            userGrid.Children.Add(userLabel);

            var positionGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HeightRequest = 100,
                WidthRequest = 58,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(positionGrid, 0);
            Grid.SetRowSpan(positionGrid, 4);
            Grid.SetColumn(positionGrid, 2);
            positionGrid.Children.Add(new Image
            {
                Source = "currentposition",
                HeightRequest = 100,
                WidthRequest = 58,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            });
            userGrid.Children.Add(positionGrid);

            var levelLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 13),
                BackgroundColor = Color.Transparent,
                TextColor = Color.White,
                FontSize = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.End
            };
            Grid.SetRow(levelLabel, 2);
            Grid.SetRowSpan(levelLabel, 2);
            Grid.SetColumn(levelLabel, 2);
            levelLabel.SetBinding(Label.TextProperty, "NivelCurrent");
            userGrid.Children.Add(levelLabel);
            mainGrid.Children.Add(userGrid);

            // Ranking list
            var scrollColorEffect = new ListViewScrollColorEffect
            {
                ScrollBarColor = StaticResource<Color>("OrangeMenu")
            };
            var rankingList = new ListView
            {
                Margin = new Thickness(10, 0, 24, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                BackgroundColor = Color.White,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true
            };
            Grid.SetRow(rankingList, 4);
            rankingList.SetBinding(IsVisibleProperty, new Binding("ShowErrorTextMessage", converter: new BoolInverseConverter()));
            rankingList.SetBinding(ListView.ItemsSourceProperty, "Items");
            rankingList.Effects.Add(scrollColorEffect);
            rankingList.ItemTemplate = new DataTemplate(LoadLeaderBoardItemTemplate);
            mainGrid.Children.Add(rankingList);

            // Error message
            var errorLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White
            };
            errorLayout.SetBinding(IsVisibleProperty, "ShowErrorTextMessage");
            Grid.SetRow(errorLayout, 1);
            Grid.SetRowSpan(errorLayout, 4);

            var errorLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = 16,
                Style = StaticResource<Style>("PoppinsSemiBoldFont"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            errorLabel.SetBinding(Label.TextProperty, "ErrorTextMessage");
            errorLayout.Children.Add(errorLabel);

            var reloadButton = new Button
            {
                Text = "Cargar de nuevo",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = StaticResource<Color>("OrangeChat"),
                CornerRadius = 10,
                FontSize = 16,
                Margin = new Thickness(40, 0, 40, 0),
                Padding = new Thickness(0),
                Style = StaticResource<Style>("PoppinsSemiBoldFont")
            };
            reloadButton.SetBinding(Button.CommandProperty, "LoadAgainFromServerCommand");
            errorLayout.Children.Add(reloadButton);
            mainGrid.Children.Add(errorLayout);

            Content = mainGrid;
        }

        /// <summary>
        /// row picks one of topGrid's three Auto rows (0 to 2); contextPath must name a page-model
        /// property whose value exposes NombreCompleto and NivelInt.
        /// </summary>
        private static Label CreatePodiumLabel(int row, string contextPath)
        {
            var nameSpan = new Span();
            nameSpan.SetBinding(Span.TextProperty, "NombreCompleto");
            var scoreSpan = new Span { FontAttributes = FontAttributes.Bold };
            // A NivelInt of 85 renders as " - 85 %" after the name.
            scoreSpan.SetBinding(Span.TextProperty, new Binding("NivelInt", stringFormat: " - {0} %"));
            var text = new FormattedString();
            text.Spans.Add(nameSpan);
            text.Spans.Add(scoreSpan);

            var label = new Label
            {
                Margin = new Thickness(0),
                FontSize = 15,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = StaticResource<Style>("PoppinsRegularFont"),
                FormattedText = text
            };
            Grid.SetRow(label, row);
            // Rebinds the label to the First, Second or Third entry of the page's context, so the
            // two spans resolve against that entry rather than the page model.
            label.SetBinding(BindableObject.BindingContextProperty, contextPath);
            // A dynamic resource, so the text colour changes if "TextGrayColor" is later replaced.
            label.SetDynamicResource(Label.TextColorProperty, "TextGrayColor");
            return label;
        }
    }
}
