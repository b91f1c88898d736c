/*
 * Fills an Excel template: the constructor loads it through PackageCreator, and every edit goes to
 * one worksheet that is resolved on first use. Placeholders are located or replaced through the
 * worksheet extension methods. Values land at a cell plus optional column and row offsets. Save
 * writes the whole package to a file.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SyraTor.Excel
{
    public class ExcelWrapper 
    { 
        public ExcelWrapper(string pathToTemplate)
        {
            this.ExcelPackage = PackageCreator.ImportExcelPackage(pathToTemplate);
        }

        public ExcelPackage ExcelPackage { get; set; }

        private ExcelWorksheet ws;
        public ExcelWorksheet ExcelWorkSheet
        {
            get
            {
                // Fetched once from the package, then reused by every later call.
                if (this.ws == null)
                {
                    this.ws = ExcelPackage.WS0();
                }

                return ws;
            }
        }

        public void Replace(string codeToReplace, object content)
        {
            this.ExcelWorkSheet.Replace(codeToReplace, content);
        }

        public ExcelPoint GetCellWithContent(string codeToSearch)
        {
            return ExcelWorkSheet.GetCellWithContent(codeToSearch);
        }
        public List<(ExcelPoint, string)> GetCellsWithRegex(string regex)
        {
            return ExcelWorkSheet.GetCellsWithRegex(regex);
        }

        public void SetCell(object value, ExcelPoint cell, int colOffset = 0, int rowOffset = 0)
        {
            this.ExcelWorkSheet.SetCell(cell, colOffset, rowOffset, value);
        }

        /// <summary>
        /// Accepts the result of GetCellWithContent directly: a null point, meaning the placeholder
        /// was not found, is skipped.
        /// </summary>
        public void InsertIfNotNull(ExcelPoint cell, object value, int colOffset, int rowOffset)
        {
            if (cell != null)
            {
                this.SetCell(value, cell, colOffset, rowOffset);
            }
        }

        public void SetCell(string value, ExcelPoint cell, string codeToReplace, int colOffset = 0, int rowOffset = 0)
        {
            this.ExcelWorkSheet.SetCell(cell, colOffset, rowOffset, value, codeToReplace);
        }

        public void SetCellColor(ExcelPoint cell, int colOffset, int rowOffset, Color color)
        {
            ExcelWorkSheet.Cells[cell.Row + rowOffset, cell.Col + colOffset].Style.Font.Color.SetColor(color);
        }
        
        /// <summary>
        /// Writes values down one column from startCell, so three values at column 2, row 5 fill
        /// rows 5 to 7. An empty sequence clears startCell so its placeholder text does not remain.
        /// </summary>
        public void SetArray(ExcelPoint startCell,  IEnumerable<object> values)
        {
            if(values.Count() == 0)
            {
                this.SetCell(null, startCell);
            }
            for (int i = 0; i < values.Count(); i++)
            {
                this.ExcelWorkSheet.SetCell(startCell, 0, i, values.ElementAt(i));
            }
        }

        /// <summary>
        /// Uses the first cell containing startCodeWord; if no cell contains it, nothing is
        /// written.
        /// </summary>
        public void SetArray(string startCodeWord, IEnumerable<object> values)
        {
                var start = ExcelWorkSheet.GetCellWithContent(startCodeWord);
                if (start != null)
                {
                    this.SetArray(start, values);
                }
        }



        public void Calculate()
        {
            ExcelWorkSheet.Calculate();
        }

        public void Save(string targetFile)
        {
            PackageSaver.SaveWorkSheetToFile(this.ExcelPackage, targetFile);
        }

        public void SetImage(Bitmap bitmap, ExcelPoint cell, int widthPxl, int heightPxl, int colOffsetPxl = 0, int rowOffsetPxl=0)
        {
            // Drawing names must be unique on a sheet, so each picture is numbered.
            var pic = this.ExcelWorkSheet.Drawings.AddPicture("QR-Code" + this.ExcelWorkSheet.Drawings.Count, bitmap);
            // ExcelPoint holds 1-based indices while SetPosition counts rows and columns from
            // zero, hence the minus one.
            pic.SetPosition(cell.Row - 1, rowOffsetPxl, cell.Col - 1, colOffsetPxl); //setting the location of top-left corner
            pic.SetSize(widthPxl, heightPxl);

        }
    }
}
