/*
 * Builds, in code, the list row used on the leaderboard page: a ViewCell holding one right-aligned
 * label whose text joins the item's name with its level as a bold percentage. Both spans bind by
 * property name to whatever item becomes the cell's binding context, and the label's style is
 * looked up first in the page's resources, then in the application's.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    public partial class LeaderBoardPage : ContentPage
    {
        /// <summary>
        /// CreateContent runs the template's factory once, giving a single new ViewCell.
        /// </summary>
        private object LoadLeaderBoardItemTemplate() => CreateLeaderBoardItemTemplate().CreateContent();

        private DataTemplate CreateLeaderBoardItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 0, 3, 0),
                    FontSize = 15
                };
                // A dynamic resource keeps the colour in step if that resource is replaced later.
                label.SetDynamicResource(Label.TextColorProperty, "TextGrayColor");
                // FindStyle may return null, which leaves the label without a style.
                label.Style = FindStyle("PoppinsRegularFont");

                var nameSpan = new Span();
                nameSpan.SetBinding(Span.TextProperty, "NombreCompleto");

                var levelSpan = new Span { FontAttributes = FontAttributes.Bold };
                // For a NivelInt of 80 the span shows " - 80 %".
                levelSpan.SetBinding(Span.TextProperty, "NivelInt", stringFormat: " - {0} %");

                var formattedText = new FormattedString();
                formattedText.Spans.Add(nameSpan);
                formattedText.Spans.Add(levelSpan);
                label.FormattedText = formattedText;

                return new ViewCell { View = label };
            });
        }

        private Style FindStyle(string key)
        {
            object value;
            // Page entries win over application ones; a non-Style value under the key gives null
            // instead of falling through.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
