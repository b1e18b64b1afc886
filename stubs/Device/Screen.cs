// The phone's display: reads the page on screen as text, numbering what can be touched or typed into, and performs those touches.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace PhoneDevice
{
    /// <summary>Something on screen with a number: a control, a span link, a toolbar item, a list or a list row.</summary>
    public sealed class Target
    {
        public string Kind;    // tap, input, switch, picker, toolbar, list, row
        public object Element; // the control, span, toolbar item, list, or (for a row) its cell or row view
        public View Owner;     // a span's label, a row's list
        public int Group = -1, Index;
        public object Item;    // a row's item
    }

    public sealed class Screen
    {
        static readonly ConditionalWeakTable<View, Dictionary<object, View>> rowViews = new ConditionalWeakTable<View, Dictionary<object, View>>();
        readonly StringBuilder text = new StringBuilder();

        public List<Target> Targets { get; } = new List<Target>();
        public string Text => text.ToString();

        /// <summary>Reads the screen; call it on the main thread.</summary>
        public static Screen Read(Platform platform, bool closed)
        {
            var screen = new Screen();
            if (closed) screen.Line(0, "(the app is closed)");
            else if (platform?.VisiblePage == null) screen.Line(0, "(starting)");
            else screen.ReadPage(platform.VisiblePage);
            foreach (var dialog in platform?.Dialogs ?? new Dialog[0]) screen.ReadDialog(dialog);
            return screen;
        }

        void Line(int depth, string line) => text.Append(' ', depth * 2).AppendLine(line);

        string Number(string kind, object element, View owner = null, object item = null, int group = -1, int index = 0)
        {
            Targets.Add(new Target { Kind = kind, Element = element, Owner = owner, Item = item, Group = group, Index = index });
            return "[" + Targets.Count + "] ";
        }

        void ReadPage(Page page)
        {
            var back = page.Parent is NavigationPage nav && nav.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasNavigationBar(page) && NavigationPage.GetHasBackButton(page) ? "< " : "";
            // A page with no Title is headed by its type name here, a label the phone itself never
            // shows in its title bar.
            Line(0, "== " + back + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title) + " ==");
            if (NavigationPage.GetHasNavigationBar(page)) Walk(NavigationPage.GetTitleView(page), 1, false);
            foreach (var item in page.ToolbarItems) Line(1, Number("toolbar", item) + "toolbar: " + (item.Text ?? Source(item.IconImageSource)));
            if (page.IsBusy) Line(0, "(busy)");
            if (page is ContentPage content) Walk(content.Content, 0, false);
            else foreach (var child in ((IElementController)page).LogicalChildren) if (!(child is Page)) Walk(child, 0, false);
        }

        void ReadDialog(Dialog dialog)
        {
            Line(0, "-- " + (dialog.IsActionSheet ? "choose" : "alert") + (string.IsNullOrEmpty(dialog.Title) ? "" : ": " + dialog.Title) + " --");
            if (!string.IsNullOrEmpty(dialog.Message)) Line(1, dialog.Message);
            if (dialog.IsActionSheet)
            {
                var k = 0;
                foreach (var button in Choices(dialog)) Line(1, "[choose " + ++k + "] " + button);
            }
            else if (dialog.Accept != null) Line(1, "[yes] " + dialog.Accept);
            if (dialog.Cancel != null) Line(1, "[no] " + dialog.Cancel);
        }

        public static List<string> Choices(Dialog dialog) =>
            (dialog.Destruction != null ? new[] { dialog.Destruction } : new string[0]).Concat(dialog.Items).ToList();

        void Walk(Element element, int depth, bool interactiveOnly)
        {
            // Only IsVisible hides an element here; one with Opacity 0, zero size or scrolled out
            // of view is still read, though a person looking at the phone would not see it.
            if (element == null || element is VisualElement visual && !visual.IsVisible) return;
            switch (element)
            {
                case Label label:
                    var labelText = LabelText(label);
                    if (Tappable(label)) Line(depth, Number("tap", label) + "tap: " + labelText);
                    else if (!interactiveOnly && !string.IsNullOrWhiteSpace(labelText)) Line(depth, labelText);
                    foreach (var span in label.FormattedText?.Spans ?? Enumerable.Empty<Span>())
                        if (span.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) Line(depth + 1, Number("tap", span, label) + "link: " + span.Text);
                    return;
                case Button button:
                    Line(depth, Number("tap", button) + "button: " + (button.Text ?? Source(button.ImageSource)) + Disabled(button));
                    return;
                case ImageButton imageButton:
                    Line(depth, Number("tap", imageButton) + "image-button: " + Source(imageButton.Source) + Disabled(imageButton));
                    return;
                case InputView input:
                    var value = input.Text;
                    if (input is Entry entry && entry.IsPassword && !string.IsNullOrEmpty(value)) value = new string('*', value.Length);
                    var kind = input is Editor ? "editor" : input is SearchBar ? "search" : "entry";
                    Line(depth, Number("input", input) + kind + ": " + (string.IsNullOrEmpty(value) ? "(" + input.Placeholder + ")" : "\"" + value + "\"") + Disabled(input));
                    return;
                case Switch toggle:
                    Line(depth, Number("switch", toggle) + "switch: " + (toggle.IsToggled ? "on" : "off"));
                    return;
                case CheckBox check:
                    Line(depth, Number("switch", check) + "check: " + (check.IsChecked ? "[x]" : "[ ]"));
                    return;
                case Picker picker:
                    Line(depth, Number("picker", picker) + "picker: " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(" + picker.Title + ")"));
                    return;
                case DatePicker date:
                    // The date always reads as yyyy-MM-dd here, ignoring DatePicker.Format, which
                    // Xamarin.Forms uses for the shown text and which defaults to the short date
                    // pattern "d".
                    Line(depth, Number("picker", date) + "date: " + date.Date.ToString("yyyy-MM-dd"));
                    return;
                case WebView web:
                    if (!interactiveOnly) Line(depth, "web: " + (web.Source is UrlWebViewSource url ? url.Url : web.Source is HtmlWebViewSource ? "(html)" : "(none)"));
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning && !interactiveOnly) Line(depth, "(loading)");
                    return;
                case ListView list:
                    ReadList(list, depth);
                    return;
            }
            if (element is View view && !(view is Layout))
            {
                if (ItemsOf(view, out var items)) { ReadItems(view, items, depth); return; }
                if (ImageOf(view, out var source))
                {
                    if (Tappable(view)) Line(depth, Number("tap", view) + "image: " + Source(source));
                    else if (!interactiveOnly) Line(depth, "image: " + Source(source));
                    return;
                }
            }
            if (element is View area && Tappable(area))
            {
                Line(depth, Number("tap", area) + "tap: " + string.Join(" | ", Texts(area)));
                if (!HasInteractive(area)) return;
                depth++;
                interactiveOnly = true;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Walk(child, depth, interactiveOnly);
        }

        void ReadList(ListView list, int depth)
        {
            Line(depth, Number("list", list) + "list" + (list.IsRefreshing ? " (refreshing)" : "") + ":");
            Walk(list.HeaderElement, depth + 1, false);
            var items = list.TemplatedItems;
            if (list.IsGroupingEnabled)
                for (int g = 0; g < items.Count; g++)
                {
                    Line(depth + 1, "-- " + CellText(items[g]) + " --");
                    var group = ((ITemplatedItemsList<Cell>)items).GetGroup(g);
                    for (int i = 0; i < group.Count; i++) ReadRow(list, group[i], g, i, depth + 1);
                }
            else
                for (int i = 0; i < items.Count; i++) ReadRow(list, items[i], -1, i, depth + 1);
            Walk(list.FooterElement, depth + 1, false);
        }

        void ReadRow(ListView list, Cell cell, int group, int index, int depth)
        {
            if (cell == null || !cell.IsEnabled && cell is ViewCell vc0 && vc0.View?.IsVisible == false) return;
            Line(depth, Number("row", cell, list, cell.BindingContext, group, index) + "row: " + CellText(cell));
            if (cell is ViewCell viewCell && HasInteractive(viewCell.View)) Walk(viewCell.View, depth + 1, true);
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text: return Join(new[] { text.Text, text.Detail });
                case ViewCell view: return Join(Texts(view.View));
                case SwitchCell toggle: return toggle.Text + ": " + (toggle.On ? "on" : "off");
                case EntryCell entry: return entry.Label + ": " + entry.Text;
                default: return cell?.BindingContext?.ToString() ?? "";
            }
        }

        void ReadItems(View owner, IEnumerable items, int depth)
        {
            var refreshing = owner.Parent is RefreshView refresh && refresh.IsRefreshing;
            Line(depth, Number("list", owner) + "list" + (refreshing ? " (refreshing)" : "") + ":");
            if (owner is StructuredItemsView structured && structured.Header is View header) Walk(header, depth + 1, false);
            int index = 0;
            foreach (var item in items)
            {
                var view = RowView(owner, item);
                var rowText = view != null ? Join(Texts(view)) : item?.ToString();
                Line(depth + 1, Number("row", view, owner, item, -1, index++) + "row: " + rowText);
                if (view != null && HasInteractive(view)) Walk(view, depth + 2, true);
            }
            if (index == 0 && owner is ItemsView itemsView && itemsView.EmptyView != null)
            {
                if (itemsView.EmptyView is View empty) Walk(empty, depth + 1, false); else Line(depth + 1, itemsView.EmptyView.ToString());
            }
        }

        /// <summary>A row of a templated list (CollectionView, CarouselView, a carousel control), made once per item.</summary>
        static View RowView(View owner, object item)
        {
            // Every item gets a view of its own, kept per list and item and read even when far off
            // screen, while a CollectionView on Android builds views only for rows near the screen
            // and reuses them.
            var views = rowViews.GetOrCreateValue(owner);
            if (item != null && views.TryGetValue(item, out var made)) return made;
            var template = owner.GetType().GetProperty("ItemTemplate")?.GetValue(owner) as DataTemplate;
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, owner);
            var content = template?.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View;
            if (view == null) return null;
            view.BindingContext = item;
            view.Parent = owner;
            if (item != null) views[item] = view;
            return view;
        }

        static bool ItemsOf(View view, out IEnumerable items)
        {
            items = null;
            var type = view.GetType();
            var source = type.GetProperty("ItemsSource");
            if (source == null || !typeof(IEnumerable).IsAssignableFrom(source.PropertyType) || type.GetProperty("ItemTemplate") == null) return false;
            items = source.GetValue(view) as IEnumerable ?? new object[0];
            return true;
        }

        static bool ImageOf(View view, out ImageSource source)
        {
            source = null;
            var property = view.GetType().GetProperty("Source");
            if (property == null || !typeof(ImageSource).IsAssignableFrom(property.PropertyType)) return false;
            source = property.GetValue(view) as ImageSource;
            return true;
        }

        static string LabelText(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        static string Source(ImageSource source)
        {
            switch (source)
            {
                case null: return "(none)";
                case FileImageSource file: return string.IsNullOrEmpty(file.File) ? "(none)" : file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case FontImageSource font: return "glyph " + font.Glyph;
                default: return "(" + source.GetType().Name + ")";
            }
        }

        static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

        static string Join(IEnumerable<string> parts) => string.Join(" | ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));

        static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>The texts a person reads inside a view: labels, buttons, entries, else image names.</summary>
        static List<string> Texts(Element element)
        {
            var texts = new List<string>();
            var images = new List<string>();
            void Collect(Element e)
            {
                if (e == null || e is VisualElement v && !v.IsVisible) return;
                switch (e)
                {
                    case Label l: texts.Add(LabelText(l)); return;
                    case Button b: texts.Add(b.Text); return;
                    case InputView i: texts.Add(string.IsNullOrEmpty(i.Text) ? i.Placeholder : i.Text); return;
                }
                if (e is View view && !(view is Layout) && ImageOf(view, out var source)) { images.Add(Source(source)); return; }
                foreach (var child in ((IElementController)e).LogicalChildren) Collect(child);
            }
            Collect(element);
            texts.RemoveAll(string.IsNullOrWhiteSpace);
            return texts.Count > 0 ? texts : images;
        }

        static bool HasInteractive(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is VisualElement v && !v.IsVisible) continue;
                if (child is Button || child is ImageButton || child is InputView || child is Switch || child is CheckBox || child is Picker || child is DatePicker || child is ListView) return true;
                if (child is View view && (Tappable(view) || !(view is Layout) && ItemsOf(view, out _))) return true;
                if (child is Label label && label.FormattedText?.Spans.Any(s => s.GestureRecognizers.Count > 0) == true) return true;
                if (HasInteractive(child)) return true;
            }
            return false;
        }
    }
}
