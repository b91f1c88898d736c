/*
 * Exercises ExcelWrapper on a small template workbook written by the constructor with EPPlus. The
 * template holds brace placeholders, one alone in a cell, others inside text, and a formula cell
 * reading A1. Each test edits the wrapper's in-memory copy, then Saved writes it to the target
 * file and reopens that file's sheet, so assertions see what was actually saved. Dispose removes
 * both files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using SyraTor.Excel;
using Xunit;

namespace Libraries.Tests
{
    public class ExcelTests : IDisposable
    {
        readonly string template = Path.GetTempFileName() + ".xlsx";
        readonly string target = Path.GetTempFileName() + ".xlsx";
        readonly ExcelWrapper excel;

        public ExcelTests()
        {
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Sheet");
                sheet.Cells["A1"].Value = "{Number}";
                sheet.Cells["B1"].Value = "Name: {Name}!";
                sheet.Cells["A3"].Value = "{List}";
                sheet.Cells["C1"].Value = "Total {Sum} EUR";
                // Refers to A1, so Calculate can be checked after A1's placeholder is replaced.
                sheet.Cells["C2"].Formula = "A1*2";
                package.SaveAs(new FileInfo(template));
            }
            excel = new ExcelWrapper(template);
        }

        public void Dispose()
        {
            File.Delete(template);
            File.Delete(target);
        }

        ExcelWorksheet Saved()
        {
            excel.Save(target);
            // Index 1 is the template's single sheet.
            return new ExcelPackage(new FileInfo(target)).Workbook.Worksheets[1];
        }

        [Fact]
        public void ReplaceTypesLonePlaceholdersAndSubstitutesInText()
        {
            // The name may be given with or without braces. A placeholder alone in a cell becomes
            // the typed value, so A1 holds a number, while one inside text is substituted as text.
            excel.Replace("Number", 42);
            excel.Replace("{Name}", "Ann");
            var sheet = Saved();
            Assert.Equal(42d, Convert.ToDouble(sheet.Cells["A1"].Value));
            Assert.IsNotType<string>(sheet.Cells["A1"].Value);
            Assert.Equal("Name: Ann!", sheet.Cells["B1"].Value);
        }

        [Fact]
        public void FindsCellsByContentAndRegex()
        {
            var cell = excel.GetCellWithContent("{Name}");
            // Col and Row are 1-based: B1 gives column 2, row 1; content found nowhere gives null.
            Assert.Equal((2, 1), (cell.Col, cell.Row));
            Assert.Null(excel.GetCellWithContent("{Missing}"));

            // Each hit pairs the cell with the first capture group, the name without braces; the
            // template's four placeholders give four hits.
            var hits = excel.GetCellsWithRegex(@"\{(\w+)\}");
            Assert.Contains(hits, h => h.Item2 == "List" && h.Item1.Col == 1 && h.Item1.Row == 3);
            Assert.Equal(4, hits.Count);
        }

        [Fact]
        public void WritesCellsColoursAndColumns()
        {
            var sum = excel.GetCellWithContent("{Sum}");
            // Replaces only the {Sum} part of C1's text.
            excel.SetCell("12", sum, "{Sum}");
            // Offsets from A1 of three columns and one row give D2; InsertIfNotNull with four
            // columns gives E1, and with a null point it writes nothing.
            excel.SetCell(7, new ExcelPoint(1, 1), 3, 1);
            excel.InsertIfNotNull(null, "ignored", 0, 0);
            excel.InsertIfNotNull(new ExcelPoint(1, 1), "x", 4, 0);
            // Zero offsets put the colour on A1, saved as ARGB FFFF0000.
            excel.SetCellColor(new ExcelPoint(1, 1), 0, 0, Color.Red);
            // Writes the values downward from the List placeholder's cell, A3 to A5.
            excel.SetArray("List", new object[] { 1, 2, 3 });

            var sheet = Saved();
            Assert.Equal("Total 12 EUR", sheet.Cells["C1"].Value);
            Assert.Equal(7d, Convert.ToDouble(sheet.Cells["D2"].Value));
            Assert.Equal("x", sheet.Cells["E1"].Value);
            Assert.Equal("FFFF0000", sheet.Cells["A1"].Style.Font.Color.Rgb);
            Assert.Equal(new[] { 1d, 2d, 3d }, new[] { sheet.Cells["A3"].Value, sheet.Cells["A4"].Value, sheet.Cells["A5"].Value }.Select(Convert.ToDouble));
        }

        [Fact]
        public void CalculateGivesFormulaCellsTheirValues()
        {
            excel.Replace("Number", 21);
            // With A1 set to 21, calculating C2 = A1*2 stores 42.
            excel.Calculate();
            Assert.Equal(42d, Convert.ToDouble(Saved().Cells["C2"].Value));
        }

        [Fact]
        public void SetImagePlacesThePictureAtTheCell()
        {
            using (var bitmap = new Bitmap(30, 10))
            {
                bitmap.SetResolution(96, 96);
                // ExcelPoint takes column then row; the drawing's From is zero-based, so column 3,
                // row 4 reads back as row 3, column 2.
                excel.SetImage(bitmap, new ExcelPoint(3, 4), 30, 10, 5, 2);
                excel.SetImage(bitmap, new ExcelPoint(1, 1), 30, 10);
            }
            var drawings = Saved().Drawings;
            Assert.Equal(2, drawings.Count);
            Assert.Equal((3, 2), (drawings[0].From.Row, drawings[0].From.Column));
        }

        [Fact]
        public void ErrorPaths()
        {
            // A missing template path throws IOException, and a blank placeholder name throws
            // ArgumentException.
            Assert.Throws<IOException>(() => new ExcelWrapper(template + ".missing"));
            Assert.Throws<ArgumentException>(() => excel.Replace(" ", 1));

            // The unknown placeholder writes nothing, and the empty array at A3 clears that cell,
            // so no cell holds 1.
            excel.SetArray("{Nowhere}", new object[] { 1 });
            excel.SetArray(new ExcelPoint(1, 3), new object[0]);
            var sheet = Saved();
            Assert.Null(sheet.Cells["A3"].Value);
            Assert.DoesNotContain(sheet.Cells, c => c.Value != null && Convert.ToString(c.Value) == "1");
        }
    }
}
