/*
 * Routing effects for the shared UI. Each constructor passes the name "performance.<Effect>",
 * which the platform projects must register their effect under. If no platform effect has that
 * name, the effect does nothing. RoundCornersEffect also defines an attached CornerRadius
 * property, and setting it puts the effect on the view, so XAML only needs to set the radius.
 */
using Xamarin.Forms;

namespace performance.Effects
{
    // Routing effects: the look they give is drawn by the phone's side of each effect.

    public class SafeAreaPageEffect : RoutingEffect
    {
        /// <summary>
        /// This name must equal the resolution group name plus the effect id exported on each
        /// platform.
        /// </summary>
        public SafeAreaPageEffect() : base("performance.SafeAreaPageEffect") { }
    }

    public class SafeAreaLayoutEffect : RoutingEffect
    {
        public SafeAreaLayoutEffect() : base("performance.SafeAreaLayoutEffect") { }
    }

    public class BorderlessEntryEffect : RoutingEffect
    {
        public BorderlessEntryEffect() : base("performance.BorderlessEntryEffect") { }
    }

    public class BorderlessEditorEffect : RoutingEffect
    {
        public BorderlessEditorEffect() : base("performance.BorderlessEditorEffect") { }
    }

    public class KeyboardGridEffect : RoutingEffect
    {
        public KeyboardGridEffect() : base("performance.KeyboardGridEffect") { }
    }

    public class KeyboardKeepOpenEntryEffect : RoutingEffect
    {
        public KeyboardKeepOpenEntryEffect() : base("performance.KeyboardKeepOpenEntryEffect") { }
    }

    public class ListViewScrollColorEffect : RoutingEffect
    {
        /// <summary>
        /// This is a plain CLR property, not a bindable one. Bindings cannot target it, and
        /// changing it later raises no notification.
        /// </summary>
        public Color ScrollBarColor { get; set; }

        public ListViewScrollColorEffect() : base("performance.ListViewScrollColorEffect") { }
    }

    /// <summary>
    /// Setting CornerRadius on a view adds this effect to it.
    /// </summary>
    public class RoundCornersEffect : RoutingEffect
    {
        /// <summary>
        /// The default is 0, and propertyChanged fires only when the value changes. Setting 0 on a
        /// fresh view therefore never adds the effect.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached("CornerRadius", typeof(int), typeof(RoundCornersEffect), 0,
                propertyChanged: OnCornerRadiusChanged);

        public RoundCornersEffect() : base("performance.RoundCornersEffect") { }

        public static int GetCornerRadius(BindableObject view) => (int)view.GetValue(CornerRadiusProperty);

        public static void SetCornerRadius(BindableObject view, int value) => view.SetValue(CornerRadiusProperty, value);

        static void OnCornerRadiusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The Any check keeps a view to a single RoundCornersEffect when the radius is set
            // more than once. Setting the radius back to 0 leaves the effect in place, and
            // bindables that are not Views are skipped.
            if (bindable is View view && !System.Linq.Enumerable.Any(view.Effects, e => e is RoundCornersEffect))
                view.Effects.Add(new RoundCornersEffect());
        }
    }
}
