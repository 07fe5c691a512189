/*
 * Writes a small workbook through XLSX to a temporary file, then reopens it read-only with the
 * Open XML SDK. The read checks the sheet name, the row indices, the cell order and the cell
 * values. G is inserted before B to test column ordering, and C gets NaN. The file is deleted in
 * finally, whatever the outcome.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using NetUtility.Document;
using Xunit;

namespace Reporting.Tests
{
    public class XLSXTests
    {
        [Fact]
        public void WorkbookReadsBackWithSheetStringsNumbersAndNoCellForNaN()
        {
            // A random name in the temp folder keeps runs from sharing a file.
            string uri = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            try
            {
                // Reading starts only after this using block disposes the writer.
                using (var xlsx = new XLSX(uri))
                {
                    Worksheet worksheet = xlsx.InsertWorksheet("Data");
                    xlsx.Insert(worksheet, "A", 1, "Feature");
                    xlsx.Insert(worksheet, "A", 2, "Circle1");
                    xlsx.Insert(worksheet, "G", 2, 0.25);
                    xlsx.Insert(worksheet, "B", 2, 10.5);
                    xlsx.Insert(worksheet, "C", 2, double.NaN);
                }

                using (var document = SpreadsheetDocument.Open(uri, false))
                {
                    WorkbookPart workbookPart = document.WorkbookPart;
                    Sheet sheet = workbookPart.Workbook.Descendants<Sheet>().Single();
                    Assert.Equal("Data", sheet.Name.Value);
                    // The sheet's Id is a relationship id, which resolves to the part that holds
                    // the rows.
                    var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id.Value);
                    Row[] rows = worksheetPart.Worksheet.Descendants<Row>().ToArray();
                    Assert.Equal(new uint[] { 1, 2 }, rows.Select(r => r.RowIndex.Value));
                    // Matching "Feature" means the text sits in the cell itself, not as an index
                    // into a shared-string table.
                    Assert.Equal("Feature", rows[0].Elements<Cell>().Single().InnerText);
                    Cell[] cells = rows[1].Elements<Cell>().ToArray();
                    // Cells stand in column order; the NaN in C left no cell.
                    Assert.Equal(new[] { "A2", "B2", "G2" }, cells.Select(c => c.CellReference.Value));
                    Assert.Equal("Circle1", cells[0].InnerText);
                    // Cell values store numbers with '.', so they are parsed with the invariant
                    // culture.
                    Assert.Equal(10.5, double.Parse(cells[1].CellValue.Text, System.Globalization.CultureInfo.InvariantCulture));
                    Assert.Equal(0.25, double.Parse(cells[2].CellValue.Text, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            finally
            {
                // Runs even when an assertion fails, so no temporary workbook is left behind.
                File.Delete(uri);
            }
        }
    }
}
