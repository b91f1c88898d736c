/*
 * Worksheet helpers behind ExcelWrapper that find placeholder cells and write values into them.
 * Lookups scan every cell with a value, in the order the cell collection yields them, comparing
 * each cell's text form. Writers keep a value's own type when it fills the whole cell. When the
 * placeholder is only part of the cell's text, they substitute text produced by GeneralToString.
 */
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SyraTor.Excel
{
    public static class ExtensionMethods
    {

        /// <summary>
        /// Text used when a placeholder is only part of a cell: null and any type not listed become
        /// an empty string, and numbers and dates follow the current culture.
        /// </summary>
        private static string GeneralToString(object value)
        {
            if (value == null) return "";
            if (value is String) return (string)value;
            if (value is int) return ((int)value).ToString();
            if (value is double) return ((double)value).ToString();
            if (value is DateTime) return ((DateTime)value).ToShortDateString();
            if (value is TimeSpan) return ((TimeSpan)value).ToString();
            return "";


        }


        public static void Replace(this ExcelWorksheet ws, string codeToReplace, object content)
        {
            if (string.IsNullOrWhiteSpace(codeToReplace))
            {
                throw new ArgumentException("Code To Replace must not be empty or null");
            }
            // Bare codes are wrapped, so "Name" and "{Name" both become "{Name}".
            if (!codeToReplace.StartsWith("{"))
            {
                codeToReplace = "{" + codeToReplace;
            }
            if (!codeToReplace.EndsWith("}"))
            {
                codeToReplace = codeToReplace + "}";
            }



            foreach (var x in ws.Cells.Where(x => x.Value?.ToString().Contains(codeToReplace) ?? false))
            {
                // A cell holding only the placeholder receives content unchanged, so a number
                // stays a number; otherwise the placeholder is replaced inside the surrounding
                // text.
                if ((string)x.Value == codeToReplace)
                {
                    x.Value = content;
                }
                else
                {
                    x.Value = ((String)x.Value).Replace(codeToReplace, GeneralToString(content));
                }
            }
        }

        public static ExcelPoint GetCellWithContent(this ExcelWorksheet ws, string codeToSearch)
        {
            if (string.IsNullOrWhiteSpace(codeToSearch))
            {
                throw new ArgumentException("Code To Replace must not be empty or null");
            }

            // Matches by substring and without adding braces, returning the first hit or null when
            // no cell contains the code.
            var foundCell = ws.Cells.FirstOrDefault(x => x.Value?.ToString().Contains(codeToSearch) ?? false);
            ExcelPoint returnPoint = null;
            if (foundCell != null) returnPoint = new ExcelPoint(foundCell.Start.Column, foundCell.Start.Row);
            return returnPoint;
        }
        public static List<(ExcelPoint, string)> GetCellsWithRegex(this ExcelWorksheet ws, string regexString)
        {

            if (string.IsNullOrWhiteSpace(regexString))
            {
                throw new ArgumentException("Regex must not be empty or null");
            }
            var result = new List<(ExcelPoint, string)>();

            
            foreach (var x in ws.Cells)
            {
                var cellContent = x.Value?.ToString();
                if (cellContent != null)
                {
                    var match = Regex.Match(cellContent, regexString);
                    // Only patterns with a capture group yield results, and only the first group
                    // of the first match per cell is kept: {Img:(\w+)} on "{Img:Logo}" records
                    // "Logo".
                    if (match.Success && match.Groups.Count > 1)
                    {
                        result.Add((new ExcelPoint(x.Start.Column, x.Start.Row), match.Groups[1].Value));
                    }
                }
                }
            return result;
        }

        public static void SetCell(this ExcelWorksheet ws, ExcelPoint cell, int colOffset, int rowOffset, object value)
        {
            ws.Cells[cell.Row + rowOffset, cell.Col + colOffset].Value = value;
        }

        public static void SetCell(this ExcelWorksheet ws, ExcelPoint cell, int colOffset, int rowOffset, object value, string codeToReplace)
        {
            // The cell's current value must be a string here; an exact match keeps the value's own
            // type, as in Replace.
            var oldValue = (string)ws.Cells[cell.Row + rowOffset, cell.Col + colOffset].Value;
            if (oldValue == codeToReplace)
            {
                ws.Cells[cell.Row + rowOffset, cell.Col + colOffset].Value = value;
                return;
            }
            var result = oldValue.Replace(codeToReplace, GeneralToString(value));
            ws.Cells[cell.Row + rowOffset, cell.Col + colOffset].Value = result;
        }


        public static ExcelWorksheet WS0(this ExcelPackage p)
        {
            return p.Workbook.Worksheets[1];
        }

    }
}
