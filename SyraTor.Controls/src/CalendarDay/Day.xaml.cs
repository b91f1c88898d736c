/*
 * A WPF user control that shows items on the EventContainer canvas, each wrapped in an
 * AdornedControl and keyed by the item's identifier. Adding or removing an item reruns the
 * horizontal layout, which gives every wrapper a column index and a column count so that
 * overlapping spans share the width. Loading and resizing call UpdateSizeAndLocation on every
 * wrapper. Setting DaysManager moves this day's registration from the old manager to the new one.
 * A press and release within 180 ms reports the click's height fraction to that manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SyraTor.Controls.CalendarDay
{
    /// <summary>
    /// Interaction logic for Day.xaml
    /// </summary>
    public partial class Day : UserControl, IDayManager
    {
        /// <summary>
        /// Insertion order matters here: layout places items in this order, so earlier items claim
        /// lower columns first.
        /// </summary>
        List<AdornedControl> Controls = new List<AdornedControl>();
        /// <summary>
        /// Must stay in step with Controls. AddItem and RemoveItem update both collections, and
        /// RemoveAll replaces both.
        /// </summary>
        Dictionary<string, AdornedControl> AdornedControls = new Dictionary<string, AdornedControl>();
        public Day()
        {
            this.InitializeComponent();
        }

        private void DayLoaded(object sender, RoutedEventArgs e)
        {
            ResizeChildElements(null, null);
        }

        /// <summary>
        /// The default of -1 means "not set", and GetHeight then falls back to the container's
        /// actual height.
        /// </summary>
        public static readonly DependencyProperty OutSideSetHeightProperty = DependencyProperty.Register(nameof(OutSideSetHeight), typeof(double), typeof(Day), new PropertyMetadata(-1.0));
        public double OutSideSetHeight
        {
            get { return (double)GetValue(OutSideSetHeightProperty); }
            set { SetValue(OutSideSetHeightProperty, value); }
        }

        public double GetHeight()
        {
            if (OutSideSetHeight != -1)
            {
                return OutSideSetHeight;
            }
            return Container.ActualHeight;
        }

        public double GetWidth()
        {
            return Container.ActualWidth;
        }

        private void DaySizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResizeChildElements(null, null);
        }

        /// <summary>
        /// Called from the load and size-change handlers with null arguments, which the method
        /// never reads.
        /// </summary>
        private void ResizeChildElements(object sender, System.Timers.ElapsedEventArgs e)
        {
            foreach (var control in Controls)
            {
                control.UpdateSizeAndLocation();
            }
        }

        public void HorizontallyRelayoutItems()
        {
            // clear all parameters
            foreach (var item in Controls)
            {
                // Wrappers without instructions are skipped by the collision filter below, so each
                // item is only compared with items already placed in this pass. Its own
                // instructions are still null while it is being checked, so it never collides with
                // itself.
                item.LayoutInstructions = null;
            }

            // find intersection
            foreach (var control in Controls)
            {
                int startIndex = 0;
                int noOfColumn = 1;

                // Overlap test: the start lies strictly inside x, or the end lies strictly inside
                // x, or the control encloses x. Back-to-back spans do not collide. For example,
                // 0.1–0.2 followed by 0.2–0.3 fails all three tests. Identical spans do collide,
                // through the third test.
                var colliding = Controls.Where((x) => ((control.CurrentStart > x.CurrentStart && control.CurrentStart < x.CurrentEnd) ||
                    (control.CurrentEnd > x.CurrentStart && control.CurrentEnd < x.CurrentEnd) ||
                    (control.CurrentEnd >= x.CurrentEnd && control.CurrentStart <= x.CurrentStart))
                                                       && x.LayoutInstructions != null);

                if (colliding.Any())
                {
                    // The item goes one column right of the rightmost colliding item, and every
                    // colliding item widens to the new count unless it already has more columns.
                    // Example: A at 0, then B overlapping A gives index 1, so A and B both get 2
                    // columns.
                    startIndex = colliding.Max((x) => x.LayoutInstructions.ColumnIndex) + 1;
                    noOfColumn = startIndex + 1;

                    foreach (var item in colliding)
                    {
                        item.LayoutInstructions.NrOfColumns = Math.Max(item.LayoutInstructions.NrOfColumns, noOfColumn);
                    }
                }

                control.LayoutInstructions = new AdornedControlLayout(noOfColumn, startIndex);
            }

            foreach (var control in Controls)
            {
                // Runs only after every count is final, because a later item can still widen the
                // counts of earlier ones.
                control.SetWidthAndOffset();
            }
        }

        /// <summary>
        /// A null item or an empty identifier is ignored without any error.
        /// </summary>
        public void AddItem<T> (T item) where T : UserControl, IAdornerContent
        {
            if (item == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(item.GetIdentifier()))
            {
                return;
            }

            // An item with an identifier already present replaces the earlier one.
            RemoveItem(item);

            AdornedControl control = new AdornedControl();
            // Marking the wrapper's mouse-down as handled means ordinary handlers higher in the
            // tree skip it.
            control.MouseDown += ClickCatcher;
            control.DayControl = this;
            control.CurrentStart = 0.1;
            control.CurrentEnd = 0.2;
            control.ContentField = item;

            EventContainer.Children.Add(control);
            Canvas.SetTop(control, 0);
            Canvas.SetLeft(control, 0);

            Controls.Add(control);

            AdornedControls[item.GetIdentifier()] = control;

            // The relayout comes first, so the new wrapper already has its column before its size
            // and location are computed.
            HorizontallyRelayoutItems();
            control.UpdateSizeAndLocation();
        }

        private void ClickCatcher(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// The lookup is by identifier, not by reference, so a different instance with the same
        /// identifier removes the stored wrapper.
        /// </summary>
        public void RemoveItem<T>(T item) where T : UserControl, IAdornerContent
        {
            if (item == null)
            {
                return;
            }

            if (!AdornedControls.ContainsKey(item.GetIdentifier()))
            {
                return;
            }

            AdornedControl current = AdornedControls[item.GetIdentifier()];
            AdornedControls.Remove(item.GetIdentifier());

            EventContainer.Children.Remove(current);
            Controls.Remove(current);
            // The remaining items are laid out again so that their columns and counts match the
            // smaller set.
            HorizontallyRelayoutItems();
        }

        public void RemoveAll()
        {
            // No relayout is needed because nothing remains. The collections are replaced with new
            // ones instead of being cleared.
            EventContainer.Children.Clear();
            AdornedControls = new Dictionary<string, AdornedControl>();
            Controls = new List<AdornedControl>();
        }

        public int GetItemCount()
        {
            return AdornedControls.Count;
        }

        #region Day Manager stuff

        public static readonly DependencyProperty DaysManagerProperty = 
            DependencyProperty.Register(nameof(DaysManager), typeof(IDaysManager), typeof(Day), new PropertyMetadata(null, DaysManagerSet));


        public IDaysManager DaysManager
        {
            get { return (IDaysManager)GetValue(DaysManagerProperty); }
            set { SetValue(DaysManagerProperty, value); }
        }

        /// <summary>
        /// Assigning null only deregisters this day, and assigning a first manager only registers
        /// it.
        /// </summary>
        private static void DaysManagerSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (e.OldValue as IDaysManager)?.DeregisterDay((Day)d);
            (e.NewValue as IDaysManager)?.RegisterDay((Day)d);
        }
        #endregion

        /// <summary>
        /// MinValue marks that no press has been recorded, and the mouse-up handler then ignores
        /// the release.
        /// </summary>
        TimeSpan timeDown = TimeSpan.MinValue;
        private void DayMouseDownEvent(object sender, MouseButtonEventArgs e)
        {
            timeDown = DateTime.Now.TimeOfDay;
        }

        private void DayMouseUpEvent(object sender, MouseButtonEventArgs e)
        {
            if (timeDown == TimeSpan.MinValue || (DateTime.Now.TimeOfDay - timeDown).TotalMilliseconds > 180)
            {
                return;
            }

            double y = e.GetPosition(this).Y;
            // The value is a fraction of the height. For example, y = 150 with a height of 600
            // gives 0.25.
            double position = y / GetHeight();

            // DaysManager must be set before a short click arrives.
            DaysManager.ReportClick(this, position);

        }
    }
}
