/*
 * Builds the app-wide resource dictionary in code (colors, sizes, per-platform fonts and styles),
 * then merges it into Resources.
 */
namespace performance
{
    using Plugin.Settings;
    using Rg.Plugins.Popup.Extensions;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Later entries read earlier ones by key, so each key must be added before any style that
        /// uses it.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            OnPlatform<string> FontFamily(string android, string ios) =>
                new OnPlatform<string> { Android = android, iOS = ios };

            Style LabelFontStyle(string familyKey) =>
                new Style(typeof(Label))
                {
                    Setters =
                    {
                        new Setter { Property = Label.FontFamilyProperty, Value = resources[familyKey] }
                    }
                };

            // Colors
            resources.Add("NavigationBarColor", Color.FromHex("#FF7043"));
            resources.Add("RojoPrincipal", Color.FromHex("#C10230"));
            resources.Add("OrangeMenu", Color.FromHex("#FF6B3F"));
            resources.Add("OrangeBorderWall", Color.FromHex("#FF0053"));
            resources.Add("OrangeChat", Color.FromHex("#F76746"));
            resources.Add("OrangeChat2", Color.FromHex("#FFE3C5"));
            resources.Add("OrangeReport", Color.FromHex("#FB4F3C"));
            resources.Add("OutgoingBackgroundColor", Color.FromHex("#F76746"));
            resources.Add("OutgoingDateTimeColor", Color.FromHex("#FF7043"));
            resources.Add("IncomingBackgroundColor", Color.FromHex("#F7E3D2"));
            resources.Add("IncomingDateTimeColor", Color.FromHex("#F76746"));
            resources.Add("IncomingTextColor", Color.FromHex("#6F7072"));
            resources.Add("TextGrayColor", Color.FromHex("#6F7072"));
            resources.Add("TextGrayColorAbout", Color.FromHex("#1A1A1A"));
            resources.Add("TextGrayColorWall", Color.FromHex("#1A171B"));
            resources.Add("TextGrayColorWallComment", Color.FromHex("#808080"));
            resources.Add("TextGreenColor", Color.FromHex("#129D44"));
            resources.Add("TextReportTitleGrayColor", Color.FromHex("#B0B2B3"));
            resources.Add("ProgressVentaPronostico", Color.FromHex("#A50731"));
            resources.Add("ProgressVentaPresupoestoColor", Color.FromHex("#F71808"));
            resources.Add("PPFsColor", Color.FromHex("#F99506"));
            resources.Add("PinMessageBackground", Color.FromHex("#66591A04"));
            resources.Add("CalificacionColor", Color.FromHex("#F44306"));
            resources.Add("FillRateColor", Color.FromHex("#F96B0B"));
            resources.Add("WmapeColor", Color.FromHex("#F24484"));
            resources.Add("VentaAnoAnteriosColor", Color.FromHex("#770539"));
            resources.Add("Red", Color.FromHex("#770539"));
            resources.Add("TextGrayHomeColor", Color.FromHex("#666666"));
            resources.Add("ProgressBackground", Color.FromHex("#E2E2E2"));
            resources.Add("ProgressBackground2", Color.FromHex("#F0F0F0"));
            resources.Add("ChatHeadetBackgroundColor", Color.FromHex("#EFCDB4"));
            resources.Add("HomeTextColor", Color.FromHex("#C10230"));
            resources.Add("LinkedInColor", Color.FromHex("#007BB5"));
            resources.Add("EventsColorTitle", Color.FromHex("#023D34"));
            resources.Add("bluegreen", Color.FromHex("#0F965C"));
            resources.Add("ValidandoColor", Color.FromHex("#02797A"));
            resources.Add("NavigationPrimary", Color.FromHex("#AB0033"));
            resources.Add("spruce", Color.FromHex("#0B7247"));
            resources.Add("darkSeaGreen", Color.FromHex("#0F965C"));
            resources.Add("GlossaryBorder", Color.FromHex("#0F925A"));
            resources.Add("darkSeaGreenTwo", Color.FromHex("#10975D"));
            resources.Add("BlueSoldProduct", Color.FromHex("#4A90E2"));
            resources.Add("ValidadoColor", Color.FromHex("#7ED321"));
            resources.Add("HeaderBackgroundProfileList", Color.FromHex("#B8E986"));
            resources.Add("ProfileCompleteBallGreen", Color.FromHex("#B8E986"));
            resources.Add("NoValidadoColor", Color.FromHex("#D0021B"));
            resources.Add("RedLabelELiminar", Color.FromHex("#D0021B"));
            resources.Add("BackgroundChannel", Color.FromHex("#D8EEE5"));
            resources.Add("RedBadge", Color.FromHex("#E70000"));
            resources.Add("TextNormalColor", Color.FromHex("#4A4A4A"));
            resources.Add("PopUpButtonLeft", Color.FromHex("#4A4A4A"));
            resources.Add("TextNormalColor2", Color.FromHex("#585858"));
            resources.Add("CheckBoxOutline", Color.FromHex("#979797"));
            resources.Add("CancelarButtonColor", Color.FromHex("#9B9B9B"));
            resources.Add("PopUpButtonRight", Color.FromHex("#9B9B9B"));
            resources.Add("ButtonTextGray", Color.FromHex("#ABABAB"));
            resources.Add("TextGrayColor2", Color.FromHex("#B5B5B5"));
            resources.Add("ButonBorderColor", Color.FromHex("#C0C0C0"));
            resources.Add("BorderGrayColor", Color.FromHex("#CBCBCB"));
            resources.Add("PlaceholderTextColor", Color.FromHex("#CFCFCF"));
            resources.Add("ProfileCompleteBallGray", Color.FromHex("#D0D0D0"));
            resources.Add("BorderSendMessage", Color.FromHex("#D5D5D5"));
            resources.Add("SeparatorGray1", Color.FromHex("#D7D7D7"));
            resources.Add("SeparatorGray", Color.FromHex("#D9D9D9"));
            resources.Add("LineGray", Color.FromHex("#E1E1E1"));
            resources.Add("SeparatorMenu", Color.FromHex("#E2E2E2"));
            resources.Add("SeparatorProfileList", Color.FromHex("#E4E4E4"));
            resources.Add("ProgressBarBackground", Color.FromHex("#E5E5E5"));
            resources.Add("ButtonColorGray", Color.FromHex("#ECECEC"));
            resources.Add("CheckBoxInner", Color.FromHex("#F0F0F0"));
            resources.Add("FaqsBackground", Color.FromHex("#F1F1F1"));
            resources.Add("NavegacionBarTabbed2", Color.FromHex("#F3F3F3"));
            resources.Add("NavegacionBarTabbed", Color.FromHex("#F4F4F4"));
            resources.Add("FrameGreen", Color.FromHex("#2F0F965C"));
            resources.Add("darkSeaGreenPlaceholder", Color.FromHex("#450F965C"));
            resources.Add("lipstickRed", Color.FromHex("#C20430"));
            resources.Add("Black", Color.FromHex("#000000"));
            resources.Add("brownGrey", Color.FromHex("#AEAEAE"));
            resources.Add("AccentColor", Color.FromHex("#0F965C"));
            resources.Add("BaseTextColor", Color.FromHex("#666666"));
            resources.Add("ListViewSelectedItemBackgroundColor", Color.FromHex("#44DA125F"));
            resources.Add("SplashBackgroundColor", Color.FromHex("#525ABB"));
            resources.Add("InverseTextColor", Color.White);
            resources.Add("BrandColor", Color.FromHex("#AD1457"));
            resources.Add("BrandNameColor", Color.FromHex("#FFFFFF"));
            resources.Add("BaseLightTextColor", Color.FromHex("#7B7B7B"));
            resources.Add("OverImageTextColor", Color.FromHex("#FFFFFF"));
            resources.Add("EcommercePromoTextColor", Color.FromHex("#FFFFFF"));
            resources.Add("SocialHeaderTextColor", Color.FromHex("#666666"));
            resources.Add("ArticleHeaderBackgroundColor", Color.FromHex("#F1F3F5"));
            resources.Add("CustomNavBarTextColor", Color.FromHex("#FFFFFF"));
            resources.Add("ListViewItemTextColor", Color.FromHex("#666666"));
            resources.Add("AboutHeaderBackgroundColor", Color.FromHex("#FFFFFF"));
            resources.Add("BasePageColor", Color.FromHex("#FFFFFF"));
            resources.Add("BaseTabbedPageColor", Color.FromHex("#FAFAFA"));
            resources.Add("MainWrapperBackgroundColor", Color.FromHex("#FFFFFF"));
            resources.Add("CategoriesListIconColor", Color.FromHex("#55000000"));
            resources.Add("DashboardIconColor", Color.FromHex("#FFFFFF"));
            resources.Add("ComplementColor", Color.FromHex("#525ABB"));
            resources.Add("TranslucidBlack", Color.FromHex("#44000000"));
            resources.Add("TranslucidWhite", Color.FromHex("#22FFFFFF"));
            resources.Add("OkColor", Color.FromHex("#22C064"));
            resources.Add("ErrorColor", Color.Red);
            resources.Add("WarningColor", Color.FromHex("#FFC107"));
            resources.Add("NotificationColor", Color.FromHex("#1274D1"));
            resources.Add("SaveButtonColor", Color.FromHex("#22C064"));
            resources.Add("DeleteButtonColor", Color.FromHex("#D50000"));
            resources.Add("LabelButtonColor", Color.FromHex("#FFFFFF"));
            resources.Add("PlaceholderColor", Color.FromHex("#22FFFFFF"));
            resources.Add("PlaceholderColorEntry", Color.FromHex("#FFFFFF"));
            resources.Add("RoundedLabelBackgroundColor", Color.FromHex("#525ABB"));
            resources.Add("MainMenuHeaderBackgroundColor", Color.FromHex("#384F63"));
            resources.Add("MainMenuBackgroundColor", Color.FromHex("#F1F3F5"));
            resources.Add("MainMenuSeparatorColor", Color.Transparent);
            resources.Add("MainMenuTextColor", Color.FromHex("#666666"));
            resources.Add("MainMenuIconColor", Color.FromHex("#666666"));
            resources.Add("ListViewSeparatorColor", Color.FromHex("#D3D3D3"));
            resources.Add("BaseSeparatorColor", Color.FromHex("#7B7B7B"));
            resources.Add("ChatRightBalloonBackgroundColor", Color.FromHex("#525ABB"));
            resources.Add("ChatBalloonFooterTextColor", Color.FromHex("#FFFFFF"));
            resources.Add("ChatRightTextColor", Color.FromHex("#FFFFFF"));
            resources.Add("ChatLeftTextColor", Color.FromHex("#FFFFFF"));
            resources.Add("CustomTabItemBadgeTranslationX", 6d);
            resources.Add("AndroidTabItemBadgeTranslationX", 12d);

            resources.Add(new Style(typeof(Switch))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter
                    {
                        Property = Switch.OnColorProperty,
                        Value = new OnPlatform<Color> { iOS = (Color)resources["AccentColor"] }
                    }
                }
            });

            // Sizes
            resources.Add("BaseFontSize", 16d);
            resources.Add("BaseButtonHeight", 44d);
            resources.Add("BaseButtonBorderRadius", 22d);
            resources.Add("MainMenuLabelFontsize", 18d);
            resources.Add("MainMenuIconFontsize", 20d);
            resources.Add("MainMenuHeaderFontsize", 18d);
            resources.Add("MainMenuLabelTranslationX", 10d);
            resources.Add("MainMenuChevronRightFontsize", 24d);
            resources.Add("MainMenuIconWidthRequest", 22d);

            // Fonts
            resources.Add("PoppinsRegularFontFamily", FontFamily("Poppins-Regular.ttf#Poppins-Medium", "Poppins-Medium"));
            resources.Add("PoppinsRegularFont", LabelFontStyle("PoppinsRegularFontFamily"));
            resources.Add("PoppinsMediumFontFamily", FontFamily("Poppins-Medium.ttf#Poppins-Medium", "Poppins-Medium"));
            resources.Add("PoppinsMediumFont", LabelFontStyle("PoppinsMediumFontFamily"));

            resources.Add("BackArrowImageButton", new Style(typeof(ImageButton))
            {
                Setters =
                {
                    new Setter { Property = ImageButton.SourceProperty, Value = ImageSource.FromFile("leftarrow") },
                    new Setter { Property = ImageButton.AspectProperty, Value = Aspect.AspectFit },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 20d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 20d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                }
            });

            resources.Add("BackArrowLayout", new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(15, 0, 10, 0) },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            resources.Add("MenuButtonMarginByPlatform", new OnPlatform<Thickness>
            {
                Android = new Thickness(-10, -10, -10, -10),
                iOS = new Thickness(-10, -10, -10, -10)
            });

            resources.Add("MenuButton", new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = resources["MenuButtonMarginByPlatform"] },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = Image.AspectProperty, Value = Aspect.AspectFit },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            resources.Add("PoppinsSemiBoldFontFamily", FontFamily("Poppins-SemiBold.ttf#Poppins-SemiBold", "Poppins-SemiBold"));
            resources.Add("PoppinsSemiBoldFont", LabelFontStyle("PoppinsSemiBoldFontFamily"));
            resources.Add("PoppinsBoldFontFamily", FontFamily("Poppins-Bold.ttf#Poppins-Bold", "Poppins-Bold"));
            resources.Add("PoppinsBoldFont", LabelFontStyle("PoppinsBoldFontFamily"));
            resources.Add("PoppinsExtraBoldFontFamily", FontFamily("Poppins-ExtraBold.ttf#Poppins-ExtraBold", "Poppins-ExtraBold"));
            resources.Add("PoppinsExtraBoldFont", LabelFontStyle("PoppinsExtraBoldFontFamily"));
            resources.Add("SeravekRegularFontFamily", FontFamily("Seravek-Regular.ttf#Seravek-Regular", "Seravek-Regular"));
            resources.Add("SeravekRegularFont", LabelFontStyle("SeravekRegularFontFamily"));

            resources.Add("GrialShapesFontFamily", FontFamily("grialshapes.ttf#grialshapes", "grialshapes"));
            resources.Add("IconsFontFamily", FontFamily("grialshapes.ttf#grialshapes", "grialshapes"));
            resources.Add("FontAwesomeFontFamily", FontFamily("fontawesome-webfont.ttf#FontAwesome", "FontAwesome"));
            resources.Add("IoniconsFontFamily", FontFamily("ionicons.ttf#ionicons", "ionicons"));

            var fontIcon = LabelFontStyle("IconsFontFamily");
            fontIcon.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 30d });
            resources.Add("FontIcon", fontIcon);
            resources.Add("IonicsFontIcon", LabelFontStyle("IoniconsFontFamily"));
            resources.Add("FontAwesomeFontIcon", LabelFontStyle("FontAwesomeFontFamily"));

            // Navigation
            resources.Add(new Style(typeof(NavigationPage))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value = resources["NavigationPrimary"] },
                    new Setter { Property = NavigationPage.BarTextColorProperty, Value = Color.White }
                }
            });

            resources.Add("HamburguerIcon", (FileImageSource)"hamburguer_icon.png");
            resources.Add("LogoImage", (FileImageSource)"iconAppSplash");

            // Buttons
            resources.Add("StandarButtonStyle", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.FontSizeProperty, Value = resources["BaseFontSize"] },
                    new Setter { Property = Button.BorderRadiusProperty, Value = 22 },
                    new Setter { Property = Button.BorderWidthProperty, Value = 0d },
                    new Setter { Property = Button.BorderColorProperty, Value = Color.Transparent },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = resources["BaseButtonHeight"] },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = new OnPlatform<Color> { Android = Color.FromHex("#D6D6D6") }
                    }
                }
            });

            var roundedButtonStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.FontSizeProperty, Value = resources["BaseFontSize"] },
                    new Setter { Property = Button.BorderRadiusProperty, Value = 22 },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = resources["BaseButtonHeight"] }
                }
            };
            resources.Add("RoundedButtonStyle", roundedButtonStyle);

            resources.Add("PrimaryActionButtonStyle", new Style(typeof(Button))
            {
                BasedOn = roundedButtonStyle,
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("AccentColor") },
                    new Setter { Property = Button.TextColorProperty, Value = Color.White },
                    new Setter { Property = Button.CornerRadiusProperty, Value = 25 },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 50d }
                }
            });

            resources.Add("PrimaryActionButtonStyleLinkedIn", new Style(typeof(Button))
            {
                BasedOn = roundedButtonStyle,
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("LinkedInColor") },
                    new Setter { Property = Button.TextColorProperty, Value = Color.White }
                }
            });

            resources.Add("SecondaryActionButtonStyle", new Style(typeof(Button))
            {
                BasedOn = roundedButtonStyle,
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ComplementColor") },
                    new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("LabelButtonColor") },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = resources["BaseButtonHeight"] }
                }
            });

            resources.Add("TransparentButtonStyle", new Style(typeof(Button))
            {
                BasedOn = roundedButtonStyle,
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("LabelButtonColor") },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = resources["BaseButtonHeight"] }
                }
            });

            // Forms
            resources.Add("flowForm", new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Vertical },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(40) },
                    new Setter { Property = StackLayout.SpacingProperty, Value = 0d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
                }
            });

            resources.Add("loginEntry", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                    new Setter { Property = Entry.TextColorProperty, Value = Color.White },
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = Color.White }
                }
            });

            resources.Add("registerEntry", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 50d },
                    new Setter { Property = Entry.FontSizeProperty, Value = 20d },
                    new Setter { Property = Entry.TextColorProperty, Value = resources["TextNormalColor"] },
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = resources["TextGrayColor"] }
                }
            });

            resources.Add("GothamMediumFontFamily", FontFamily("Verdana", "Verdana"));
            resources.Add("GothamBookFontFamily", FontFamily("Verdana", "Verdana"));
            resources.Add("GothamLightFontFamily", FontFamily("Verdana", "Verdana"));
            resources.Add("GothamBoldFontFamily", FontFamily("Verdana", "Verdana"));
            resources.Add("GothamBook", LabelFontStyle("GothamBookFontFamily"));
            resources.Add("GothamMedium", LabelFontStyle("GothamMediumFontFamily"));
            resources.Add("GothamLight", LabelFontStyle("GothamLightFontFamily"));
            resources.Add("GothamBold", LabelFontStyle("GothamBoldFontFamily"));

            // Labels
            resources.Add("TitlePage", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = resources["GothamMediumFontFamily"] },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap },
                    new Setter { Property = Label.FontSizeProperty, Value = 15d },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#000000") },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold }
                }
            });

            resources.Add("SubTitlePage", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = resources["GothamBookFontFamily"] },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap },
                    new Setter { Property = Label.FontSizeProperty, Value = 13d },
                    new Setter { Property = Label.TextColorProperty, Value = resources["TextNormalColor"] },
                    new Setter { Property = Label.FontAttributesProperty, Value = new FontAttributesConverter().ConvertFromInvariantString("Normal") }
                }
            });

            resources.Add("CircleLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap },
                    new Setter { Property = Label.FontSizeProperty, Value = 13d },
                    new Setter { Property = Label.TextColorProperty, Value = resources["TextNormalColor"] },
                    new Setter { Property = Label.FontAttributesProperty, Value = new FontAttributesConverter().ConvertFromInvariantString("Normal") }
                }
            });

            resources.Add("CalendarLabelDayLetter", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(10, 5, 10, 5) },
                    new Setter { Property = Label.FontSizeProperty, Value = 19d },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.TextColorProperty, Value = resources["TextNormalColor"] }
                }
            });

            resources.Add("CalendarLabelDayNumber", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(10, 5, 10, 5) },
                    new Setter { Property = Label.FontSizeProperty, Value = 19d },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.None },
                    new Setter { Property = Label.TextColorProperty, Value = resources["TextGrayColor"] },
                    new Setter { Property = Label.FontFamilyProperty, Value = resources["GothamMediumFontFamily"] }
                }
            });

            Resources.Add("SafeAreaInsets", default(Thickness));
            Resources.Add(resources);
        }
    }
}
