/*
 * Adorner that outlines the adorned element with a red border 3 units wide over a transparent
 * fill.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Fenvato.Smartpoint.Plugin.Common
{
    internal class UIElementAdorner : Adorner
    {
        internal UIElementAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The rectangle uses the element's DesiredSize from its last measure and starts at the
            // adorner's origin, so it can differ from the element's arranged size.
            var renderRect = new Rect(AdornedElement.DesiredSize);

            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Transparent);
            renderBrush.Opacity = 0.5;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Red), 3);

            drawingContext.DrawRectangle(renderBrush, renderPen, renderRect);
        }
    }
}
