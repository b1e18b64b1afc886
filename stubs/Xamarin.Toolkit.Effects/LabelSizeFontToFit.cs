// Stand-in for the Xamarin.Toolkit.Effects package: the effect that shrinks a label's font to fit; the platform side resolves it by its id.
using Xamarin.Forms;

namespace Xamarin.Toolkit.Effects
{
    public class LabelSizeFontToFit : RoutingEffect
    {
        public LabelSizeFontToFit() : base("Xamarin.LabelSizeFontToFit")
        {
        }
    }
}
