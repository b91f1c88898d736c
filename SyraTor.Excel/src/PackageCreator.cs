/*
 * Opens an existing template file as an ExcelPackage for ExcelWrapper, throwing IOException when
 * no file exists at the given path.
 */
using OfficeOpenXml;
using System.IO;

namespace SyraTor.Excel
{
    public static class PackageCreator
    {
        public static ExcelPackage ImportExcelPackage(string templatePath)
        {
            if (File.Exists(templatePath))
            {
                FileInfo templateFile = new FileInfo(templatePath);
                return new ExcelPackage(templateFile, true);
            }

            throw new IOException($"Given Template was not found; Cannot create ExcelPackage");
        }
    }
}
