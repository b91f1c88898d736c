/*
 * Serializes the package to bytes and writes them to the target path, resolved to a full path,
 * replacing any existing file.
 */
using OfficeOpenXml;
using System.IO;


namespace SyraTor.Excel
{
    public static class PackageSaver
    {
        public static void SaveWorkSheetToFile(ExcelPackage package, string targetPathFile)
        {
            byte[] bin = package.GetAsByteArray();
            File.WriteAllBytes(new FileInfo(targetPathFile).FullName, bin);
        }
    }
}
