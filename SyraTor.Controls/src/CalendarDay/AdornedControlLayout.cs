/*
 * Holds the column count and zero-based column index that the day's horizontal layout assigns to
 * one wrapper, so that overlapping items sit side by side.
 */
namespace SyraTor.Controls.CalendarDay
{
    public class AdornedControlLayout
    {
        public AdornedControlLayout(int nrOfColumns, int columnIndex)
        {
            NrOfColumns = nrOfColumns;
            ColumnIndex = columnIndex;
        }

        public int NrOfColumns { get; set; }

        public int ColumnIndex { get; set; }
    }
}
