/*
 * Reads the selected sheets of an Excel workbook through Excel interop on a BackgroundWorker and
 * merges each sheet into the caller's list of editable data tables, while a progress bar follows
 * the sheet loop. Window_Loaded starts the worker. DoWork opens the workbook once and turns each
 * selected sheet into a DataTable with getDataTableBySheetName. It then merges a "properties"
 * sheet name by name, merges a "config" sheet row by row on its first column, replaces any other
 * matching table, or appends a new table when nothing matches. The table list and the
 * errorDesciption sink belong to the caller and are changed in place from the worker thread;
 * RunWorkerCompleted closes the window when the run ends.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Data.OleDb;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Controls;
using sldtoolboxdata;
using Excel = Microsoft.Office.Interop.Excel;
using System.Collections.ObjectModel;

namespace ToolboxConfiguration
{
    public partial class dataTableImportProgressBar_c : Window
    {
        /// <summary>
        /// Runs DoWork off the UI thread. Progress and completion events come back on the thread
        /// that started it, so the progress bar can be touched from those handlers.
        /// </summary>
        private BackgroundWorker _worker_thread;
        /// <summary>
        /// Never set to true in this class, so the bar setup in Window_Loaded runs on each Loaded
        /// event.
        /// </summary>
        private bool _window_loaded = false;
        private String iTitle = "";
        private Int32 _maxValue = 0;
        private Int32 _minValue = 0;
        private string _target = "";

        private ToolboxFile ifastener;
        /// <summary>
        /// One flag per sheet, matched by index with iTableNameList. Only flagged entries are
        /// imported, and the count of entries sets the progress range.
        /// </summary>
        private List<bool> iSelectedSheets;
        /// <summary>
        /// Sheet names that line up with iSelectedSheets. Each name is used both to find the
        /// worksheet and to find the matching table in lDatabaseTables.
        /// </summary>
        private List<String> iTableNameList;
        /// <summary>
        /// The caller's collection. DoWork edits tables in it, replaces a table's DatabaseTables,
        /// or appends new entries, so the caller sees the changes after the window closes.
        /// </summary>
        private ObservableCollection<DataTableEdit> lDatabaseTables;
        /// <summary>
        /// Shared error sink. The checks for the properties and config sheets add to it, and DoWork
        /// stops as soon as it holds any entry after such a check. Entries already there when the
        /// window opens therefore also stop the run.
        /// </summary>
        private dataTableError errorDesciption;
        private string iuserFullFilename = "";
        private int iTableIndex;
        private string iExcelPath = "";
        /// <summary>
        /// Set to true by DoWork once any sheet is flagged for import.
        /// </summary>
        bool idataImported;
        /// <summary>
        /// Property names from a properties sheet that the import skips entirely. Their existing
        /// values stay as they are, and they are never added as new rows.
        /// </summary>
        List<string> nonEditablePropertyItems = null;
        /// <summary>
        /// Property names that may be added as new rows when the properties table does not already
        /// hold them. Other unknown names from the sheet are dropped.
        /// </summary>
        List<string> standardPropertyItems = null;

        /// <summary>
        /// Stores the inputs for DoWork, builds the two property-name lists, and wires the worker's
        /// three events. Nothing is read from Excel until the window's Loaded event runs.
        /// </summary>
        public dataTableImportProgressBar_c(ToolboxFile the_fastener, List<bool> SelectedSheets, List<String> tableNamesList, ObservableCollection<DataTableEdit> DatabaseTables, int selectedTableIndex, dataTableError errorDesciptionProp, string excelPath, out bool dataImported)
        {
            InitializeComponent();
            ifastener = the_fastener;
            iSelectedSheets = SelectedSheets;
            lDatabaseTables = DatabaseTables;
            iTableIndex = selectedTableIndex;
            iTableNameList = tableNamesList;
            errorDesciption = errorDesciptionProp;
            iExcelPath = excelPath;
            // An out parameter must be assigned before the constructor returns. The caller's
            // variable therefore receives false here, and later changes during the import are
            // recorded only in the idataImported field.
            this.idataImported = dataImported = false;
            if (nonEditablePropertyItems == null)
            {
                nonEditablePropertyItems = new List<string>();
                nonEditablePropertyItems.Add("TBOX_PartNumberID");
                nonEditablePropertyItems.Add("TBOX_Enabled");
                nonEditablePropertyItems.Add("TBOX_Version");
                nonEditablePropertyItems.Add("TBOX_IsUserPart");
                nonEditablePropertyItems.Add("TBOX_Obsolete");
                nonEditablePropertyItems.Add("IsToolboxPart");
                nonEditablePropertyItems.Add("TBOX_ComponentSource");
                nonEditablePropertyItems.Add("TBOX_CustomConfigName");
                nonEditablePropertyItems.Add("TBOX_CustomDesignation");
            }
            if (standardPropertyItems == null)
            {
                standardPropertyItems = new List<string>();
                standardPropertyItems.Add("TBOX_Title");
                standardPropertyItems.Add("TBOX_PartNumberID");
                standardPropertyItems.Add("TBOX_Enabled");
                standardPropertyItems.Add("TBOX_BaseStandard");
                standardPropertyItems.Add("TBOX_StandardPrefix");
                standardPropertyItems.Add("TBOX_ComponentType");
                standardPropertyItems.Add("TBOX_Version");
                standardPropertyItems.Add("TBOX_IsUserPart");
                standardPropertyItems.Add("TBOX_IsSmartFastener");
                standardPropertyItems.Add("TBOX_IsStackComponent");
                standardPropertyItems.Add("TBOX_Obsolete");
                standardPropertyItems.Add("TBOX_Unit");
                standardPropertyItems.Add("IsToolboxPart");
                standardPropertyItems.Add("TBOX_Standard");
                standardPropertyItems.Add("TBOX_ComponentSource");
                standardPropertyItems.Add("TBOX_ApplySpecialLengthUI");
                standardPropertyItems.Add("TBOX_CustomConfigName");
                standardPropertyItems.Add("TBOX_CustomDesignation");
            }
            // The handlers are attached before Window_Loaded calls RunWorkerAsync, so every event
            // of the run reaches them.
            this._worker_thread = new BackgroundWorker();
            this._worker_thread.DoWork +=
                new DoWorkEventHandler(_worker_thread_DoWork);
            this._worker_thread.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(_worker_thread_RunWorkerCompleted);
            this._worker_thread.ProgressChanged +=
                new ProgressChangedEventHandler(_worker_thread_ProgressChanged);
            // ReportProgress throws InvalidOperationException unless this is true, and DoWork
            // calls it once per sheet.
            this._worker_thread.WorkerReportsProgress = true;
        }
        /// <summary>
        /// Sets up the progress bar and starts the import as soon as the window is shown.
        /// RunWorkerAsync throws if the worker is still busy, so this depends on Loaded not firing
        /// again during a run.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_window_loaded == false)
            {
                // The bar runs from 0 to count - 1, but DoWork reports i + 1, which gives 1 to
                // count. With 3 sheets the maximum is 2 and the reports are 1, 2 and 3. The bar's
                // value is coerced to its maximum, so the last two reports both show a full bar.
                this.ctlImportProgress.Maximum = iSelectedSheets.Count - 1;
                this.ctlImportProgress.Minimum = 0;
                this.Title = App.GetResourceString(ResourceStrings.textTitleTableImport);
            }
            _worker_thread.RunWorkerAsync();
        }
        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void setControlStates()
        {
        }
        private void OnInitWindow(object sender,
            RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Runs on the UI thread for each ReportProgress call. The "percentage" is the number of
        /// sheets looked at so far, not a percent.
        /// </summary>
        private void _worker_thread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ctlImportProgress.Value = e.ProgressPercentage;
            string strDisp = "Showing progress " + e.ProgressPercentage.ToString();
        }
        /// <summary>
        /// The window closes after every run, including one stopped by validation errors or an
        /// exception, which is added to errorDesciption. The caller reads the outcome from
        /// errorDesciption and the table list.
        /// </summary>
        private void _worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Error holds an exception that escaped DoWork, such as one thrown while the catch
            // block shuts Excel down. Its message is recorded against the workbook path.
            if (e.Error != null)
                errorDesciption.AddError(e.Error.Message, "", "", iExcelPath);
            Close();
        }
        /// <summary>
        /// Opens the workbook in a hidden Excel instance and visits the sheets in list order. Each
        /// flagged sheet is read into a DataTable and merged into the first table whose name and
        /// header text both match the sheet name, ignoring case. A sheet with no match is appended
        /// as a new table. Excel is shut down on every exit path: normal end, a validation stop, or
        /// an exception.
        /// </summary>
        private void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
        {
            string fileName = iExcelPath;
            DataTable tb = lDatabaseTables[iTableIndex].DatabaseTables;
            string strtConn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + fileName + ";Extended Properties=\"Excel 12.0;  HDR=YES;TypeGuessRows=0;ImportMixedTypes=Text; IMEX=0\"";
            Excel.Application excelApp = null;
            Excel.Workbooks workBooks = null;
            Excel.Workbook workBook = null;
            try
            {
                // A hidden Excel instance with alerts turned off keeps dialogs from blocking the
                // worker thread while the workbook is open.
                excelApp = new Excel.Application();
                excelApp.Visible = false;
                excelApp.DisplayAlerts = false;
                workBooks = excelApp.Workbooks;
                // Type.Missing leaves every optional Open argument at Excel's default.
                workBook = excelApp.Workbooks.Open(fileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // Unflagged sheets are skipped, but progress is still reported for them, so the
                // bar advances once per list entry.
                for (int i = 0; i < iSelectedSheets.Count; i++)
                {
                    if (iSelectedSheets[i])
                    {
                        // Records that at least one sheet was imported. This only updates the
                        // field; the caller's out variable was already set in the constructor.
                        this.idataImported = true;
                        string tableName = iTableNameList[i];
                        //get datatable of the selected sheet
                        DataTable tableFromExcelFile = getDataTableBySheetName(excelApp, workBook, tableName);
                        // Keeps the sheet's column order so that a replaced table can be put back
                        // into that order with SetColumnsOrder.
                        List<string> tableColumns = new List<string>();
                        for (int j = 0; j < tableFromExcelFile.Columns.Count; j++)
                        {
                            tableColumns.Add(tableFromExcelFile.Columns[j].ColumnName);
                        }
                        // Stays false when no existing table matches, which sends the sheet to the
                        // append branch after the loop.
                        bool bFoundTable = false;
                        for (int k = 0; k < lDatabaseTables.Count; k++)
                        {
                            DataTableEdit tableEdit = lDatabaseTables[k];
                            // A table matches only when both its TableName and its
                            // DataTableHeaderText equal the sheet name, ignoring case. The branch
                            // choice below compares the name exactly, so a sheet named
                            // "Properties" takes the replace branch, not the properties merge.
                            DataTable tableDb = tableEdit.DatabaseTables;
                            //find matching datatable in list        
                            if (tableDb.TableName.ToUpper().Equals(tableName.ToUpper()) && lDatabaseTables[k].DataTableHeaderText.ToUpper().Equals(tableName.ToUpper()))
                            {
                                // Properties merge. Each sheet row is a name in column 0 and a
                                // value in column 1. Existing names get the new value, and new
                                // names are added only when they are in standardPropertyItems.
                                if(tableName.Equals("properties"))
                                {
                                    // The check writes its findings into errorDesciption. Its
                                    // return value is not used; the entry count in the sink is
                                    // what decides whether the run stops.
                                    bool ret = CheckPropTableOnImport(tableFromExcelFile, errorDesciption);
                                    // Any entry stops the whole run. Later sheets are not read and
                                    // no further progress is reported. The same shutdown as the
                                    // normal exit is needed here because return skips it.
                                    if (errorDesciption.ErrorEntries.Count > 0)
                                    {
                                        workBooks.Close();
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workBook);
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workBooks);
                                        // Quit, followed by releasing the Application object until
                                        // its reference count reaches zero, lets the hidden Excel
                                        // process exit instead of lingering after the worker ends.
                                        excelApp.Quit();
                                        while (System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp) != 0) ;
                                        excelApp = null;
                                        workBook = null;
                                        workBooks = null;
                                        return;
                                    }
                                    // Rows with an empty name and names in
                                    // nonEditablePropertyItems are ignored. Every other row either
                                    // updates the matching table row or may be added as a new one.
                                    for (int m = 0; m < tableFromExcelFile.Rows.Count; m++)
                                    {
                                        // The cast relies on getDataTableBySheetName storing the
                                        // name cell as text.
                                        string existingName = (string)tableFromExcelFile.Rows[m][0];
                                        if(!string.IsNullOrEmpty(existingName) && !nonEditablePropertyItems.Contains(existingName))
                                        {
                                            //find matching row in table
                                            bool existingData = false;
                                            // Finds the first table row whose name equals the
                                            // sheet name exactly, so the match is case sensitive.
                                            int index = 0;
                                            for (int ll = 0; ll < tableDb.Rows.Count; ll++)
                                            {
                                                string processingName = (string)tableDb.Rows[ll][0];
                                                if(processingName.Equals(existingName))
                                                {
                                                    existingData = true;
                                                    index = ll;
                                                    break;
                                                }
                                            }
                                            // A found row gets the sheet value, but an empty sheet
                                            // value leaves the stored value unchanged. For
                                            // example, ("TBOX_Unit", "") keeps whatever unit is
                                            // already stored.
                                            if (existingData && tableDb.Rows[index][1] != tableFromExcelFile.Rows[m][1])
                                            {
                                                //change values in table
                                                string strExcelValue = (string)tableFromExcelFile.Rows[m][1];
                                                // This property is normalised to "Yes" or "No".
                                                // "yes", "YES" or "true" in any case become "Yes",
                                                // any other non-empty text such as "1" or "no"
                                                // becomes "No", and an empty cell keeps the old
                                                // value.
                                                if(existingName.Equals("TBOX_ApplySpecialLengthUI"))
                                                {
                                                    if (!string.IsNullOrEmpty(strExcelValue))
                                                    {
                                                        if (strExcelValue.Equals("yes", System.StringComparison.CurrentCultureIgnoreCase) || strExcelValue.Equals("True", System.StringComparison.CurrentCultureIgnoreCase))
                                                        {
                                                            tableDb.Rows[index][1] = "Yes";
                                                        }
                                                        else
                                                        {
                                                            tableDb.Rows[index][1] = "No";
                                                        }
                                                    }
                                                }
                                                else if(!string.IsNullOrEmpty(strExcelValue))
                                                    tableDb.Rows[index][1] = tableFromExcelFile.Rows[m][1];
                                            }
                                            else if(standardPropertyItems.Contains(existingName))
                                            {
                                                // A new TBOX_ApplySpecialLengthUI row is copied in
                                                // as it is, then looked up again and normalised with
                                                // the same "Yes"/"No" rule used for existing rows.
                                                if (existingName.Equals("TBOX_ApplySpecialLengthUI"))
                                                {
                                                    // ImportRow appends a copy of the sheet row, so the
                                                    // table's columns must line up with the sheet's name
                                                    // and value columns.
                                                    tableDb.ImportRow(tableFromExcelFile.Rows[m]);

                                                    int index3 = 0;
                                                    // Takes the first row with this name. When the table
                                                    // held no such row before, that is the row just
                                                    // imported.
                                                    for (int ll = 0; ll < tableDb.Rows.Count; ll++)
                                                    {
                                                        string processingName = (string)tableDb.Rows[ll][0];
                                                        if (processingName.Equals(existingName))
                                                        {
                                                            index3 = ll;
                                                            break;
                                                        }
                                                    }
                                                    // An empty value leaves the imported row's value as
                                                    // it came from the sheet.
                                                    string strExcelValue = (string)tableFromExcelFile.Rows[m][1];
                                                    if (!string.IsNullOrEmpty(strExcelValue))
                                                    {
                                                        if (strExcelValue.Equals("yes", System.StringComparison.CurrentCultureIgnoreCase) || strExcelValue.Equals("True", System.StringComparison.CurrentCultureIgnoreCase))
                                                        {
                                                            tableDb.Rows[index3][1] = "Yes";
                                                        }
                                                        else
                                                        {
                                                            tableDb.Rows[index3][1] = "No";
                                                        }
                                                    }
                                                }
                                                else
                                                    tableDb.ImportRow(tableFromExcelFile.Rows[m]);
                                            }
                                        }
                                    }
                                }
                                else if (tableName.Equals("config"))
                                {
                                    // Config merge. Sheet rows are matched to table rows by the
                                    // text of column 0. Matching rows are overwritten, and the
                                    // rest are inserted in Grid_Item_Number order.
                                    bool ret = CheckConfigTableOnImport(tableFromExcelFile, errorDesciption);
                                    // As with properties, any entry in the shared sink stops the
                                    // run after shutting Excel down.
                                    if (errorDesciption.ErrorEntries.Count > 0)
                                    {
                                        workBooks.Close();
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workBook);
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workBooks);
                                        excelApp.Quit();
                                        while (System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp) != 0) ;
                                        excelApp = null;
                                        workBook = null;
                                        workBooks = null;
                                        return;
                                    }
                                    // Sheet rows with an empty first cell are skipped, so blank
                                    // separator rows never reach the table.
                                    for (int m = 0; m < tableFromExcelFile.Rows.Count; m++)
                                    {
                                        string existingConfigName = (string)tableFromExcelFile.Rows[m][0];
                                        if (!string.IsNullOrEmpty(existingConfigName))
                                        {
                                            //find matching row in table
                                            bool foundConfigName = false;
                                            int index = 0;
                                            for (int ll = 0; ll < tableDb.Rows.Count; ll++)
                                            {
                                                // ToString lets a numeric table column compare with
                                                // the sheet's text. For example, a stored 5 becomes
                                                // "5" and matches the sheet value "5".
                                                string processingName = tableDb.Rows[ll][0].ToString();
                                                if (processingName.Equals(existingConfigName))
                                                {
                                                    foundConfigName = true;
                                                    index = ll;
                                                    break;
                                                }
                                            }
                                            // Every sheet column except Controller is written by
                                            // name, so the sheet's column order does not need to
                                            // match the table's. Each sheet column name must exist
                                            // in the table.
                                            if (foundConfigName)
                                            {
                                                //overwrite table row with config data row
                                                for (int n = 0; n < tableFromExcelFile.Columns.Count; n++)
                                                {
                                                    if (!tableFromExcelFile.Columns[n].ColumnName.Equals("Controller"))
                                                    {
                                                        string columnName = tableFromExcelFile.Columns[n].ColumnName;
                                                        int columnIndex = tableDb.Columns.IndexOf(columnName);
                                                        // A Boolean target column takes a Boolean sheet cell
                                                        // as it is. Text is converted: exactly "0" or
                                                        // "false" gives false, and any other text gives
                                                        // true. For example, "no" gives true and "FALSE"
                                                        // also gives true, because the comparison is case
                                                        // sensitive.
                                                        if (tableDb.Columns[columnIndex].DataType == Type.GetType("System.Boolean"))
                                                        {
                                                            if (tableFromExcelFile.Columns[n].DataType == Type.GetType("System.Boolean"))
                                                            {
                                                                tableDb.Rows[index][columnIndex] = tableFromExcelFile.Rows[m][n];
                                                            }
                                                            else
                                                            {
                                                                if ((string)tableFromExcelFile.Rows[m][n] == "0" || (string)tableFromExcelFile.Rows[m][n] == "false")
                                                                    tableDb.Rows[index][columnIndex] = false;
                                                                else
                                                                    tableDb.Rows[index][columnIndex] = true;
                                                            }
                                                        }
                                                        else
                                                            tableDb.Rows[index][columnIndex] = tableFromExcelFile.Rows[m][n];
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                //add new row to table
                                                DataRow newRow = tableDb.NewRow();
                                                // Builds the new row with the same per-column rules
                                                // used for overwrites, but by name against the
                                                // table's schema. A Controller column in the sheet
                                                // is always set to false for a new row.
                                                for (int n = 0; n < tableFromExcelFile.Columns.Count; n++)
                                                {
                                                    if (!tableFromExcelFile.Columns[n].ColumnName.Equals("Controller"))
                                                    {
                                                        string columnName = tableFromExcelFile.Columns[n].ColumnName;
                                                        int columnIndex = tableDb.Columns.IndexOf(columnName);
                                                        if (tableDb.Columns[columnIndex].DataType == Type.GetType("System.Boolean"))
                                                        {
                                                            if (tableFromExcelFile.Columns[n].DataType == Type.GetType("System.Boolean"))
                                                                newRow[columnIndex] = tableFromExcelFile.Rows[m][n];
                                                            else if ((string)tableFromExcelFile.Rows[m][n] == "0" || (string)tableFromExcelFile.Rows[m][n] == "false")
                                                                newRow[columnIndex] = false;
                                                            else
                                                                newRow[columnIndex] = true;
                                                        }
                                                        else
                                                           newRow[columnIndex] = tableFromExcelFile.Rows[m][n];
                                                    }
                                                    else
                                                    {
                                                        string columnName = tableFromExcelFile.Columns[n].ColumnName;
                                                        int columnIndex = tableDb.Columns.IndexOf(columnName);
                                                        newRow[columnIndex] = false;
                                                    }
                                                }
                                                // Inserts the new row before the first existing row
                                                // with a larger Grid_Item_Number, keeping the table
                                                // ordered. With existing numbers 1, 2, 5 and 999, a
                                                // new 3 goes in at index 2, just before 5. A number
                                                // larger than all existing ones is appended.
                                                int newNumber = Convert.ToInt32(newRow["Grid_Item_Number"]);
                                                int insertRowIndex = 0;
                                                bool foundInsertIndex = false;
                                                for (int nn = 0; nn < tableDb.Rows.Count; nn++)
                                                {
                                                    int ConfigNumber = (int)tableDb.Rows[nn]["Grid_Item_Number"];
                                                    if (newNumber < ConfigNumber)
                                                    {
                                                        insertRowIndex = nn;
                                                        foundInsertIndex = true;
                                                        break;
                                                    }
                                                }
                                                // When no larger number exists, the insert index
                                                // becomes the row count, and the next test turns
                                                // that into a plain Add.
                                                if (!foundInsertIndex)
                                                    insertRowIndex = tableDb.Rows.Count;
                                                if (insertRowIndex >= tableDb.Rows.Count)
                                                    tableDb.Rows.Add(newRow);
                                                else
                                                    tableDb.Rows.InsertAt(newRow, insertRowIndex);
                                            }
                                        }
                                    }
                                    // ParameterID lists are stored comma-separated, so each "|" in
                                    // the merged table is turned into ",". For example, "a|b|c"
                                    // becomes "a,b,c". Null and empty cells are left alone.
                                    if(tableName.Equals("config"))
                                    {
                                        for (int columnCount = 0; columnCount < tableDb.Columns.Count; columnCount++)
                                        {
                                            for (int rowCount = 0; rowCount < tableDb.Rows.Count; rowCount++)
                                            {
                                                if(tableDb.Columns[columnCount].ColumnName.Equals("ParameterID"))
                                                {
                                                    string parameterraw = tableDb.Rows[rowCount][columnCount] as string;
                                                    if(!string.IsNullOrEmpty(parameterraw))
                                                    {
                                                        if(parameterraw.Contains("|"))
                                                            tableDb.Rows[rowCount][columnCount] = parameterraw = parameterraw.Replace("|", ",");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The sort stays on the table's DefaultView, so views bound to
                                    // the table show rows in Grid_Item_Number order.
                                    tableDb.DefaultView.Sort = "Grid_Item_Number ASC";
                                    tableDb = tableDb.DefaultView.ToTable();
                                }
                                else
                                {
                                    //delete db rows and copy new datatable items
                                    tableDb.Clear();
                                    // Replace branch for any other matching table. The old column
                                    // names are saved first, because removeEmptyColumnOnImport
                                    // keeps empty columns that already existed.
                                    List<string> existingColumns = new List<string>();
                                    for (int kk = 0; kk < tableDb.Columns.Count; kk++)
                                    {
                                        existingColumns.Add(tableDb.Columns[kk].ColumnName);
                                    }
                                    // Clone copies only the sheet table's columns, with no rows.
                                    // The rows are then copied one by one, which gives the
                                    // replacement the sheet's schema rather than the old table's.
                                    tableDb = tableFromExcelFile.Clone();
                                    for (int y = 0; y < tableFromExcelFile.Rows.Count; y++)
                                    {
                                        DataRow newRow = tableDb.NewRow();
                                        for (int z = 0; z < tableFromExcelFile.Columns.Count; z++)
                                        {
                                            newRow[z] = tableFromExcelFile.Rows[y][z];
                                        }
                                        tableDb.Rows.Add(newRow);
                                    }
                                    // The edit entry now points at the new table. The old table
                                    // object was cleared above and no longer holds rows.
                                    tableEdit.DatabaseTables = tableDb;
                                    if (tableName.Equals("config"))
                                    {
                                        for (int columnCount = 0; columnCount < tableDb.Columns.Count; columnCount++)
                                        {
                                            for (int rowCount = 0; rowCount < tableDb.Rows.Count; rowCount++)
                                            {
                                                if (tableDb.Columns[columnCount].ColumnName.Equals("ParameterID"))
                                                {
                                                    string parameterraw = tableDb.Rows[rowCount][columnCount] as string;
                                                    if (!string.IsNullOrEmpty(parameterraw))
                                                    {
                                                        if (parameterraw.Contains("|"))
                                                            tableDb.Rows[rowCount][columnCount] = parameterraw = parameterraw.Replace("|", ",");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if(!tableName.Equals("config"))
                                    {
                                        // Puts the columns in sheet order, then drops columns that
                                        // are new in this import and hold no data.
                                        SetColumnsOrder(tableDb, tableColumns);
                                        removeEmptyColumnOnImport(tableDb, existingColumns);
                                    }
                                }
                                bFoundTable = true;
                                break;
                            }                            
                        }
                        // A sheet with no matching table becomes a new entry. Its header text and
                        // datatext are the sheet name, so a later import of the same sheet matches
                        // it.
                        if (!bFoundTable)
                        {
                            DataTableEdit tableEdit = new DataTableEdit();
                            // getDataTableBySheetName already leaves out rows whose cells are all
                            // empty. This pass also removes any rows whose cells are all DBNull.
                            RemoveEmptyRows(tableFromExcelFile);
                            tableFromExcelFile.TableName = tableName;
                            tableEdit.DatabaseTables = tableFromExcelFile;
                            tableEdit.DataTableHeaderText = tableFromExcelFile.TableName;
                            tableEdit.datatext = tableFromExcelFile.TableName;
                            try
                            {
                                // An exception from adding to the caller's collection is
                                // discarded, and the loop moves on to the next sheet.
                                lDatabaseTables.Add(tableEdit);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    // Reports the number of list entries handled so far. ProgressChanged shows it
                    // on the bar.
                    this._worker_thread.ReportProgress(i + 1);//update progress bar
                }

                // Normal shutdown. Closing the workbooks, releasing each COM wrapper and quitting
                // lets the Excel process end once DoWork returns.
                workBooks.Close();

                System.Runtime.InteropServices.Marshal.ReleaseComObject(workBook);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(workBooks);
                excelApp.Quit();
                while (System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp) != 0) ;
                excelApp = null;
                workBook = null;
                workBooks = null;
            }
            catch (Exception ex)
            {
                // The exception text is recorded against the workbook path. Shutdown then follows
                // the same order as the normal path.
                errorDesciption.AddError(ex.Message, "", "", fileName);
                workBooks.Close();

                System.Runtime.InteropServices.Marshal.ReleaseComObject(workBook);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(workBooks);
                excelApp.Quit();
                while (System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp) != 0) ;
                excelApp = null;
                workBook = null;
                workBooks = null;
            }
        }
        /// <summary>
        /// Walks the rows from last to first, so removing a row never shifts a row that has not
        /// been checked yet. A row is removed only when every cell is DBNull; an empty string or 0
        /// counts as data. Rows with [DBNull, DBNull] are removed, but ["", DBNull] is kept.
        /// </summary>
        public void RemoveEmptyRows(DataTable newTable)
        {
            int nCount = newTable.Rows.Count;
            for(int nRowIndex = nCount - 1; nRowIndex >= 0; nRowIndex--)
            {
                DataRow dr = newTable.Rows[nRowIndex];
                bool isNULLRow = true;
                for(int nColIndex = 0; nColIndex < newTable.Columns.Count; nColIndex++)
                {
                    Object o = dr[nColIndex];
                    // Checking the type name tells a DBNull cell apart from any real value,
                    // including "" and 0.
                    if (!o.GetType().Name.Equals("DBNull"))
                    {
                        isNULLRow = false;
                        break;
                    }
                }
                if(isNULLRow)
                {
                    newTable.Rows.RemoveAt(nRowIndex);
                }
            }
        }
        /// <summary>
        /// Moves each named column to the position of its index in the list. The columns not listed
        /// keep their relative order after them. For example, the names [b, a] applied to a table
        /// with columns [a, b, c] give [b, a, c]. Every name must be a column of the table.
        /// </summary>
        public void SetColumnsOrder(DataTable table, List<String> columnNames)
        {
            for (int i = 0; i < columnNames.Count; i++)
            {
                table.Columns[columnNames[i]].SetOrdinal(i);
            }
        }
        /// <summary>
        /// Drops columns that came in with this import, are not among oldColumnNames, and have only
        /// empty cells. Any non-empty cell keeps a column, and ToString makes DBNull count as
        /// empty.
        /// </summary>
        private void removeEmptyColumnOnImport(DataTable orgTable, List<string> oldColumnNames)
        {
            bool bIsEmptyColumn = false;
            int nLastNonEmptyColumn = 0;
            // The index is stepped back after each removal, so the column that moves into that
            // position is checked next and none is skipped.
            for (int currentColumn = nLastNonEmptyColumn; currentColumn < orgTable.Columns.Count; currentColumn++)
            {
                for (int currentRow = 0; currentRow < orgTable.Rows.Count; currentRow++)
                {
                    if (String.IsNullOrEmpty(orgTable.Rows[currentRow][currentColumn].ToString()))
                    {
                        // An empty cell marks the column for removal only when its name is not in
                        // the old schema. Columns the table had before the import are kept even
                        // when they are blank.
                        if (!oldColumnNames.Contains(orgTable.Columns[currentColumn].ColumnName))
                        {
                            bIsEmptyColumn = true;
                        }
                    }
                    else
                    {
                        // One non-empty cell is enough to keep the column, so the row scan stops
                        // here.
                        bIsEmptyColumn = false;
                        nLastNonEmptyColumn = currentColumn + 1;
                        break;
                    }
                }
                if (bIsEmptyColumn)
                {
                    orgTable.Columns.Remove(orgTable.Columns[currentColumn]);
                    currentColumn--;
                }
            }
        }
        /// <summary>
        /// Checks the shape of a properties sheet and records each problem in errorDesciptionProp
        /// without stopping early, so one call can add several entries. The caller decides by the
        /// sink's entry count, not by the return value.
        /// </summary>
        private bool CheckPropTableOnImport(DataTable newTable, dataTableError errorDesciptionProp)
        {
            bool bRetValue = false;
            // A sheet with a header row and no data rows gives zero rows and fails this check.
            if (newTable.Rows.Count == 0)
            {
                errorDesciptionProp.AddError("properties", "", "", "error", "Properties Table is empty");
            }

            // The sheet must have exactly two columns. With columns name, value and extra, both
            // this check and the column-name check below add an entry.
            if (newTable.Columns.Count != 2)
            {
                errorDesciptionProp.AddError("properties", "Column Name", "", "error", "Properties Table columns does not Match");
            }

            for (int i = 0; i < newTable.Columns.Count; i++)
            {
                string columnVal = newTable.Columns[i].ColumnName;
                // Column names are compared case sensitively, so "Name" is reported as invalid.
                if (!columnVal.Equals("name") && !columnVal.Equals("value"))
                {
                    errorDesciptionProp.AddError("properties", columnVal, "", "error", "Invalid ColumnName");
                }
            }
            return bRetValue;
        }
        /// <summary>
        /// Checks a config sheet's columns and its Grid_Item_Number values, adding one entry to
        /// errorDesciptionBef for each problem found. As with the properties check, the return
        /// value is not what the caller uses.
        /// </summary>
        private bool CheckConfigTableOnImport(DataTable newTable, dataTableError errorDesciptionBef)
        {
            bool bRetValue = false;
            // Collects the non-empty column names present in the sheet. The checks below use it to
            // report each required column that is absent.
            List<string> missingColumns = new List<string>();
            // The first-entry check further down reads Rows[0], so it depends on the sheet having
            // at least one data row.
            if (newTable.Rows.Count == 0)
            {
                errorDesciptionBef.AddError("config", "", "", "error", "Config Table is empty");
            }
            // column name check
            for (int i = 0; i < newTable.Columns.Count; i++)
            {
                string columnName = newTable.Columns[i].ColumnName;
                // An empty header gets its own entry and is left out of the name checks.
                if (string.IsNullOrEmpty(columnName))
                {
                    errorDesciptionBef.AddError("config", "Column Name", "", "error", "Empty ColumnName");
                    continue;
                }
                missingColumns.Add(columnName);
                // Thirteen column names are allowed. Twelve of them are required by the checks
                // below; Controller is allowed but optional.
                if (!columnName.Equals("Grid_Item_Number") &&
                    !columnName.Equals("Grid_Item_Name") &&
                    !columnName.Equals("Grid_Item_Type") &&
                    !columnName.Equals("Controller") &&
                    !columnName.Equals("Dimension") &&
                    !columnName.Equals("AltDataSource") &&
                    !columnName.Equals("ValueList") &&
                    !columnName.Equals("RelationField") &&
                    !columnName.Equals("OnFeatures") &&
                    !columnName.Equals("OffFeatures") &&
                    !columnName.Equals("OrderBy") &&
                    !columnName.Equals("ParameterID") && 
                    !columnName.Equals("NoUnitConversion"))
                {
                    errorDesciptionBef.AddError("config", columnName, "", "error", "Invalid ColumnName");
                }
            }
            // Each required column that is absent adds its own entry, so a sheet missing three of
            // them produces three entries.
            if (!missingColumns.Contains("Grid_Item_Number"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "error", "Column \"Grid_Item_Number\" not found");
            }
            if (!missingColumns.Contains("Grid_Item_Name"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Name", "", "error", "Column \"Grid_Item_Name\" not found");
            }
            if (!missingColumns.Contains("Grid_Item_Type"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Type", "", "error", "Column \"Grid_Item_Type\" not found");
            }
            if ( !missingColumns.Contains("NoUnitConversion"))
            {
                errorDesciptionBef.AddError("config", "NoUnitConversion", "", "error", "Column \"NoUnitConversion\" not found");
            }
            if (!missingColumns.Contains("Dimension"))
            {
                errorDesciptionBef.AddError("config", "Dimension", "", "error", "Column \"Dimension\" not found");
            }
            if (!missingColumns.Contains("AltDataSource"))
            {
                errorDesciptionBef.AddError("config", "AltDataSource", "", "error", "Column \"AltDataSource\" not found");
            }
            if (!missingColumns.Contains("ValueList"))
            {
                errorDesciptionBef.AddError("config", "ValueList", "", "error", "Column \"ValueList\" not found");
            }
            if (!missingColumns.Contains("RelationField"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "error", "Column \"RelationField\" not found");
            }
            if (!missingColumns.Contains("OnFeatures"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "error", "Column \"OnFeatures\" not found");
            }
            if (!missingColumns.Contains("OffFeatures"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "error", "Column \"OffFeatures\" not found");
            }
            if (!missingColumns.Contains("OrderBy"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "error", "Column \"OrderBy\" not found");
            }
            if (!missingColumns.Contains("ParameterID"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "error", "Column \"ParameterID\" not found");
            }

            //check first entry
            string firstEntry = newTable.Rows[0][0] as string;
            // The first data row's first cell must be the text "1". A cell that is not a string,
            // or that holds "1.0", fails this check.
            if (string.IsNullOrEmpty(firstEntry) || !firstEntry.Equals("1"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "1", "error", "Invalid Value");
            }
            //check last entry
            bool foundLastOne = false;
            // Some row's first cell, trimmed, must read "999". It may be anywhere in the sheet. "
            // 999 " passes, and "999.0" does not.
            for (int row = 0; row < newTable.Rows.Count; row++)
            {
                string rowValue = newTable.Rows[row][0].ToString().Trim();
                if (rowValue.Equals("999"))
                {
                    foundLastOne = true;
                    break;
                }
            }
            // The entry carries the row count as its value, for example "12" for a twelve-row
            // sheet.
            if (!foundLastOne)
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", newTable.Rows.Count.ToString(), "error", "Grid_Item_Number 999 not Found");
            }
            return bRetValue;
        }
        /// <summary>
        /// Builds an A1-style cell reference for columns 1 to 26. For example, GetRange(5, 3)
        /// returns "C5". Any other column number leaves the letter empty, so GetRange(5, 27)
        /// returns just "5".
        /// </summary>
        internal string GetRange(int nRow, int nCol)
        {
            string strTemp = "";
            switch (nCol)
            {
                case 1:
                    strTemp = "A";
                    break;
                case 2:
                    strTemp = "B";
                    break;
                case 3:
                    strTemp = "C";
                    break;
                case 4:
                    strTemp = "D";
                    break;
                case 5:
                    strTemp = "E";
                    break;
                case 6:
                    strTemp = "F";
                    break;
                case 7:
                    strTemp = "G";
                    break;
                case 8:
                    strTemp = "H";
                    break;
                case 9:
                    strTemp = "I";
                    break;
                case 10:
                    strTemp = "J";
                    break;
                case 11:
                    strTemp = "K";
                    break;
                case 12:
                    strTemp = "L";
                    break;
                case 13:
                    strTemp = "M";
                    break;
                case 14:
                    strTemp = "N";
                    break;
                case 15:
                    strTemp = "O";
                    break;
                case 16:
                    strTemp = "P";
                    break;
                case 17:
                    strTemp = "Q";
                    break;
                case 18:
                    strTemp = "R";
                    break;
                case 19:
                    strTemp = "S";
                    break;
                case 20:
                    strTemp = "T";
                    break;
                case 21:
                    strTemp = "U";
                    break;
                case 22:
                    strTemp = "V";
                    break;
                case 23:
                    strTemp = "W";
                    break;
                case 24:
                    strTemp = "X";
                    break;
                case 25:
                    strTemp = "Y";
                    break;
                case 26:
                    strTemp = "Z";
                    break;
            }
            return strTemp + nRow.ToString();
        }

        /// <summary>
        /// Returns the index of the first table whose header text equals name exactly, or 0 when
        /// none does. A miss therefore looks the same as a match on the first table.
        /// </summary>
        public Int32 getDatatableIndexByName(string name)
        {
            Int32 iSelectedItem = 0;
            for (int i = 0; i < lDatabaseTables.Count; i++)
            {
                DataTableEdit table = lDatabaseTables[i];
                if (table.DataTableHeaderText.Equals(name))
                {
                    iSelectedItem = i;
                    break;
                }
            }
            return iSelectedItem;
        }

        /// <summary>
        /// Finds the worksheet named sheetName and turns its used range into a DataTable. Row 1
        /// supplies the column names and the rows below become data rows. A missing sheet gives an
        /// empty table with no columns. An exception is recorded in errorDesciption under the sheet
        /// name, and whatever was built up to that point is returned.
        /// </summary>
        public DataTable getDataTableBySheetName(Excel.Application excelApp, Excel.Workbook workBook, string sheetName)
        {
            DataTable datatable = new DataTable();
            try
            {
                // Excel collections are 1-based, so the loop runs from 1 to Count. The sheet is
                // taken from the application's Worksheets collection, while the count comes from
                // the workbook's.
                for (Int32 count = 1; count <= workBook.Worksheets.Count; count++)
                {
                    // The name comparison is case sensitive, and the loop stops at the first sheet
                    // that matches.
                    Excel.Worksheet worksheet = excelApp.Worksheets[count] as Excel.Worksheet;
                    if (sheetName.Equals(worksheet.Name))
                    {
                        datatable.TableName = worksheet.Name;
                        // UsedRange covers the rows and columns from the first to the last used
                        // cell. Value2 returns numbers as Double, without Currency or Date
                        // conversion.
                        Excel.Range last = worksheet.UsedRange;
                        Int32 intRowCount = 0, intColumnCount = 0;
                        // A single used cell gives a value instead of an array, so it is put
                        // into a 1-based array of its own.
                        Object[,] values = last.Value2 as object[,];
                        if (values == null)
                        {
                            values = (object[,])Array.CreateInstance(typeof(object), new int[] { 1, 1 }, new int[] { 1, 1 });
                            values[1, 1] = last.Value2;
                        }

                        // Both dimensions are checked. A zero in either one leaves the table
                        // without columns or rows and ends the sheet search.
                        intRowCount = values.GetLength(0);
                        if (intRowCount == 0)
                        {
                            break;
                        }

                        intColumnCount = values.GetLength(1);
                        if (intColumnCount == 0)
                        {
                            break;
                        }

                        // columns
                        for (int i = 1; i <= intColumnCount; i++)
                        {
                            DataColumn sc = new System.Data.DataColumn();
                            // Header cells must hold text. A numeric header makes this cast throw,
                            // and the catch below records the error.
                            sc.ColumnName = (string)values[1, i];
                            // For the config sheet, Grid_Item_Number keeps the DataColumn default
                            // type of String, whatever the first data row holds.
                            if(datatable.TableName.Equals("config") && sc.ColumnName.Equals("Grid_Item_Number"))
                            {
                                //its done to allow float value like 13.1 imported as a string
                            }
                            else
                            {
                                // The column type comes from the first data row only. A numeric
                                // cell gives a String column, any other cell type is kept as it
                                // is, and an empty cell gives String. If the sheet has only a
                                // header row, the DataColumn default applies.
                                if (intRowCount >= 2)
                                {
                                    if (values[2, i] != null)
                                    {
                                        Type ty = values[2, i].GetType();

                                        if (ty.Name.Equals("Double") || ty.Name.Equals("Int32") || ty.Name.Equals("Int64"))
                                        {
                                            sc.DataType = System.Type.GetType("System.String");
                                        }
                                        else
                                        {
                                            sc.DataType = ty;
                                        }
                                    }
                                    else
                                    {
                                        sc.DataType = System.Type.GetType("System.String");
                                    }
                                }
                            }
                            datatable.Columns.Add(sc);
                        }


                        // Data starts at row 2 because row 1 holds the headers. A row whose cells
                        // are all null is skipped, so blank lines in the middle of the sheet leave
                        // no row.
                        bool bEmptyRow = true;
                        // rows
                        for (int i = 2; i <= intRowCount; i++)
                        {
                            DataRow dr = datatable.NewRow();
                            bEmptyRow = true;
                            for (int ColumnCounter = 1; ColumnCounter <= intColumnCount; ColumnCounter++)
                            {
                                if (values[i, ColumnCounter] != null)
                                {
                                    bEmptyRow = false;
                                    break;
                                }
                            }
                            if (!bEmptyRow)
                            {
                                for (int j = 1; j <= intColumnCount; j++)
                                {
                                    // Cells are written by header name. Duplicate header names
                                    // would make Columns.Add throw earlier, so the names are
                                    // unique here.
                                    if (values[i, j] != null)
                                    {
                                        dr[(string)values[1, j]] = values[i, j];
                                    }
                                    else if (values[2, j] != null)
                                    {
                                        // An empty cell is filled based on the type of the first
                                        // data row's cell in that column. A number gives 0, a
                                        // Boolean gives false, and text gives "". Any other type
                                        // leaves the cell DBNull. For example, in a column whose
                                        // row-2 cell is 12.5, a blank later cell becomes 0, stored
                                        // as "0" in the String column.
                                        Type ty = values[2, j].GetType();
                                        if (ty.Name.Equals("Double") || ty.Name.Equals("Int32") || ty.Name.Equals("Int64"))
                                        {
                                            dr[(string)values[1, j]] = 0;
                                        }
                                        else if(ty.Name.Equals("Boolean"))
                                        {
                                            dr[(string)values[1, j]] = false;
                                        }
                                        else if(ty.Name.Equals("String"))
                                        {
                                            dr[(string)values[1, j]] = "";
                                        }
                                    }
                                    else
                                    {
                                        // When the first data row's cell is also empty, the blank
                                        // cell gets "".
                                        dr[(string)values[1, j]] = "";
                                    }
                                }
                                datatable.Rows.Add(dr);
                            }
                        }
                        // The first matching sheet has been read, so the search ends.
                        break;
                    }
                }
            }
            catch(Exception exc)
            {
                // A failure here does not stop DoWork. The error is recorded, and the partial or
                // empty table goes on to the merge step.
                string strMsg = exc.Message;
                errorDesciption.AddError(strMsg, "", "", sheetName);
            }
            return datatable;
        }

        /// <summary>
        /// The running application object, used for resource strings. It is null when the current
        /// application is not a tbConfigureApp.
        /// </summary>
        private tbConfigureApp App
        {
            get
            {
                return Application.Current as tbConfigureApp;
            }
        }
    }
}
