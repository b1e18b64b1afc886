/*
 * Trigger action that stretches a cached image to fill its bounds when fired.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace performance.Views.Me
{
	public class ErrorValidatorTriggerAction : TriggerAction<CachedImage>
	{
		protected override void Invoke(CachedImage sender)
		{
			if (sender != null)
				sender.Aspect = Aspect.Fill;
		}
	}
}
