/*
 * Places one calendar item on a day's canvas and lets the user resize it by dragging adorner
 * handles. When the mouse enters, a ResizeAdorner is created if the content allows manipulation.
 * It is removed only when neither the control nor the adorner has the mouse and no drag runs. The
 * adorner starts a drag through AdornerMouseDown, which captures the mouse so that Dragged and
 * DragEnded keep receiving events. Each move clamps one edge, resizes the item and calls
 * ReportChange; the release re-lays out the day's columns and calls ReportFinalChange. DayControl
 * and LayoutInstructions must be set before any layout method runs.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace SyraTor.Controls.CalendarDay
{
    /// <summary>
    /// Holds one item of a Day on its canvas: placed vertically by CurrentStart and CurrentEnd
    /// (fractions of the day's height) and horizontally by LayoutInstructions. While its content
    /// allows manipulation, a ResizeAdorner lets the user drag the start or the end.
    /// </summary>
    public class AdornedControl : ContentControl, IAdornedContainer
    {
        ResizeAdorner adorner;
        bool mouseOnAdorner;
        AdornerType? dragging;

        public AdornedControl()
        {
            MouseEnter += (sender, e) => ShowAdorner();
            MouseLeave += (sender, e) => HideAdornerUnlessInUse();
            MouseMove += Dragged;
            MouseLeftButtonUp += DragEnded;
        }

        public Day DayControl { get; set; }

        public double CurrentStart { get; set; }

        public double CurrentEnd { get; set; }

        public AdornedControlLayout LayoutInstructions { get; set; }

        IAdornerContent contentField;
        /// <summary>
        /// The content is shown and gets a RequestChange that moves the item to its real times.
        /// </summary>
        public IAdornerContent ContentField
        {
            get => contentField;
            set
            {
                contentField = value;
                Content = value;
                // Content moves the item through this delegate: the fractions are stored, the
                // day's columns are re-laid out, and then this item is placed and sized.
                value.RequestChange = (start, end) =>
                {
                    CurrentStart = start;
                    CurrentEnd = end;
                    DayControl.HorizontallyRelayoutItems();
                    UpdateSizeAndLocation();
                };
            }
        }

        public void UpdateSizeAndLocation()
        {
            var dayHeight = DayControl.GetHeight();
            Canvas.SetTop(this, CurrentStart * dayHeight);
            // Example: start 0.25, end 0.5 and a day height of 960 give top 240 and height 240.
            // Max keeps the height at 0 if end lies before start.
            Height = Math.Max(0, (CurrentEnd - CurrentStart) * dayHeight);
            SetWidthAndOffset();
        }

        public void SetWidthAndOffset()
        {
            // Example: a day 300 wide with 3 columns gives width 100, and column index 2 gives
            // left 200.
            var width = DayControl.GetWidth() / LayoutInstructions.NrOfColumns;
            Width = width;
            Canvas.SetLeft(this, LayoutInstructions.ColumnIndex * width);
        }

        void ShowAdorner()
        {
            // Returns when an adorner is already shown, or when the content is null or forbids
            // manipulation; `!= true` treats a null result as false.
            if (adorner != null || ContentField?.GetManipulationAllowed() != true)
                return;
            adorner = new ResizeAdorner(this);
            // The null check skips the add when no adorner layer lies above the control.
            AdornerLayer.GetAdornerLayer(this)?.Add(adorner);
        }

        void HideAdornerUnlessInUse()
        {
            // Any one of these keeps the adorner: the mouse on the handle (the callback flag or
            // IsMouseOver), the mouse on the control, or a drag in progress.
            if (adorner == null || mouseOnAdorner || adorner.IsMouseOver || IsMouseOver || dragging != null)
                return;
            AdornerLayer.GetAdornerLayer(this)?.Remove(adorner);
            adorner = null;
        }

        public void AdornerMouseEnter()
        {
            mouseOnAdorner = true;
        }

        public void AdornerMouseLeft()
        {
            mouseOnAdorner = false;
            HideAdornerUnlessInUse();
        }

        /// <summary>
        /// Starts dragging the top (CurrentStart) or the bottom (CurrentEnd) edge.
        /// </summary>
        public void AdornerMouseDown(MouseButtonEventArgs e, AdornerType adornerType)
        {
            dragging = adornerType;
            // Capture sends moves and the button release to this control even after the pointer
            // leaves it, so the whole drag is seen.
            CaptureMouse();
        }

        void Dragged(object sender, MouseEventArgs e)
        {
            if (dragging == null)
                return;
            // Pointer height as a fraction of the day: y 480 on a 960-high day gives 0.5.
            var position = e.GetPosition(DayControl).Y / DayControl.GetHeight();
            // The top stays within [0, CurrentEnd] and the bottom within [CurrentStart, 1].
            // Example: end 0.5 and a top dragged to 0.7 give start 0.5 and height 0.
            if (dragging == AdornerType.Top)
                CurrentStart = Math.Max(0, Math.Min(position, CurrentEnd));
            else
                CurrentEnd = Math.Min(1, Math.Max(position, CurrentStart));
            UpdateSizeAndLocation();
            ContentField.ReportChange(CurrentStart, CurrentEnd);
        }

        void DragEnded(object sender, MouseButtonEventArgs e)
        {
            // A button release without a drag is ignored.
            if (dragging == null)
                return;
            dragging = null;
            ReleaseMouseCapture();
            // Columns are re-laid out only once the drag ends, not on each move.
            DayControl.HorizontallyRelayoutItems();
            ContentField.ReportFinalChange(CurrentStart, CurrentEnd);
            // Checked again because a mouse leave during the drag returned early while dragging
            // was set.
            HideAdornerUnlessInUse();
        }
    }
}
