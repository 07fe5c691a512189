using System;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace NetUtility.Document
{
    /// <summary>
    /// Writes a workbook file. Cells are kept in row and column order whatever order they are
    /// inserted in; Dispose saves and closes the file.
    /// </summary>
    public class XLSX : IDisposable
    {
        private readonly SpreadsheetDocument spreadsheetDocument;
        private readonly WorkbookPart workbookPart;

        public XLSX(string uri)
        {
            spreadsheetDocument = SpreadsheetDocument.Create(uri, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook);
            workbookPart = spreadsheetDocument.AddWorkbookPart();
            workbookPart.Workbook = new Workbook(new Sheets());
        }

        public Worksheet InsertWorksheet(string name)
        {
            WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
            worksheetPart.Worksheet = new Worksheet(new SheetData());
            Sheets sheets = workbookPart.Workbook.GetFirstChild<Sheets>();
            sheets.Append(new Sheet
            {
                Id = workbookPart.GetIdOfPart(worksheetPart),
                SheetId = (uint)sheets.Count() + 1,
                Name = name
            });
            return worksheetPart.Worksheet;
        }

        public void Insert(Worksheet worksheet, string column, uint row, string value)
        {
            Cell cell = GetCell(worksheet, column, row);
            cell.DataType = CellValues.InlineString;
            cell.InlineString = new InlineString(new Text(value ?? string.Empty));
        }

        /// <summary>
        /// NaN means there is no value, so no cell is written.
        /// </summary>
        public void Insert(Worksheet worksheet, string column, uint row, double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }
            Cell cell = GetCell(worksheet, column, row);
            cell.DataType = CellValues.Number;
            cell.CellValue = new CellValue(value);
        }

        /// <summary>
        /// Finds the cell, or creates it in its place: rows ordered by index, cells by column
        /// (a shorter column name comes first, so "B" precedes "AA").
        /// </summary>
        private static Cell GetCell(Worksheet worksheet, string column, uint row)
        {
            SheetData sheetData = worksheet.GetFirstChild<SheetData>();
            Row sheetRow = sheetData.Elements<Row>().FirstOrDefault(r => r.RowIndex.Value >= row);
            if (sheetRow == null || sheetRow.RowIndex.Value != row)
            {
                sheetRow = sheetData.InsertBefore(new Row { RowIndex = row }, sheetRow);
            }

            string reference = column + row;
            Cell next = sheetRow.Elements<Cell>().FirstOrDefault(c => CompareColumns(c.CellReference.Value, reference) >= 0);
            if (next != null && next.CellReference.Value == reference)
            {
                return next;
            }
            return sheetRow.InsertBefore(new Cell { CellReference = reference }, next);
        }

        private static int CompareColumns(string reference, string other)
        {
            int length = reference.TakeWhile(char.IsLetter).Count(), otherLength = other.TakeWhile(char.IsLetter).Count();
            return length != otherLength ? length.CompareTo(otherLength) : string.CompareOrdinal(reference.Substring(0, length), other.Substring(0, otherLength));
        }

        public void Dispose()
        {
            workbookPart.Workbook.Save();
            spreadsheetDocument.Dispose();
        }
    }
}
