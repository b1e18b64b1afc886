// Stands in for Android.Views: the types the head names (View, MotionEvent, SoftInput).
namespace Android.Views
{
    public class View { }

    public class MotionEvent { }

    public enum SoftInput { AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }
}
