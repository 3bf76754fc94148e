// REPLACEMENT for the spreadsheet program's automation interfaces: only the members the program
// calls. It reads and writes real .xlsx and .xls files through the spreadsheet-file package named
// in Stubs.csproj instead of driving the program. Cell values come back as the program gives them:
// numbers as double, text as string, TRUE/FALSE as bool, an empty cell as null, and a range of more
// than one cell as a 1-based object[,]. As in the program, text put into a cell not formatted as
// text ("@") is kept as a number or as TRUE/FALSE where it reads as one.
//
// The callers release every object with Marshal.ReleaseComObject, which takes COM objects only. So
// each object here extends an empty COM class whose unmanaged part is made in this process
// (ExtensibleClassFactory) instead of by the program. Under Mono such an object is reached through
// a proxy, so the objects here reach each other through their members, never through fields or
// reference identity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Imitates the spreadsheet program's automation objects over workbooks held in memory.
    /// ApplicationClass keeps a WorkbooksObject, whose list of open workbooks makes the one added
    /// or opened last the active one. Each WorkbookObject wraps a file model and its active sheet,
    /// and hands out SheetsObject, WorksheetObject and RangeObject views that read and write cells
    /// directly in that model. Nothing reaches disk until Save, SaveAs or Close with SaveChanges
    /// writes the whole workbook. Cell styles are shared, one for each pair of number format and
    /// boldness.
    /// </summary>
    public interface _Application
    {
        bool Visible { set; }
        bool DisplayAlerts { set; }
        Workbooks Workbooks { get; }
        /// <summary>
        /// The sheets of the active workbook, the one added or opened last.
        /// </summary>
        Sheets Worksheets { get; }
        void Quit();
    }

    [ComImport, Guid("3C5B7E52-6A0F-4E8B-9D7A-2F1E0C4B8A61"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    public interface Workbooks
    {
        /// <summary>
        /// A new workbook with one sheet, "Sheet1".
        /// </summary>
        Workbook Add(object Template);
        Workbook Open(string Filename, object p1 = null, object p2 = null, object p3 = null, object p4 = null, object p5 = null, object p6 = null, object p7 = null,
                      object p8 = null, object p9 = null, object p10 = null, object p11 = null, object p12 = null, object p13 = null, object p14 = null);
        Workbook _Open(string Filename, object p1 = null, object p2 = null, object p3 = null, object p4 = null, object p5 = null, object p6 = null, object p7 = null,
                       object p8 = null, object p9 = null, object p10 = null, object p11 = null, object p12 = null, object p13 = null);
        /// <summary>
        /// Closes every workbook without saving.
        /// </summary>
        void Close();
    }

    public interface _Workbook
    {
        Sheets Sheets { get; }
        Sheets Worksheets { get; }
        void Save();
        /// <summary>
        /// With SaveChanges true the workbook is written to Filename first.
        /// </summary>
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    public interface Workbook : _Workbook
    {
    }

    public interface Sheets
    {
        int Count { get; }
        /// <summary>
        /// Adds one sheet after After, else before the active sheet; it becomes active and is
        /// returned.
        /// </summary>
        object Add(object Before, object After, object Count, object Type);
        /// <summary>
        /// A sheet by its 1-based position.
        /// </summary>
        object get_Item(object Index);
        Sheets Item { get; }
        [IndexerName("_Default")]
        object this[object Index] { get; }
    }

    public interface _Worksheet
    {
        string Name { get; set; }
        void Activate();
        void Delete();
        /// <summary>
        /// All cells of the sheet; Cells[row, column] is 1-based.
        /// </summary>
        Range Cells { get; }
        Range UsedRange { get; }
        /// <summary>
        /// Cell1 and Cell2 are addresses such as "B4"; the range spans both.
        /// </summary>
        Range get_Range(object Cell1, object Cell2);
        /// <summary>
        /// Writes the whole workbook to the file, as .xls when its name ends so, else as .xlsx.
        /// </summary>
        void SaveAs(string Filename, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9);
    }

    public interface Worksheet : _Worksheet
    {
    }

    public interface Range
    {
        /// <summary>
        /// The cell at a 1-based row and column counted from the range's first cell.
        /// </summary>
        object this[int RowIndex, int ColumnIndex] { get; set; }
        object Value2 { get; set; }
        void set_Value(object RangeValueDataType, object value);
        string NumberFormat { set; }
        Font Font { get; }
        Range EntireColumn { get; }
        void AutoFit();
        int Row { get; }
        /// <summary>
        /// The first cell, by rows, whose whole value reads as What; null when none does.
        /// </summary>
        Range Find(string What, object After, XlFindLookIn LookIn, XlLookAt LookAt, XlSearchOrder SearchOrder, XlSearchDirection SearchDirection, bool MatchCase, object MatchByte, object SearchFormat);
        /// <summary>
        /// Empties the values of the range's cells and keeps their formats.
        /// </summary>
        void ClearContents();
    }

    public interface Font
    {
        bool Bold { set; }
    }

    public enum XlFindLookIn
    {
        xlValues,
    }

    public enum XlLookAt
    {
        xlWhole,
    }

    public enum XlSearchOrder
    {
        xlByRows,
    }

    public enum XlSearchDirection
    {
        xlNext,
    }

    /// <summary>
    /// Empty COM class that every object here extends, so that the runtime takes it for a COM
    /// object. Its unmanaged part is made by SpreadsheetComParts.Create, which each class
    /// registers in its static constructor.
    /// </summary>
    [ComImport, Guid("9E4D2A17-5B3C-4F60-8C1E-7A2B6D0F9E35")]
    public class SpreadsheetComObject
    {
    }

    internal static class SpreadsheetComParts
    {
        internal static IntPtr Create(IntPtr aggregator)
        {
            return Marshal.GetIUnknownForObject(new object());
        }

        internal static bool IsGiven(object value)
        {
            return value != null && !(value is Missing);
        }
    }

    public class ApplicationClass : SpreadsheetComObject, Application
    {
        static ApplicationClass()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(SpreadsheetComParts.Create);
        }

        private WorkbooksObject iWorkbooks;

        public ApplicationClass()
        {
            iWorkbooks = new WorkbooksObject();
        }

        /// <summary>
        /// Only stored here: no window is ever shown, unlike the program, where true makes it
        /// visible.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Only stored here: no dialog is ever shown whatever its value, so Close and Quit drop
        /// unsaved changes without asking, where the program with alerts on would ask.
        /// </summary>
        public bool DisplayAlerts { get; set; }

        public Workbooks Workbooks
        {
            get { return iWorkbooks; }
        }

        public Sheets Worksheets
        {
            get
            {
                Workbook active = iWorkbooks.Active;
                return active == null ? null : active.Worksheets;
            }
        }

        public void Quit()
        {
            iWorkbooks.Close();
        }
    }

    internal class WorkbooksObject : SpreadsheetComObject, Workbooks
    {
        static WorkbooksObject()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(SpreadsheetComParts.Create);
        }

        private List<WorkbookObject> iOpen = new List<WorkbookObject>();
        private int iLastId;

        internal Workbook Active
        {
            get { return iOpen.Count == 0 ? null : iOpen[iOpen.Count - 1]; }
        }

        public Workbook Add(object Template)
        {
            IWorkbook book = new XSSFWorkbook();
            book.CreateSheet("Sheet1");
            return iAdd(book, null);
        }

        /// <summary>
        /// Only Filename is used here; the other arguments, which the program reads as options such
        /// as read-only or a password, are ignored.
        /// </summary>
        public Workbook Open(string Filename, object p1 = null, object p2 = null, object p3 = null, object p4 = null, object p5 = null, object p6 = null, object p7 = null,
                             object p8 = null, object p9 = null, object p10 = null, object p11 = null, object p12 = null, object p13 = null, object p14 = null)
        {
            IWorkbook book;
            // Read whole, so the file stays free to be written back.
            using (MemoryStream content = new MemoryStream(File.ReadAllBytes(Filename)))
            {
                book = WorkbookFactory.Create(content);
            }
            return iAdd(book, Filename);
        }

        public Workbook _Open(string Filename, object p1 = null, object p2 = null, object p3 = null, object p4 = null, object p5 = null, object p6 = null, object p7 = null,
                              object p8 = null, object p9 = null, object p10 = null, object p11 = null, object p12 = null, object p13 = null)
        {
            return Open(Filename);
        }

        public void Close()
        {
            iOpen.Clear();
        }

        internal void Remove(int nId)
        {
            iOpen.RemoveAll(w => w.Id == nId);
        }

        private Workbook iAdd(IWorkbook book, string sPath)
        {
            WorkbookObject workbook = new WorkbookObject(this, ++iLastId, book, sPath);
            iOpen.Add(workbook);
            return workbook;
        }
    }

    internal class WorkbookObject : SpreadsheetComObject, Workbook
    {
        static WorkbookObject()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(SpreadsheetComParts.Create);
        }

        private WorkbooksObject iWorkbooks;
        private int iId;
        private IWorkbook iBook;
        private string iPath;
        private SheetsObject iSheets;
        private ISheet iActiveSheet;
        private Dictionary<string, ICellStyle> iStyles = new Dictionary<string, ICellStyle>();

        internal WorkbookObject(WorkbooksObject workbooks, int nId, IWorkbook book, string sPath)
        {
            iWorkbooks = workbooks;
            iId = nId;
            iBook = book;
            iPath = sPath;
            iActiveSheet = book.GetSheetAt(book.ActiveSheetIndex);
            iSheets = new SheetsObject(this);
        }

        internal int Id
        {
            get { return iId; }
        }

        internal IWorkbook Book
        {
            get { return iBook; }
        }

        internal ISheet ActiveSheet
        {
            get { return iActiveSheet; }
            set { iActiveSheet = value; }
        }

        public Sheets Sheets
        {
            get { return iSheets; }
        }

        public Sheets Worksheets
        {
            get { return iSheets; }
        }

        public void Save()
        {
            SaveAs(iPath);
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            if (SaveChanges is bool && (bool)SaveChanges)
            {
                SaveAs((string)Filename);
            }
            iWorkbooks.Remove(iId);
        }

        internal void SaveAs(string sPath)
        {
            iBook.SetActiveSheet(iBook.GetSheetIndex(iActiveSheet));
            for (int i = 0; i < iBook.NumberOfSheets; i++)
            {
                iBook.GetSheetAt(i).IsSelected = (iBook.GetSheetAt(i) == iActiveSheet);
            }
            bool bXls = string.Equals(Path.GetExtension(sPath), ".xls", StringComparison.OrdinalIgnoreCase);
            IWorkbook toWrite = iBook;
            if (bXls != (iBook is HSSFWorkbook))
            {
                toWrite = iCopy(bXls);
            }
            using (MemoryStream content = new MemoryStream())
            {
                toWrite.Write(content, true);
                File.WriteAllBytes(sPath, content.ToArray());
            }
            iPath = sPath;
        }

        /// <summary>
        /// The shared style for a number format and boldness.
        /// </summary>
        internal ICellStyle GetStyle(string sFormat, bool bBold)
        {
            return iGetStyle(iBook, iStyles, sFormat, bBold);
        }

        internal static string FormatOf(ICell cell)
        {
            return cell.CellStyle.GetDataFormatString();
        }

        internal static bool BoldOf(IWorkbook book, ICell cell)
        {
            return cell.CellStyle.GetFont(book).IsBold;
        }

        private static ICellStyle iGetStyle(IWorkbook book, Dictionary<string, ICellStyle> styles, string sFormat, bool bBold)
        {
            string sKey = (bBold ? "b" : "-") + sFormat;
            ICellStyle style;
            if (!styles.TryGetValue(sKey, out style))
            {
                style = book.CreateCellStyle();
                style.DataFormat = book.CreateDataFormat().GetFormat(sFormat);
                if (bBold)
                {
                    IFont font = book.CreateFont();
                    font.IsBold = true;
                    style.SetFont(font);
                }
                styles[sKey] = style;
            }
            return style;
        }

        /// <summary>
        /// The workbook in the other file format: sheet names and order, column widths, cell
        /// values, number formats and boldness.
        /// </summary>
        private IWorkbook iCopy(bool bXls)
        {
            IWorkbook copy = bXls ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
            for (int i = 0; i < iBook.NumberOfSheets; i++)
            {
                ISheet from = iBook.GetSheetAt(i);
                ISheet to = copy.CreateSheet(from.SheetName);
                int nLastColumn = 0;
                for (int r = from.FirstRowNum; r <= from.LastRowNum; r++)
                {
                    IRow fromRow = from.GetRow(r);
                    if (fromRow == null)
                    {
                        continue;
                    }
                    IRow toRow = to.CreateRow(r);
                    foreach (ICell fromCell in fromRow.Cells)
                    {
                        ICell toCell = toRow.CreateCell(fromCell.ColumnIndex);
                        toCell.CellStyle = iGetStyle(copy, styles, FormatOf(fromCell), BoldOf(iBook, fromCell));
                        RangeObject.WriteCell(toCell, RangeObject.ReadCell(fromCell), true);
                        nLastColumn = Math.Max(nLastColumn, fromCell.ColumnIndex);
                    }
                }
                for (int c = 0; c <= nLastColumn; c++)
                {
                    to.SetColumnWidth(c, from.GetColumnWidth(c));
                }
            }
            copy.SetActiveSheet(iBook.ActiveSheetIndex);
            return copy;
        }
    }

    internal class SheetsObject : SpreadsheetComObject, Sheets
    {
        static SheetsObject()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(SpreadsheetComParts.Create);
        }

        private WorkbookObject iWorkbook;

        internal SheetsObject(WorkbookObject workbook)
        {
            iWorkbook = workbook;
        }

        public int Count
        {
            get { return iWorkbook.Book.NumberOfSheets; }
        }

        /// <summary>
        /// Before, Count and Type are ignored here: exactly one worksheet is added, where the
        /// program would honour Before and add Count sheets.
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            IWorkbook book = iWorkbook.Book;
            int nPosition = SpreadsheetComParts.IsGiven(After) ? book.GetSheetIndex(((Worksheet)After).Name) + 1 : book.GetSheetIndex(iWorkbook.ActiveSheet);
            int nName = book.NumberOfSheets + 1;
            while (book.GetSheet("Sheet" + nName) != null)
            {
                nName++;
            }
            ISheet added = book.CreateSheet("Sheet" + nName);
            book.SetSheetOrder(added.SheetName, nPosition);
            iWorkbook.ActiveSheet = added;
            return new WorksheetObject(iWorkbook, added);
        }

        /// <summary>
        /// Index must be a number here; the program also takes a sheet name, which Convert.ToInt32
        /// cannot read and throws on.
        /// </summary>
        public object get_Item(object Index)
        {
            return new WorksheetObject(iWorkbook, iWorkbook.Book.GetSheetAt(Convert.ToInt32(Index) - 1));
        }

        public Sheets Item
        {
            get { return this; }
        }

        [IndexerName("_Default")]
        public object this[object Index]
        {
            get { return get_Item(Index); }
        }
    }

    internal class WorksheetObject : SpreadsheetComObject, Worksheet
    {
        static WorksheetObject()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(SpreadsheetComParts.Create);
        }

        private WorkbookObject iWorkbook;
        private ISheet iSheet;

        internal WorksheetObject(WorkbookObject workbook, ISheet sheet)
        {
            iWorkbook = workbook;
            iSheet = sheet;
        }

        public string Name
        {
            get { return iSheet.SheetName; }
            set { iWorkbook.Book.SetSheetName(iWorkbook.Book.GetSheetIndex(iSheet), value); }
        }

        public void Activate()
        {
            iWorkbook.ActiveSheet = iSheet;
        }

        public void Delete()
        {
            IWorkbook book = iWorkbook.Book;
            int nIndex = book.GetSheetIndex(iSheet);
            book.RemoveSheetAt(nIndex);
            if (iWorkbook.ActiveSheet == iSheet && book.NumberOfSheets > 0)
            {
                iWorkbook.ActiveSheet = book.GetSheetAt(Math.Min(nIndex, book.NumberOfSheets - 1));
            }
        }

        public Range Cells
        {
            get { return new RangeObject(iWorkbook, iSheet, 1, 1, iWorkbook.Book.SpreadsheetVersion.MaxRows, iWorkbook.Book.SpreadsheetVersion.MaxColumns); }
        }

        public Range UsedRange
        {
            get
            {
                int nFirstRow = -1;
                int nLastRow = 0;
                int nFirstColumn = int.MaxValue;
                int nLastColumn = 0;
                for (int r = iSheet.FirstRowNum; r <= iSheet.LastRowNum; r++)
                {
                    IRow row = iSheet.GetRow(r);
                    if (row == null || row.FirstCellNum < 0)
                    {
                        continue;
                    }
                    if (nFirstRow < 0)
                    {
                        nFirstRow = r + 1;
                    }
                    nLastRow = r + 1;
                    nFirstColumn = Math.Min(nFirstColumn, row.FirstCellNum + 1);
                    nLastColumn = Math.Max(nLastColumn, row.LastCellNum);
                }
                if (nFirstRow < 0)
                {
                    return new RangeObject(iWorkbook, iSheet, 1, 1, 1, 1);
                }
                return new RangeObject(iWorkbook, iSheet, nFirstRow, nFirstColumn, nLastRow, nLastColumn);
            }
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            int nRow1, nColumn1, nRow2, nColumn2;
            iParseAddress((string)Cell1, out nRow1, out nColumn1);
            iParseAddress((string)Cell2, out nRow2, out nColumn2);
            return new RangeObject(iWorkbook, iSheet, Math.Min(nRow1, nRow2), Math.Min(nColumn1, nColumn2), Math.Max(nRow1, nRow2), Math.Max(nColumn1, nColumn2));
        }

        /// <summary>
        /// The format arguments are ignored here: the file type comes from the extension alone,
        /// where the program follows its FileFormat argument.
        /// </summary>
        public void SaveAs(string Filename, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9)
        {
            iWorkbook.SaveAs(Filename);
        }

        /// <summary>
        /// "C12" gives row 12, column 3.
        /// </summary>
        private static void iParseAddress(string sAddress, out int nRow, out int nColumn)
        {
            nColumn = 0;
            int i = 0;
            for (; i < sAddress.Length && char.IsLetter(sAddress[i]); i++)
            {
                nColumn = nColumn * 26 + (char.ToUpperInvariant(sAddress[i]) - 'A' + 1);
            }
            nRow = int.Parse(sAddress.Substring(i), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A block of cells, 1-based and inclusive.
    /// </summary>
    internal class RangeObject : SpreadsheetComObject, Range
    {
        static RangeObject()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(SpreadsheetComParts.Create);
        }

        private WorkbookObject iWorkbook;
        private ISheet iSheet;
        private int iRow1;
        private int iColumn1;
        private int iRow2;
        private int iColumn2;

        internal RangeObject(WorkbookObject workbook, ISheet sheet, int nRow1, int nColumn1, int nRow2, int nColumn2)
        {
            iWorkbook = workbook;
            iSheet = sheet;
            iRow1 = nRow1;
            iColumn1 = nColumn1;
            iRow2 = nRow2;
            iColumn2 = nColumn2;
        }

        public object this[int RowIndex, int ColumnIndex]
        {
            get { return iCellRange(iRow1 + RowIndex - 1, iColumn1 + ColumnIndex - 1); }
            set { iSetValue(iRow1 + RowIndex - 1, iColumn1 + ColumnIndex - 1, value); }
        }

        public object Value2
        {
            get
            {
                if (iRow1 == iRow2 && iColumn1 == iColumn2)
                {
                    return iGetValue(iRow1, iColumn1);
                }
                object[,] values = (object[,])Array.CreateInstance(typeof(object), new int[] { iRow2 - iRow1 + 1, iColumn2 - iColumn1 + 1 }, new int[] { 1, 1 });
                for (int r = iRow1; r <= iRow2; r++)
                {
                    for (int c = iColumn1; c <= iColumn2; c++)
                    {
                        values[r - iRow1 + 1, c - iColumn1 + 1] = iGetValue(r, c);
                    }
                }
                return values;
            }
            set { set_Value(null, value); }
        }

        /// <summary>
        /// A single value goes into every cell; an array fills each row from the left.
        /// </summary>
        public void set_Value(object RangeValueDataType, object value)
        {
            // RangeValueDataType is ignored, and an array is read by a single index, so only a
            // one-dimensional array works. Cells past its end are left as they were, where the
            // program writes #N/A into them.
            Array values = value as Array;
            for (int r = iRow1; r <= iRow2; r++)
            {
                for (int c = iColumn1; c <= iColumn2; c++)
                {
                    if (values == null)
                    {
                        iSetValue(r, c, value);
                    }
                    else if (c - iColumn1 < values.Length)
                    {
                        iSetValue(r, c, values.GetValue(c - iColumn1));
                    }
                }
            }
        }

        /// <summary>
        /// Each cell's style is replaced by a shared one that carries only number format and
        /// boldness, so other formatting of the cell is dropped, unlike the program, which changes
        /// only the format.
        /// </summary>
        public string NumberFormat
        {
            set
            {
                for (int r = iRow1; r <= iRow2; r++)
                {
                    for (int c = iColumn1; c <= iColumn2; c++)
                    {
                        ICell cell = iCell(r, c);
                        cell.CellStyle = iWorkbook.GetStyle(value, WorkbookObject.BoldOf(iWorkbook.Book, cell));
                    }
                }
            }
        }

        public Font Font
        {
            get { return new FontObject(this); }
        }

        /// <summary>
        /// As with NumberFormat, the new style keeps only format and boldness, so other formatting
        /// of the cell is dropped.
        /// </summary>
        internal void SetBold(bool bBold)
        {
            for (int r = iRow1; r <= iRow2; r++)
            {
                for (int c = iColumn1; c <= iColumn2; c++)
                {
                    ICell cell = iCell(r, c);
                    cell.CellStyle = iWorkbook.GetStyle(WorkbookObject.FormatOf(cell), bBold);
                }
            }
        }

        public Range EntireColumn
        {
            get { return new RangeObject(iWorkbook, iSheet, 1, iColumn1, iWorkbook.Book.SpreadsheetVersion.MaxRows, iColumn2); }
        }

        /// <summary>
        /// Sets each column as wide as its longest text, in characters.
        /// </summary>
        public void AutoFit()
        {
            // Width comes from the character count of each raw value, not from the text as shown
            // in the cell's font as in the program, and a column with no values still gets two
            // characters.
            for (int c = iColumn1; c <= iColumn2; c++)
            {
                int nLongest = 0;
                for (int r = Math.Max(iRow1 - 1, iSheet.FirstRowNum); r <= Math.Min(iRow2 - 1, iSheet.LastRowNum); r++)
                {
                    object value = iGetValue(r + 1, c);
                    if (value != null)
                    {
                        nLongest = Math.Max(nLongest, value.ToString().Length);
                    }
                }
                iSheet.SetColumnWidth(c - 1, Math.Min(255, nLongest + 2) * 256);
            }
        }

        public int Row
        {
            get { return iRow1; }
        }

        /// <summary>
        /// Searches by rows from the cell after the first one, ending with the first one, as the
        /// program does without After.
        /// </summary>
        public Range Find(string What, object After, XlFindLookIn LookIn, XlLookAt LookAt, XlSearchOrder SearchOrder, XlSearchDirection SearchDirection, bool MatchCase, object MatchByte, object SearchFormat)
        {
            // After, LookIn, LookAt, SearchOrder, SearchDirection, MatchByte and SearchFormat are
            // ignored here: the match is always against a whole value, by rows and forward, where
            // the program follows these arguments.
            int nWidth = iColumn2 - iColumn1 + 1;
            long nCells = (long)(iRow2 - iRow1 + 1) * nWidth;
            StringComparison comparison = MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            for (long i = 1; i <= nCells; i++)
            {
                long nIndex = i % nCells;
                int r = iRow1 + (int)(nIndex / nWidth);
                int c = iColumn1 + (int)(nIndex % nWidth);
                object value = iGetValue(r, c);
                if (value != null && string.Equals(Convert.ToString(value, CultureInfo.CurrentCulture), What, comparison))
                {
                    return iCellRange(r, c);
                }
            }
            return null;
        }

        public void ClearContents()
        {
            for (int r = Math.Max(iRow1 - 1, iSheet.FirstRowNum); r <= Math.Min(iRow2 - 1, iSheet.LastRowNum); r++)
            {
                IRow row = iSheet.GetRow(r);
                for (int c = iColumn1; row != null && c <= Math.Min(iColumn2, (int)row.LastCellNum); c++)
                {
                    row.GetCell(c - 1)?.SetBlank();
                }
            }
        }

        /// <summary>
        /// The value of a cell as the program hands it over.
        /// </summary>
        internal static object ReadCell(ICell cell)
        {
            if (cell == null)
            {
                return null;
            }
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    return cell.NumericCellValue;
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                // Error cells give the file's own error code as an int, not the error values the
                // program hands over.
                case CellType.Error:
                    return (int)cell.ErrorCellValue;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Puts a value into a cell. Null, DBNull and "" leave it empty; text in a cell formatted
        /// as text ("@") stays text, elsewhere it becomes a number or TRUE/FALSE where it reads as
        /// one.
        /// </summary>
        internal static void WriteCell(ICell cell, object value, bool bTextCell)
        {
            double dNumber;
            string sText = value as string;
            if (value == null || value is DBNull || value is Missing || sText == "")
            {
                cell.SetBlank();
            }
            else if (value is bool)
            {
                cell.SetCellValue((bool)value);
            }
            else if (sText == null && value is IConvertible && !(value is char))
            {
                cell.SetCellValue(Convert.ToDouble(value, CultureInfo.CurrentCulture));
            }
            else
            {
                sText = value.ToString();
                if (bTextCell)
                {
                    cell.SetCellValue(sText);
                }
                else if (double.TryParse(sText, NumberStyles.Float, CultureInfo.CurrentCulture, out dNumber) && !double.IsNaN(dNumber) && !double.IsInfinity(dNumber))
                {
                    cell.SetCellValue(dNumber);
                }
                else if (sText.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || sText.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
                {
                    cell.SetCellValue(sText.Equals("TRUE", StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    cell.SetCellValue(sText);
                }
            }
        }

        private object iGetValue(int nRow, int nColumn)
        {
            IRow row = iSheet.GetRow(nRow - 1);
            return row == null ? null : ReadCell(row.GetCell(nColumn - 1));
        }

        private void iSetValue(int nRow, int nColumn, object value)
        {
            ICell cell = iCell(nRow, nColumn);
            WriteCell(cell, value, WorkbookObject.FormatOf(cell) == "@");
        }

        private ICell iCell(int nRow, int nColumn)
        {
            IRow row = iSheet.GetRow(nRow - 1) ?? iSheet.CreateRow(nRow - 1);
            return row.GetCell(nColumn - 1) ?? row.CreateCell(nColumn - 1);
        }

        private Range iCellRange(int nRow, int nColumn)
        {
            return new RangeObject(iWorkbook, iSheet, nRow, nColumn, nRow, nColumn);
        }
    }

    internal class FontObject : SpreadsheetComObject, Font
    {
        static FontObject()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(SpreadsheetComParts.Create);
        }

        private RangeObject iRange;

        internal FontObject(RangeObject range)
        {
            iRange = range;
        }

        public bool Bold
        {
            set { iRange.SetBold(value); }
        }
    }
}
