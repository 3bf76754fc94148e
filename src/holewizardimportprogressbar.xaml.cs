/*
 * Imports chosen Excel worksheets into the caller's in-memory hole wizard tables while a small
 * window shows progress. When the window loads, a BackgroundWorker runs DoWork, which opens the
 * workbook through Excel interop and reads each sheet into a DataTable with
 * getDataTableBySheetName. It then checks the headers against the existing table at the same
 * position, carries over the enabled1 and key columns, and validates cells with
 * checkHoleWizardDataTables. Finally it replaces the matching table or adds a new one in the
 * shared collection. All problems are added to the shared error object, the title shows the
 * current sheet through the captured dispatcher, progress events move the bar, and completion
 * closes the window.
 */
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for holewizardimportprogressbar.xaml
    /// </summary>
    public partial class holeWizardImportProgressBar_c : Window
    {
        /// <summary>
        /// Runs DoWork off the UI thread; its ProgressChanged handler moves the bar and its
        /// RunWorkerCompleted handler closes the window.
        /// </summary>
        private BackgroundWorker _worker_thread;
        private bool _window_loaded;
        private int _maxValue;
        private int _minValue;
        private string _target;
        private HwHoleItem ifastener;
        private List<bool> iSelectedSheets;
        private List<string> iTableNameList;
        /// <summary>
        /// The caller's own collection, changed in place: DoWork reads expected columns from it and
        /// replaces or appends tables, so the caller sees the imported data once the window has
        /// closed.
        /// </summary>
        private ObservableCollection<DataTableEdit> lDatabaseTables;
        /// <summary>
        /// Collects every header, cell and exception error found during the import; the window
        /// passes failures back to the caller only through this object.
        /// </summary>
        private importDataTableError errorDesciption;
        /// <summary>
        /// Base title set on load, to which UpdateLabel appends the name of the sheet being read.
        /// </summary>
        private string iTitle = "";
        private string iuserFullFilename;
        private int iTableIndex;
        private string iExcelPath;
        private bool idataImported;
        private List<string> nonEditablePropertyItems;
        private List<string> standardPropertyItems;
        /// <summary>
        /// Dispatcher of the thread that built the window, used by UpdateLabel to reach the UI from
        /// the worker thread.
        /// </summary>
        private Dispatcher iDispatcher;

        /// <summary>
        /// Only stores the arguments and wires the worker; nothing is read until Window_Loaded.
        /// dataImported is set to false before the constructor returns.
        /// </summary>
        public holeWizardImportProgressBar_c(HwHoleItem hwItem, List<bool> SelectedSheets, List<string> tableNamesList, 
            ObservableCollection<DataTableEdit> DatabaseTables, int selectedTableIndex, importDataTableError errorDesciptionProp, string excelPath, out bool dataImported)
        {
            InitializeComponent();
            ifastener = hwItem;
            iSelectedSheets = SelectedSheets;
            lDatabaseTables = DatabaseTables;
            iTableIndex = selectedTableIndex;
            iTableNameList = tableNamesList;
            errorDesciption = errorDesciptionProp; 
            iExcelPath = excelPath;
            idataImported = dataImported = false;
            _worker_thread = new BackgroundWorker();

            _worker_thread.DoWork += _worker_thread_DoWork;
            _worker_thread.RunWorkerCompleted += _worker_thread_RunWorkerCompleted;
            _worker_thread.ProgressChanged += _worker_thread_ProgressChanged;
            // Must be true before DoWork calls ReportProgress, which otherwise throws
            // InvalidOperationException.
            _worker_thread.WorkerReportsProgress = true;

            // Captured here, on the constructing thread, so MustInvoke can later tell whether a
            // call comes from another thread.
            iDispatcher = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);
        }

        /// <summary>
        /// Sets the bar range from the number of sheets and starts the import. With three sheets
        /// the range is 0 to 2 while DoWork reports 1, 2 and 3; a ProgressBar coerces the last
        /// value to its Maximum of 2, so a full run ends with a full bar.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_window_loaded)
            {
                ctlImportProgress.Maximum = iSelectedSheets.Count - 1;
                ctlImportProgress.Minimum = 0;
                iTitle = App.GetResourceString(ResourceStrings.textTitleTableImport);
                this.Title = App.GetResourceString(ResourceStrings.textTitleTableImport);
            }
            // RunWorkerAsync throws InvalidOperationException while the worker is still busy, so a
            // second Loaded event during an import would end in that exception.
            _worker_thread.RunWorkerAsync();
        }
        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        private delegate bool AddItemDelegate(string name);
        /// <summary>
        /// Called from DoWork on the worker thread, where MustInvoke is true, so Invoke runs this
        /// same method synchronously on the UI thread and the else branch sets the title, for
        /// example to the base title, " : " and the sheet name. The worker waits for that before
        /// reading the sheet. The result is always true, matching AddItemDelegate.
        /// </summary>
        private bool UpdateLabel(string value)
        {
            if (MustInvoke())
            {
                iDispatcher.Invoke(DispatcherPriority.Normal, new AddItemDelegate(UpdateLabel), value);
            }
            else
            {
                this.Title = iTitle + " : " + value; 
            }
            return true;
        }
        /// <summary>
        /// False when no dispatcher was captured or the caller is already on its thread, so
        /// UpdateLabel then sets the title directly.
        /// </summary>
        private bool MustInvoke()
        {
            return iDispatcher != null && !iDispatcher.CheckAccess();
        } //MustInvoke

        private void setControlStates()
        {
        }

        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Raised on the UI thread because RunWorkerAsync was called from Window_Loaded there; the
        /// value is the one-based sheet position DoWork passes, not a percentage.
        /// </summary>
        private void _worker_thread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ctlImportProgress.Value = e.ProgressPercentage;
            string message = "Showing progress " + e.ProgressPercentage.ToString(); 
        }

        /// <summary>
        /// This also runs after the catch in DoWork, so the window closes whether or not every
        /// sheet was read. An exception that DoWork lets escape is reported first.
        /// </summary>
        private void _worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                errorDesciption.AddError(e.Error.Message, "", "", iExcelPath);
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// Does the whole import on the worker thread. For each sheet it reads the data, checks
        /// headers, adds enabled1 and key where the existing table has them, checks cell content,
        /// and then stores the table. Any exception escaping a step lands in the single catch,
        /// which stops the remaining sheets and still shuts Excel down.
        /// </summary>
        private void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
        {
            string fileName = iExcelPath;
            DataTable newTable;
            DataTable orgTable = lDatabaseTables[iTableIndex].DatabaseTables;
            string strConn = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + fileName + ";Extended Properties=" + "\"Excel 12.0; " + " HDR=YES;TypeGuessRows=0;ImportMixedTypes=Text; IMEX=0" + "\"";

            Microsoft.Office.Interop.Excel.Application excelApp = null;
            Microsoft.Office.Interop.Excel.Workbooks wbooks = null;
            Microsoft.Office.Interop.Excel.Workbook workBook = null;

            try
            {
                // A fresh hidden Excel instance with alerts off, so opening the file shows no
                // window or prompt; the COM objects taken here are released at the end of the try
                // or in the catch.
                excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelApp.Visible = false;
                excelApp.DisplayAlerts = false;
                wbooks = excelApp.Workbooks;
                // Type.Missing for every optional argument opens the workbook with Excel's
                // defaults.
                workBook = excelApp.Workbooks.Open(fileName, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // Only the count of iSelectedSheets is used: position n reads the sheet named
                // iTableNameList[n] and checks it against lDatabaseTables[n], so both lists must
                // be at least that long and in the same order; a shorter list throws and the catch
                // ends the import.
                for (int sheetNumber = 0; sheetNumber < iSelectedSheets.Count; sheetNumber++)
                {
                    // Reset for each sheet, so a sheet whose columns do not match skips only its
                    // own content check, import and progress report.
                    bool tableMisMatch = false; 
                    idataImported = true;
                    string SheetName = iTableNameList[sheetNumber];
                    UpdateLabel(SheetName);
                    // A name matching no sheet exactly yields a table with no columns, so the
                    // first header lookup below throws unless the existing table has only enabled1
                    // and key.
                    newTable = getDataTableBySheetName(excelApp, workBook, SheetName);
                    List<string> NewColumnList = new List<string>();
                    for (int c = 0; c < newTable.Columns.Count; c++)
                    {
                        NewColumnList.Add(newTable.Columns[c].ColumnName);
                    }
                    DataTable curTable = lDatabaseTables[sheetNumber].DatabaseTables;

                    // check column 
                    int index = 0;
                    // Walks the expected columns in order, skipping enabled1 and key because the
                    // sheet does not carry them, and compares each with the sheet column at the
                    // same position, ignoring case. When they differ the sheet header may be the
                    // translated caption: then the sheet column is renamed to the internal name;
                    // otherwise the sheet is marked as mismatched and an error is added.
                    for (int i = 0; i < curTable.Columns.Count; i++)
                    {
                        string colName = curTable.Columns[i].ColumnName;
                        if (colName.ToLower().Equals("enabled1") || colName.ToLower().Equals("key"))
                            continue;
                        // If the sheet has fewer columns than expected, NewColumnList[index]
                        // throws. The outer catch then ends the whole import and reports it.
                        // Extra sheet columns after the expected ones are not checked.
                        if (!colName.ToLower().Equals(NewColumnList[index].ToLower()))
                        {
                            string caption = curTable.Columns[i].Caption;
                            App.StringTranslator.TranslateString(curTable.Columns[i].ColumnName, ref caption);
                            if (!caption.Equals(NewColumnList[index]))
                            {
                                tableMisMatch = true;
                                string eString = "Sheet: unexpected Column name ";
                                string eexpStr = App.StringTranslator.TranslateString(colName);
                                string egotStr = App.StringTranslator.TranslateString(NewColumnList[index]);
                                string elocStr = "Sheet : " + SheetName;
                                errorDesciption.AddError(eString, eexpStr, egotStr, elocStr);
                            }
                            else
                            {
                                // Renaming lets later code find the column by its internal name;
                                // if the internal name is diameter and the sheet header equals
                                // that column's translated caption, the sheet column becomes
                                // diameter.
                                newTable.Columns[index].ColumnName = colName;
                                newTable.AcceptChanges();
                            }
                        }
                        index++;
                    }
                    // Only sheets whose headers all matched get the extra columns, the content
                    // check, the import and a progress report.
                    if (!tableMisMatch)
                    {
                        // add enable for new table
                        bool keyFound = false;
                        bool enabledFound = false;
                        for (int ii = 0; ii < curTable.Columns.Count; ii++)
                        {
                            String columnName = curTable.Columns[ii].ColumnName;
                            if (columnName.ToLower().Equals("key"))
                            {
                                keyFound = true;
                            }
                            else if (columnName.ToLower().Equals("enabled1"))
                            {
                                enabledFound = true;
                            }
                        }
                        // enabled1 is added empty, typed Int32, whenever the existing table has
                        // it; a duplicate-name or any other failure from Add is ignored.
                        if (enabledFound)
                        {
                            try
                            {
                                newTable.Columns.Add("enabled1", typeof(Int32));
                            }
                            catch (Exception)
                            {
                            }
                        }
                        
                        // Keys are copied by row position from the existing table. With equal
                        // counts every key is copied; with fewer sheet rows only the first ones
                        // are. With more sheet rows the extra rows get numbers after the highest
                        // copied key. Any failure, such as a key that cannot be read as an int, is
                        // ignored by the catch, which skips the rest of this block including the
                        // primary key.
                        if (keyFound)
                        {
                            try
                            {
                                newTable.Columns.Add("key", typeof(Int32));
                                if (curTable.Rows.Count == newTable.Rows.Count)
                                {
                                    for (int iii = 0; iii < curTable.Rows.Count; iii++)
                                    {
                                        newTable.Rows[iii]["key"] = curTable.Rows[iii]["key"];
                                    }
                                }
                                else if (curTable.Rows.Count > newTable.Rows.Count)
                                {
                                    for (int iii = 0; iii < newTable.Rows.Count; iii++)
                                    {
                                        newTable.Rows[iii]["key"] = curTable.Rows[iii]["key"];
                                    }
                                }
                                else
                                {
                                    // Example: existing keys 1, 2 and 5 with five sheet rows: rows
                                    // 0 to 2 take 1, 2 and 5, and rows 3 and 4 get 6 and 7.
                                    int maxKeyNumber = 0; 
                                    for (int iii = 0; iii < curTable.Rows.Count; iii++)
                                    {
                                        newTable.Rows[iii]["key"] = curTable.Rows[iii]["key"];
                                        int x = (int)newTable.Rows[iii]["key"];
                                        if (x > maxKeyNumber)
                                        {
                                            maxKeyNumber = x; 
                                        }
                                    }
                                    if (newTable.Rows.Count > curTable.Rows.Count)
                                    {
                                        for (int iii = curTable.Rows.Count; iii < newTable.Rows.Count; iii++)
                                        {
                                            maxKeyNumber += 1;
                                            newTable.Rows[iii]["key"] = maxKeyNumber;
                                        }
                                    }

                                }
                                // Set after the values are in place; the column then numbers rows
                                // added later on its own with seed and step 1. PrimaryKey needs
                                // unique non-null keys, and if that fails the catch leaves the
                                // table without one.
                                newTable.Columns["key"].AutoIncrement = true;
                                newTable.Columns["key"].AutoIncrementSeed = 1;
                                newTable.Columns["key"].AutoIncrementStep = 1;
                                newTable.PrimaryKey = new System.Data.DataColumn[] { newTable.Columns["key"] };
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // check column content
                        for (int ii = 0; ii < lDatabaseTables.Count; ii++)
                        {
                            DataTableEdit lTable = lDatabaseTables[ii];
                            DataTable lDataTable = lTable.DatabaseTables;
                            if (lDatabaseTables[ii].DataTableHeaderText.ToUpper().Equals(SheetName.ToUpper()))
                            {
                                checkHoleWizardDataTables(SheetName, lDataTable, newTable);
                            }
                        }
                    }

                    // add new data table data , if not error to the database
                    if (tableMisMatch == false)
                    {
                        bool foundAndUpdateTable = false;
                        for (int ii = 0; ii < lDatabaseTables.Count; ii++)
                        {
                            DataTableEdit lTable = lDatabaseTables[ii];
                            System.Data.DataTable lDataTable = lTable.DatabaseTables;

                            // The first table whose header matches the sheet name, ignoring case,
                            // takes the sheet data: its old DataTable is emptied of rows, and the
                            // entry then points at a new table built from newTable. Code still
                            // holding the old DataTable sees it empty.
                            if (lDatabaseTables[ii].DataTableHeaderText.ToUpper().Equals(SheetName.ToUpper()))
                            {
                                // remove old table data
                                lDataTable.Clear();
                                List<string> oldColumnNames = new List<string>();

                                for (int i = 0; i < lDataTable.Columns.Count; i++)
                                {
                                    oldColumnNames.Add(lDataTable.Columns[i].ColumnName);
                                }

                                // Clone copies columns, types and constraints, including the key
                                // settings, but no rows; the loop copies those by column position.
                                lDataTable = newTable.Clone();
                                for (int jLoop = 0; jLoop < newTable.Rows.Count; jLoop++)
                                {
                                    System.Data.DataRow row = lDataTable.NewRow();// Add new Row
                                    for (int qLoop = 0; qLoop <  newTable.Columns.Count; qLoop++)
                                    {
                                        row[qLoop] = newTable.Rows[jLoop][qLoop];
                                    }
                                    lDataTable.Rows.Add(row);
                                }
                                lTable.DatabaseTables = lDataTable;

                                foundAndUpdateTable = true;
                                break;
                            }

                        }
                        // No existing table has this name, so the sheet becomes a new entry named
                        // after it, first dropping rows in which every cell is DBNull.
                        if (foundAndUpdateTable == false)
                        {
                            DataTableEdit lTable = new DataTableEdit();
                            RemoveEmptyRows(newTable);
                            newTable.TableName = SheetName;
                            lTable.DatabaseTables = newTable;
                            lTable.DataTableHeaderText = newTable.TableName;
                            lTable.datatext = newTable.TableName;
                            // An exception from Add is ignored; the sheet is then not added but
                            // still reports progress.
                            try
                            {
                                lDatabaseTables.Add(lTable);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // The value is the sheet's one-based position, not a count of imported
                        // sheets, so a mismatched sheet only holds the bar back until a later
                        // sheet reports.
                        _worker_thread.ReportProgress(sheetNumber + 1);
                    } // TableMissmatch false
                } // next data table

                // close workbook
                wbooks.Close();
                // The workbooks are closed first, then each COM reference is released before Quit;
                // the loop on the Application releases until its reference count reaches zero, so
                // no reference from this code keeps Excel running.
                Marshal.ReleaseComObject(workBook);
                Marshal.ReleaseComObject(wbooks);

                excelApp.Quit();
                while (Marshal.ReleaseComObject(excelApp) != 0) { }
                excelApp = null;
                workBook = null;
                wbooks = null;
            }
            catch (Exception ex)
            {
                // Any exception while reading or checking ends here. Remaining sheets are skipped,
                // the error is reported, and Excel is still shut down.
                errorDesciption.AddError(ex.Message, "", "", fileName);
                // Each object is closed or released only if it was created before the failure, in
                // the same order as on the normal path.
                if (wbooks != null)
                {
                    wbooks.Close();
                }
                if (workBook != null)
                {
                    Marshal.ReleaseComObject(workBook);
                }
                if (wbooks != null)
                {
                    Marshal.ReleaseComObject(wbooks);
                }

                if (excelApp != null)
                {
                    excelApp.Quit();
                    while (Marshal.ReleaseComObject(excelApp) != 0) { }
                }
                excelApp = null;
                workBook = null;
                wbooks = null;
            }

        }

        /// <summary>
        /// Builds a map from each reference column, keyed by translated caption, to an expected
        /// type, then checks every cell of newTable against it and adds an error per bad cell.
        /// Fixed columns get a set type; others get one inferred from the reference table's rows.
        /// Nothing is changed in either table.
        /// </summary>
        public void checkHoleWizardDataTables(string currentTableName, DataTable dborgTable, DataTable newTable)
        {
            // found correct table, get datatype 
            Dictionary<string, string> dtyps = new Dictionary<string, string>();

            // Two reference columns with the same map key make Dictionary.Add throw; DoWork's
            // catch then ends the whole import.
            for (int i = 0; i < dborgTable.Columns.Count; i++)
            {
                string colName = dborgTable.Columns[i].ColumnName;
                string caption = dborgTable.Columns[i].Caption;
                App.StringTranslator.TranslateString(dborgTable.Columns[i].ColumnName, ref caption);

                if (colName.ToLower().Equals("size"))
                {
                    dtyps.Add(caption, "string");
                }
                else if (colName.ToLower().Equals("enabled"))
                {
                    dtyps.Add(colName, "boolean");
                }
                else if (colName.ToLower().Equals("enabled1"))
                {
                    dtyps.Add(colName, "boolean");
                }
                else if (caption.Equals("Sort"))
                {
                    Type dataT = dborgTable.Columns[i].DataType;
                    if (dataT == Type.GetType("System.String"))
                    {
                        dtyps.Add(caption, "string");
                    }
                    else if (dataT == Type.GetType("System.Int64"))
                    {
                        dtyps.Add(caption, "int64");
                    }
                }
                else if(caption.Equals("Name To Match"))
                {
                    dtyps.Add(caption, "string");
                }
                else if (colName.ToLower().Equals("thread description"))
                {
                    dtyps.Add(caption, "boolean");
                }
                else if (colName.ToLower().Equals("diameter"))
                {
                    dtyps.Add(caption, "double");
                }
                else
                {
                    // Inference tries double, int32, int64 and boolean in that order. With no
                    // reference rows isDoubleType returns false and isInt32Type true, so every
                    // such column is then checked as int32.
                    int index = dborgTable.Columns.IndexOf(colName);
                    int totRow = dborgTable.Rows.Count;
                    DataColumn col = dborgTable.Columns[index];
                    if (isDoubleType(dborgTable, col, index, totRow))
                    {
                        dtyps.Add(caption, "double");
                    }
                    else if (isInt32Type(dborgTable, col, index, totRow))
                    {
                        dtyps.Add(caption, "int32");
                    }
                    else if (isInt64Type(dborgTable, col, index, totRow))
                    {
                        dtyps.Add(caption, "int64");
                    }
                    // For boolean type
                    else if (isBoolType(dborgTable, col, index, totRow))
                    {
                        dtyps.Add(caption, "boolean");
                    }
                    else
                    {
                        dtyps.Add(caption, "string");
                    }
                }
            }

            // now check the content of the new table against the expected datatype
            for (int j = 0; j < newTable.Rows.Count; j++)
            {
                for (int i = 0; i < newTable.Columns.Count; i++)
                {
                    string colName = newTable.Columns[i].ColumnName;
                    string caption = newTable.Columns[i].Caption;
                    App.StringTranslator.TranslateString(newTable.Columns[i].ColumnName, ref caption);
                    string expectedDatatype = "";
                    if (dtyps.TryGetValue(caption, out expectedDatatype))
                    {
                        if (expectedDatatype == "double")
                        {
                            try
                            {
                                string s = newTable.Rows[j][i].ToString();
                                if (!String.IsNullOrEmpty(s))
                                {
                                    double d = Convert.ToDouble(s);
                                }
                            }
                            catch
                            {
                                if (!colName.Equals("key"))
                                {
                                    string eString = "Cell: unexpected character ";
                                    string eexpStr = "Numeric ";
                                    string egotStr = newTable.Rows[j][i].ToString();
                                    string elocStr = "Sheet : " + newTable.TableName;
                                    string caption1 = newTable.Columns[i].Caption;
                                    App.StringTranslator.TranslateString(newTable.Columns[i].ColumnName, ref caption1);
                                    elocStr = elocStr + ", Column: " + caption1 + ", ";
                                    elocStr = elocStr + "Row : " + j.ToString();
                                    errorDesciption.AddError(eString, eexpStr, egotStr, elocStr);
                                }
                            }
                        }
                        else if (expectedDatatype == "int32" || expectedDatatype == "int64")
                        {
                            try
                            {
                                string s = newTable.Rows[j][i].ToString();
                                long d = Convert.ToInt64(s);
                            }
                            catch
                            {
                                if (!colName.Equals("key"))
                                {
                                    string eString = "Cell: unexpected character ";
                                    string eexpStr = "Numeric";
                                    string egotStr = newTable.Rows[j][i].ToString();
                                    string elocStr = "Sheet : " + newTable.TableName;
                                    string caption1 = newTable.Columns[i].Caption;
                                    App.StringTranslator.TranslateString(newTable.Columns[i].ColumnName, ref caption1);
                                    elocStr = elocStr + ", Column: " + caption1 + ",";
                                    elocStr = elocStr + "Row : " + (j + 1).ToString();
                                    errorDesciption.AddError(eString, eexpStr, egotStr, elocStr);
                                }
                            }
                        }
                        else if (expectedDatatype == "boolean")
                        {
                            string s = newTable.Rows[j][i].ToString();
                            if ((string.IsNullOrEmpty(s) || (!s.Trim().Equals("0") && !s.Trim().Equals("1") ) )
                                && !colName.Equals("enabled1"))
                            {
                                string eString = "Cell: unexpected character ";
                                string eexpStr = "Boolean";
                                string egotStr = newTable.Rows[j][i].ToString();
                                string elocStr = "Sheet : " + newTable.TableName;
                                elocStr = elocStr + ", Column: " + colName + ",";
                                elocStr = elocStr + "Row : " + (j + 1).ToString();
                                errorDesciption.AddError(eString, eexpStr, egotStr, elocStr);
                            }
 
                        }
                        else if (expectedDatatype == "string")
                        {
                            string s = newTable.Rows[j][i].ToString();
                            if (String.IsNullOrEmpty(s))
                            {
                                string caption1 = colName;
                                App.StringTranslator.TranslateString(colName, ref caption1);

                                string tSeries = "Series";
                                App.StringTranslator.TranslateString("Series", ref tSeries);
                                string tSort = "Sort";
                                App.StringTranslator.TranslateString("Sort", ref tSort);
                                // empty row, do not check is series name is empty
                                if(!caption1.Equals(tSeries) && !caption1.Equals(tSort) &&
                                    !colName.Equals("Name To Match") && !colName.Equals("key"))
                                {
                                    string eString = "Cell: cannot be blank ";
                                    string eexpStr = "AlphaNumeric";
                                    string egotStr = "";
                                    string elocStr = "Sheet : " + newTable.TableName;
                                    elocStr = elocStr + ", Column: " + colName + ",";
                                    elocStr = elocStr + "Row : " + (j + 1).ToString();
                                    errorDesciption.AddError(eString, eexpStr, egotStr, elocStr);
                                }
                            }

                        }                        
                    }

                }
            }
        } // end chheckHoleWizardDataTables

        /// <summary>
        /// Decides from the text of each row. Empty cells are skipped; text with a dot or comma
        /// must parse and marks the column decimal; text starting with 0 and longer than one
        /// character decides at once, true only if it parses to zero. Other text is not parsed.
        /// Example: 3 and 2.5 give true, 3 and 4 give false, 007 gives false at once, and abc with
        /// 2.5 gives true.
        /// </summary>
        public bool isDoubleType(DataTable indata, DataColumn col, int colIndex, int totRow)
        {
            bool hasDecimal = false;
            for (int i = 0; i < totRow; i++)
            {
                try
                {
                    string s = indata.Rows[i][colIndex].ToString();
                    if (String.IsNullOrEmpty(s))
                    {
                        continue;
                    }
                    if (s.Contains(".") || s.Contains(","))
                    {
                        System.Double d = Convert.ToDouble(s);
                        hasDecimal = true;
                    }
                    else
                    {
                        if (s.Trim().StartsWith("0") && s.Trim().Length > 1)
                        {
                            double d = Convert.ToDouble(s);
                            if (d == 0)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            if(!hasDecimal)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Each row's text, trimmed, must convert to Int32, except that empty text or text starting
        /// with 0 decides at once: true only if it is exactly 0. Example: 5 and 12 give true, 5
        /// then empty gives false, 0 then x gives true, 05 gives false. With no rows the result is
        /// true.
        /// </summary>
        public bool isInt32Type(DataTable indata, DataColumn col, int colIndex, int totRow)
        {
            for (int i = 0; i < totRow; i++)
            {
                try
                {
                    string s = indata.Rows[i][colIndex].ToString();
                    if (s.Trim().Length < 1 || s.Trim().StartsWith("0"))
                    {
                        if(string.Equals(s.Trim(), "0"))
                        {
                            return true;
                        }
                        else
                        {
                            return false; 
                        }
                    }
                    System.Int32 d = Convert.ToInt32(s);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Same as isInt32Type, except that any trimmed text of one character other than 0 gives
        /// false at once, so a column with 7 in it is never int64.
        /// </summary>
        public bool isInt64Type(DataTable indata, DataColumn col, int colIndex, int totRow)
        {
            for (int i = 0; i < totRow; i++)
            {
                try
                {
                    string s = indata.Rows[i][colIndex].ToString();
                    if (s.Trim().Length <= 1 || s.Trim().StartsWith("0"))
                    {
                        if (string.Equals(s.Trim(), "0"))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    System.Int64 d = Convert.ToInt64(s);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// True only if every row's text is accepted by boolean parsing, such as True or false; 0
        /// and 1 fail. With no rows the result is true.
        /// </summary>
        public bool isBoolType(DataTable indata, DataColumn col, int colIndex, int totRow)
        {
            for (int i = 0; i < totRow; i++)
            {
                try
                {
                    bool d = Convert.ToBoolean(indata.Rows[i][colIndex].ToString());
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Removes rows in which every cell is DBNull. getDataTableBySheetName already skips rows
        /// with no values, so what remains are rows whose filled cells were left DBNull, such as
        /// those of added columns.
        /// </summary>
        public void RemoveEmptyRows(System.Data.DataTable newTable)
        {
            int rowCount = newTable.Rows.Count;

            // Runs from the end so RemoveAt does not shift rows that are still to be visited.
            for (int i = rowCount - 1; i >= 0; i--)
            {
                DataRow currentRow = newTable.Rows[i];
                bool cellContainsValue = false;
                for (int j = 0; j < newTable.Columns.Count; j++)
                {
                    object cellValue = currentRow[j];
                    if (!cellValue.GetType().Name.Equals("DBNull"))
                    {
                        cellContainsValue = true;
                        break;
                    }
                }
                // remove if no cell containing Value
                if (!cellContainsValue)
                {
                    newTable.Rows.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Moves each named column to its position in the list, so the named ones come first in
        /// list order; a name not in the table gives a null column and throws.
        /// </summary>
        public void SetColumnsOrder(DataTable table, List<string> columnNames)
        {
            for(int i = 0; i < columnNames.Count; i++)
            {
                table.Columns[columnNames[i]].SetOrdinal(i);
            }
        }

        /// <summary>
        /// Removes a column in which every cell is empty if its name is not in oldColumnNames. A
        /// non-empty cell clears the flag and stops that column's scan.
        /// </summary>
        private void removeEmptyColumnOnImport(DataTable orgTable, List<string> oldColumnNames)
        {
            // remove table column if all rows is null
            bool RemoveColumn = false;
            for (int colLoop = 0; colLoop < orgTable.Columns.Count; colLoop++)
            {
                for (int rowCount = 0; rowCount < orgTable.Rows.Count; rowCount++)
                {
                    if (string.IsNullOrEmpty(orgTable.Rows[rowCount][colLoop].ToString()))
                    {
                        if(!oldColumnNames.Contains(orgTable.Columns[colLoop].ColumnName))
                        {
                            RemoveColumn = true;
                        }
                    }
                    else
                    {
                        RemoveColumn = false;
                        break;
                    }
                }
                if (RemoveColumn)
                {
                    orgTable.Columns.Remove(orgTable.Columns[colLoop]);
                    // Remove shifts later columns left, so the index steps back to visit the
                    // column now at this position.
                    colLoop--;
                }
            }
        }

        /// <summary>
        /// Builds an Excel cell reference from a one-based column and a row: GetRange(3, 2) gives
        /// B3. Columns outside 1 to 26 get no letter, so GetRange(3, 27) gives just 3.
        /// </summary>
        internal string GetRange(int nRow, int nCol)
        {
            string sRange = "";

            switch (nCol)
            {

                case 1:
                    sRange = "A";
                    break;
                case 2:
                    sRange = "B";
                    break;
                case 3:
                    sRange = "C";
                    break;
                case 4:
                    sRange = "D";
                    break;
                case 5:
                    sRange = "E";
                    break;
                case 6:
                    sRange = "F";
                    break;
                case 7:
                    sRange = "G";
                    break;
                case 8:
                    sRange = "H";
                    break;
                case 9:
                    sRange = "I";
                    break;
                case 10:
                    sRange = "J";
                    break;
                case 11:
                    sRange = "K";
                    break;
                case 12:
                    sRange = "L";
                    break;
                case 13:
                    sRange = "M";
                    break;
                case 14:
                    sRange = "N";
                    break;
                case 15:
                    sRange = "O";
                    break;
                case 16:
                    sRange = "P";
                    break;
                case 17:
                    sRange = "Q";
                    break;
                case 18:
                    sRange = "R";
                    break;
                case 19:
                    sRange = "S";
                    break;
                case 20:
                    sRange = "T";
                    break;
                case 21:
                    sRange = "U";
                    break;
                case 22:
                    sRange = "V";
                    break;
                case 23:
                    sRange = "W";
                    break;
                case 24:
                    sRange = "X";
                    break;
                case 25:
                    sRange = "Y";
                    break;
                case 26:
                    sRange = "Z";
                    break;
            }

            return sRange + nRow.ToString();
        }

        /// <summary>
        /// Index of the first table whose header text equals the name exactly, with case; when none
        /// matches the result is 0, the same as a match on the first table.
        /// </summary>
        public int getDatatableIndexByName(string name)
        {
            int returnIndex = 0;
            for (int j = 0; j < lDatabaseTables.Count; j++)
            {
                DataTableEdit lTable = lDatabaseTables[j];
                if (lTable.DataTableHeaderText.Equals(name))
                {
                    returnIndex = j;
                    break;
                }
            }
            // table name not matched, so take the first table
            return returnIndex;
        }

        /// <summary>
        /// Reads the sheet with exactly this name, with case, into a new DataTable: the first used
        /// row gives column names, and later rows with any value become data rows. Column types
        /// come from the first data row, and empty cells are filled with defaults of that type. If
        /// no sheet matches, the table is returned with no columns.
        /// </summary>
        public System.Data.DataTable getDataTableBySheetName(Microsoft.Office.Interop.Excel.Application excelApp, Microsoft.Office.Interop.Excel.Workbook workBook, string sheetName)
        {
            DataTable table = new DataTable();

            for (int sheetLoop = 1; sheetLoop <= workBook.Worksheets.Count; sheetLoop++)
            {
                // Application.Worksheets belongs to the active workbook, which here is the only
                // one this Excel instance has opened.
                Microsoft.Office.Interop.Excel.Worksheet worksheet = excelApp.Worksheets[sheetLoop] as Microsoft.Office.Interop.Excel.Worksheet;
                if (sheetName.Equals(worksheet.Name))
                {
                    table.TableName = worksheet.Name;
                    int rows, cols;
                    Microsoft.Office.Interop.Excel.Range xlrange = worksheet.UsedRange;
                    // Value2 is a 1-based array only when the used range has more than one cell; a
                    // single cell is put into such an array of its own.
                    object[,] values = xlrange.Value2 as object[,];
                    if (values == null)
                    {
                        values = (object[,])Array.CreateInstance(typeof(object), new int[] { 1, 1 }, new int[] { 1, 1 });
                        values[1, 1] = xlrange.Value2;
                    }

                    rows = values.GetLength(0);
                    // A used range with no rows or no columns ends the search and returns the
                    // table as it stands.
                    if (rows == 0)
                    {
                        break;
                    }
                    cols = values.GetLength(1);
                    int cols2Loop = 0;
                    if (cols == 0)
                    {
                        break;
                    }

                    // Only non-blank header cells become columns; cols2Loop counts them.
                    for (int i = 1; i <= cols; i++)
                    {
                        if (values[1, i] != null)
                        {
                            System.Data.DataColumn nCol = new System.Data.DataColumn();
                            // The cast throws for a header cell that is not text, such as a
                            // number; DoWork's catch then ends the import.
                            nCol.ColumnName = (string)values[1, i];
                            Type type = Type.GetType("System.String");
                            // The type comes from the first data row. A sheet with only a header
                            // row has rows equal to 1 and keeps String.
                            if (rows >= 2 && values[2, i] != null)
                            {
                                type = values[2, i].GetType();
                            }
                            // enabled is forced to Int64; numeric first-row values, which Value2
                            // gives as Double, make the column String, so 2.5 is stored as the
                            // text 2.5; other types such as String or Boolean are kept.
                            if (nCol.ColumnName.ToLower().Equals("enabled"))
                            {
                                nCol.DataType = Type.GetType("System.Int64");
                            }
                            else if (type.Name.Equals("Double") || type.Name.Equals("Int32") || type.Name.Equals("Int64"))
                            {
                                nCol.DataType = Type.GetType("System.String");
                            }
                            else
                            {
                                nCol.DataType = type;
                            }
                            table.Columns.Add(nCol);
                            cols2Loop++;
                        }
                    }
                    for (int r = 2; r <= rows; r++)
                    {
                        System.Data.DataRow nRow = table.NewRow();
                        // is empty Row ?
                        bool emptyRow = true;
                        for (int i = 1; i <= cols; i++)
                        {
                            if (values[r, i] != null)
                            {
                                emptyRow = false;
                                break;
                            }
                        }
                        if (!emptyRow)
                        {
                            // Uses the first cols2Loop sheet columns by position and names each
                            // value by its header cell, so the non-blank headers must be the
                            // leading cells of row 1.
                            for (int i = 1; i <= cols2Loop; i++)
                            {
                                if (values[r, i] != null)
                                {
                                    nRow[(string)values[1, i]] = values[r, i];
                                }
                                else
                                {
                                    // set value to 0 or "" depending on the type of the first
                                    // data row, as the column type is taken
                                    Type type = Type.GetType("System.String");
                                    if (values[2, i] != null)
                                    {
                                        type = values[2, i].GetType();
                                    }
                                    if (type.Name.Equals("Double") || type.Name.Equals("Int32") || type.Name.Equals("Int64"))
                                    {
                                        nRow[(string)values[1, i]] = 0;
                                    }
                                    else if (type.Name.Equals("Boolean"))
                                    {
                                        nRow[(string)values[1, i]] = false;
                                    }
                                    else if (type.Name.Equals("String"))
                                    {
                                        nRow[(string)values[1, i]] = "";
                                    }
                                }
                            }
                            table.Rows.Add(nRow);
                        }
                    }
                    // Stops after the first sheet with this name; later sheets are not read.
                    break; // found sheet, leave for loop
                }
            }
            return table;
        }
     
        /// <summary>
        /// The running application object, or null if Application.Current is not a tbConfigureApp.
        /// </summary>
        tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }
}
