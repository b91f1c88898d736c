/*
 * Column and row of a worksheet cell, as found by the placeholder searches.
 */
namespace SyraTor.Excel
{
    public class ExcelPoint
    {
        public ExcelPoint(int col, int row)
        {
            this.Col = col;
            this.Row = row;
        }
        public int Col { get; set; }
        public int Row { get; set; }
    }
}
