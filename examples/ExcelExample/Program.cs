/*
 * Creates a small invoice template with EPPlus and fills it through ExcelWrapper. It then saves
 * the result and reopens it with EPPlus to print what landed in the cells. The template holds
 * {Number} inside a longer text, {Customer} alone in B2, {Amounts} in A4 as the anchor of a column
 * of values, and a SUM in B4.
 */
using System;
using System.Drawing;
using System.IO;
using OfficeOpenXml;
using SyraTor.Excel;

// Fills a small invoice template: placeholders, a column of amounts, a sum formula and a picture.
class Program
{
    static void Main(string[] args)
    {
        var template = Path.GetFullPath("invoice-template.xlsx");
        // The first argument, if given, is the output path; otherwise invoice.xlsx is used.
        var target = Path.GetFullPath(args.Length > 0 ? args[0] : "invoice.xlsx");

        using (var package = new ExcelPackage())
        {
            var sheet = package.Workbook.Worksheets.Add("Invoice");
            sheet.Cells["A1"].Value = "Invoice {Number}";
            sheet.Cells["A2"].Value = "Customer:";
            sheet.Cells["B2"].Value = "{Customer}";
            sheet.Cells["A4"].Value = "{Amounts}";
            // B4 sums A5:A7, the three cells below the {Amounts} anchor.
            sheet.Cells["B4"].Formula = "SUM(A5:A7)";
            package.SaveAs(new FileInfo(template));
        }

        var excel = new ExcelWrapper(template);
        excel.Replace("Number", 4711);
        excel.Replace("{Customer}", "Jane Doe");
        // Four values, a header text and three amounts, match the A4..A7 cells printed below and
        // the SUM range.
        excel.SetArray("{Amounts}", new object[] { "Amounts", 10.5, 20, 30 });
        // Calculation runs before saving so that B4 holds a computed value to print after
        // reopening.
        excel.Calculate();
        using (var logo = new Bitmap(40, 20))
        {
            // libgdiplus gives a new bitmap 0 dpi, which EPPlus cannot place; Windows gives 96.
            logo.SetResolution(96, 96);
            // The picture size of 40 by 20 matches the bitmap.
            excel.SetImage(logo, new ExcelPoint(4, 1), 40, 20);
        }
        excel.Save(target);

        var sheetOut = new ExcelPackage(new FileInfo(target)).Workbook.Worksheets[1];
        Console.WriteLine($"A1: {sheetOut.Cells["A1"].Value}");
        Console.WriteLine($"B2: {sheetOut.Cells["B2"].Value}");
        Console.WriteLine($"A4..A7: {sheetOut.Cells["A4"].Value}, {sheetOut.Cells["A5"].Value}, {sheetOut.Cells["A6"].Value}, {sheetOut.Cells["A7"].Value}");
        Console.WriteLine($"B4 (SUM): {sheetOut.Cells["B4"].Value}");
        // Counts the drawings in the sheet, which includes the inserted picture.
        Console.WriteLine($"pictures: {sheetOut.Drawings.Count}");
        Console.WriteLine($"saved {target}");
    }
}
