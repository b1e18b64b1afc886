/*
 * Lets the user scale the wrapped content with a pinch and drag it with a pan once it is zoomed
 * in. Both gestures write the content's Scale and TranslationX/Y. The shared xOffset and yOffset
 * hold the translation saved when the last gesture completed, and the next gesture starts from
 * them. Translation is always clamped between -size*(scale-1) and 0, so with the anchor at the
 * top-left corner the scaled content always covers the container. Panning does nothing until the
 * scale is above 1.
 */
using System;
using Xamarin.Forms;

namespace performance.Controls
{
    /// <summary>
    /// Holds one view that the user can zoom with two fingers and move with one.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        double currentScale = 1;
        double startScale = 1;
        double xOffset;
        double yOffset;

        public PinchToZoomContainer()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);

            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(panGesture);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;

            if (e.Status == GestureStatus.Started)
            {
                startScale = Content.Scale;
                // The anchor is set to the top-left corner so that Scale grows the content right
                // and down. The translation maths and the clamp range below assume this.
                Content.AnchorX = 0;
                Content.AnchorY = 0;
            }
            else if (e.Status == GestureStatus.Running)
            {
                // e.Scale is the ratio since the previous update, so its excess over 1 is added,
                // weighted by startScale, and the result never falls below 1. Example:
                // currentScale 2, startScale 2, e.Scale 1.1 gives 2 + 0.1*2 = 2.2.
                currentScale = Math.Max(1, currentScale + (e.Scale - 1) * startScale);

                // The point between the fingers stays where it is while the view grows.
                double renderedX = Content.X + xOffset;
                // ScaleOrigin is given as a fraction of the container. These lines turn it into a
                // fraction of the content's unscaled width, allowing for the saved offset and
                // startScale.
                double deltaX = renderedX / Width;
                double deltaWidth = Width / (Content.Width * startScale);
                double originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;

                double renderedY = Content.Y + yOffset;
                double deltaY = renderedY / Height;
                double deltaHeight = Height / (Content.Height * startScale);
                double originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;

                // Shifts the content back by how far the origin point moves as the scale goes from
                // startScale to currentScale, so that point stays under the fingers.
                double targetX = xOffset - (originX * Content.Width) * (currentScale - startScale);
                double targetY = yOffset - (originY * Content.Height) * (currentScale - startScale);

                // Example: width 100 at scale 2 allows TranslationX from -100 to 0, so neither
                // edge can be dragged inside the container.
                Content.TranslationX = Clamp(targetX, -Content.Width * (currentScale - 1), 0);
                Content.TranslationY = Clamp(targetY, -Content.Height * (currentScale - 1), 0);
                Content.Scale = currentScale;
            }
            else if (e.Status == GestureStatus.Completed)
            {
                // The translation is saved so the next pinch or pan starts from here rather than
                // jumping back to the old offset.
                xOffset = Content.TranslationX;
                yOffset = Content.TranslationY;
            }
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // At scale 1 or below the clamp range would be 0 to 0, so there is nothing to pan.
            if (Content == null || Content.Scale <= 1)
                return;

            if (e.StatusType == GestureStatus.Running)
            {
                // TotalX is the distance since the pan began, so it is added to the offset saved
                // at the last Completed, not to the live translation.
                Content.TranslationX = Clamp(xOffset + e.TotalX, -Content.Width * (Content.Scale - 1), 0);
                Content.TranslationY = Clamp(yOffset + e.TotalY, -Content.Height * (Content.Scale - 1), 0);
            }
            else if (e.StatusType == GestureStatus.Completed)
            {
                xOffset = Content.TranslationX;
                yOffset = Content.TranslationY;
            }
        }

        /// <summary>
        /// Max is applied last, so if min exceeds max the result is max.
        /// </summary>
        static double Clamp(double value, double min, double max) => Math.Min(Math.Max(value, min), max);
    }
}
