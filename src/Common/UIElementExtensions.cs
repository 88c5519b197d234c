using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Fenvato.Smartpoint.Plugin.Common
{
    /// <summary>
    /// Pictures of UI elements.
    /// </summary>
    public static class UIElementExtensions
    {
        /// <summary>
        /// Renders the element into a bitmap.
        /// </summary>
        /// <param name="element">The element to render.</param>
        /// <param name="scale">The scale of the bitmap to the element's size.</param>
        /// <param name="layout">Whether to measure and arrange the element first, as one that is in no window needs.</param>
        /// <returns>The element's picture.</returns>
        public static BitmapSource ToBitmapSource(this UIElement element, double scale, bool layout = true)
        {
            if (layout)
            {
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                element.Arrange(new Rect(element.DesiredSize));
            }

            Size size = element.RenderSize;
            var visual = new DrawingVisual();

            // A brush draws the element at the origin, wherever it stands in its parent.
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(element), null, new Rect(size));
            }

            var bitmap = new RenderTargetBitmap(
                Math.Max(1, (int)Math.Ceiling(size.Width * scale)),
                Math.Max(1, (int)Math.Ceiling(size.Height * scale)),
                96d * scale,
                96d * scale,
                PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }
    }
}
