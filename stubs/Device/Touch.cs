// A person's touches on the phone's screen, run on the main thread: taps, typing, list rows, pull-to-refresh, scrolling to the end.
using System.Linq;
using Xamarin.Forms;

namespace PhoneDevice
{
    static class Touch
    {
        public static void Tap(Target target)
        {
            switch (target.Element)
            {
                case Button button:
                    if (!button.IsEnabled) return;
                    button.SendPressed(); button.SendReleased(); button.SendClicked();
                    return;
                case ImageButton button:
                    if (!button.IsEnabled) return;
                    button.SendPressed(); button.SendReleased(); button.SendClicked();
                    return;
                case Span span:
                    foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(target.Owner);
                    return;
                case ToolbarItem item:
                    if (item.IsEnabled) ((IMenuItemController)item).Activate();
                    return;
                // A disabled Switch or CheckBox still flips here, while on an Android screen a
                // disabled control ignores touches.
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; return;
                case CheckBox check: check.IsChecked = !check.IsChecked; return;
            }
            if (target.Kind == "row") { Select(target); return; }
            if (target.Element is View view && view.IsEnabled && !view.InputTransparent)
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view);
        }

        public static void Type(Target target, string text)
        {
            switch (target.Element)
            {
                // The whole text replaces the old one in a single set, so TextChanged fires once,
                // and Completed follows at once, whereas on a device it comes only when the
                // keyboard's return key is pressed.
                case Entry entry: if (entry.IsEnabled) { entry.Text = text; entry.SendCompleted(); } return;
                case InputView input: if (input.IsEnabled) input.Text = text; return;
                case Picker picker:
                    var index = picker.Items.IndexOf(text);
                    picker.SelectedIndex = index >= 0 ? index : int.TryParse(text, out var n) ? n - 1 : -1;
                    return;
                case DatePicker date: if (System.DateTime.TryParse(text, out var day)) date.Date = day; return;
            }
        }

        public static void Select(Target row)
        {
            switch (row.Owner)
            {
                case ListView list:
                    if (row.Group >= 0) list.NotifyRowTapped(row.Group, row.Index, (Cell)row.Element);
                    else list.NotifyRowTapped(row.Index, (Cell)row.Element);
                    return;
                case Xamarin.Forms.CarouselView carousel: carousel.Position = row.Index; return;
                case SelectableItemsView selectable:
                    if (selectable.SelectionMode == SelectionMode.Multiple) selectable.SelectedItems.Add(row.Item);
                    else if (selectable.SelectionMode == SelectionMode.Single) selectable.SelectedItem = row.Item;
                    return;
                default:
                    row.Owner?.GetType().GetProperty("Position")?.SetValue(row.Owner, row.Index);
                    return;
            }
        }

        public static void Refresh(Target target)
        {
            if (target.Element is ListView list) { if (list.IsPullToRefreshEnabled && list.IsEnabled) list.SendRefreshing(); }
            else if ((target.Element as Element)?.Parent is RefreshView refresh && refresh.IsEnabled) refresh.IsRefreshing = true;
        }

        public static void More(Target target)
        {
            if (target.Element is ListView list)
            {
                var items = list.TemplatedItems;
                Cell last = null;
                if (!list.IsGroupingEnabled) last = items.Count > 0 ? items[items.Count - 1] : null;
                else if (items.Count > 0)
                {
                    var group = ((ITemplatedItemsList<Cell>)items).GetGroup(items.Count - 1);
                    last = group.Count > 0 ? group[group.Count - 1] : null;
                }
                if (last != null) list.SendCellAppearing(last);
            }
            else if (target.Element is ItemsView itemsView) itemsView.SendRemainingItemsThresholdReached();
        }
    }
}
