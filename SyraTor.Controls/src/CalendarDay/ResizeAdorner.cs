/*
 * An adorner that draws two filled 20-by-10 handles, centred horizontally on the top and bottom
 * edges of the element. It shows a vertical resize cursor and marks every mouse event it handles
 * as handled. Mouse enter, mouse leave and left-button press are passed on to the adorned element,
 * which must be an AdornedControl or the cast throws. A press in the lower half counts as the
 * bottom handle.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace SyraTor.Controls.CalendarDay
{
    public class ResizeAdorner : Adorner
    {
        public ResizeAdorner(UIElement adornedElement) : base(adornedElement)
        {
            MouseLeave += MouseLeft;
            MouseEnter += MouseEntered;
            MouseLeftButtonDown += LeftMouseDown;
            MouseLeftButtonUp += LeftMouseUp;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Drawing uses DesiredSize, while the press test below uses RenderSize.
            Rect adornedElementRect = new Rect(AdornedElement.DesiredSize);

            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Black);
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Black), 1.5);
            int square = 20;
            int height = 10;

            Cursor = System.Windows.Input.Cursors.SizeNS;

            // The integer division square / 2 gives 10, so on a width of 100 the handles span x =
            // 40 to 60. The bottom handle starts 10 units above the bottom edge.
            drawingContext.DrawRectangle(renderBrush, renderPen, new Rect(new Point(adornedElementRect.Right / 2 - square / 2, 0), new Size(square, height)));
            drawingContext.DrawRectangle(renderBrush, renderPen, new Rect(new Point(adornedElementRect.Right / 2 - square / 2, (adornedElementRect.Bottom - height)), new Size(square, height)));
        }

        private void MouseEntered(object sender, System.Windows.Input.MouseEventArgs e)
        {
            e.Handled = true;
            ((AdornedControl)AdornedElement).AdornerMouseEnter();
        }

        private void MouseLeft(object sender, System.Windows.Input.MouseEventArgs e)
        {
            e.Handled = true;
            ((AdornedControl)AdornedElement).AdornerMouseLeft();
        }
        private void LeftMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void LeftMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;

            Point y = e.GetPosition(this);
            AdornerType adornerType;

            // The test is strictly greater than. With a height of 60, y = 31 gives Bottom and y =
            // 30 gives Top.
            if (y.Y > AdornedElement.RenderSize.Height / 2)
            {
                adornerType = AdornerType.Bottom;
            }
            else
            {
                adornerType = AdornerType.Top;
            }

            ((AdornedControl)AdornedElement).AdornerMouseDown(e, adornerType);
        }
    }

    /// <summary>
    /// Which handle a press chose, decided by the half of the element's height it falls in.
    /// </summary>
    public enum AdornerType
    {
        Top,
        Bottom
    }
}
