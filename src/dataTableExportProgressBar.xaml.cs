/*
 * Exports a set of DataTables to an Excel workbook through Office interop while this window shows
 * a progress bar. The constructor only stores the inputs and wires up a BackgroundWorker. The
 * Loaded handler sets the bar's range and starts the worker, whose DoWork does all the Excel work
 * and reports each table index it passes. If the target file does not exist, a new workbook is
 * built with per-cell text formatting, saved, then reopened by removeUnwantedSheets to delete
 * default-named sheets. If it exists, matching sheets are found by name, cleared and refilled with
 * plain values. When the worker completes, the window closes whether or not the export succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using sldtoolboxdata;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ToolboxConfiguration
{
    public partial class dataTableExportProgressBar_c : Window
    {
        BackgroundWorker _worker_thread;
        bool _window_loaded;

        int _maxValue;
        int _minValue;

        string _target;
        private String iTitle = "";
        private ToolboxFile ifastener;
        /// <summary>
        /// One flag per table, matched to lDatabaseTables by index; a true flag means that table is
        /// exported as a sheet.
        /// </summary>
        private List<bool> iSelectedSheets;
        private ObservableCollection<DataTableEdit> lDatabaseTables;
        private string iuserFullFilename;
        /// <summary>
        /// Picks the table that is checked for null or no columns before a new file is created; the
        /// export itself is driven by iSelectedSheets, not by this index.
        /// </summary>
        int iTableIndex;
        
        /// <summary>
        /// Only stores the inputs and prepares the worker; no Excel work starts until the window's
        /// Loaded event runs Window_Loaded.
        /// </summary>
        public dataTableExportProgressBar_c(ToolboxFile the_fastener, List<bool> SelectedSheets, ObservableCollection<DataTableEdit> DatabaseTables, string userFullFilename, int selectedTableIndex)
        {

           
            this.InitializeComponent();
            this.ifastener = the_fastener;

            this.iSelectedSheets = SelectedSheets;
            this.lDatabaseTables = DatabaseTables;
            this.iuserFullFilename = userFullFilename;
            this.iTableIndex = selectedTableIndex;


            // confifure background worker thread
            this._worker_thread = new BackgroundWorker();
            this._worker_thread.DoWork += new DoWorkEventHandler(_worker_thread_DoWork);
            this._worker_thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_thread_RunWorkerCompleted);
            this._worker_thread.ProgressChanged += new ProgressChangedEventHandler(_worker_thread_ProgressChanged);
            // ReportProgress throws unless this is true, and DoWork calls it once per table index.
            this._worker_thread.WorkerReportsProgress = true;

           
        }

        /// <summary>
        /// Sets the progress range from the number of selection flags, then starts the export on
        /// the worker thread. For example, with 5 flags the bar runs from 0 to 4.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_window_loaded)
            {
                 
               
                this.ctlProgress.Maximum = (double) (this.iSelectedSheets.Count - 1);
                this.ctlProgress.Minimum = 0;
                this.Title = App.GetResourceString(ResourceStrings.textTitleTableExport);

            }

            this._worker_thread.RunWorkerAsync();
        }

        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        void setControlStates()
        {
        }
        void OnInitWindow(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Runs on the UI thread, so it is the place where the bar can be updated. The reported
        /// "percentage" is really a count of table indexes processed, not a percent.
        /// </summary>
        void _worker_thread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.ctlProgress.Value = e.ProgressPercentage;
            string infoString = "Showing progress " + e.ProgressPercentage.ToString();
        }

        /// <summary>
        /// Closes the window on every completion, including when DoWork threw outside its own try
        /// block; e.Error is not inspected here.
        /// </summary>
        void _worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            this.Close();
        }


        /// <summary>
        /// Both branches share one rule: for each index flagged in iSelectedSheets, the matching
        /// DataTableEdit's table is copied, trimmed of internal rows and columns, and written as a
        /// sheet named after its header text. Row 1 holds column names and data starts in row 2.
        /// Excel is started hidden, with alerts off so that saves and deletes do not block on
        /// dialogs.
        /// </summary>
        void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
        {
            Excel._Application excel = null;
          
            // This read is outside the try, so an out-of-range iTableIndex escapes DoWork and only
            // reaches RunWorkerCompleted, which closes the window.
            System.Data.DataTable test_table = this.lDatabaseTables[this.iTableIndex].DatabaseTables;
            // The header texts become sheet names. They are indexed in the same order as
            // lDatabaseTables and iSelectedSheets, which assumes that iSelectedSheets has no more
            // entries than lDatabaseTables.
            List<string> headers = new List<string>();
            for (int ii = 0; ii < this.lDatabaseTables.Count; ii++)
            {
                System.Data.DataTable tmp_table = this.lDatabaseTables[ii].DatabaseTables;
                String dataTableHeaderText = this.lDatabaseTables[ii].DataTableHeaderText;
                
                headers.Add(dataTableHeaderText);
            }

              
            try
            {
                // A missing file leads to building a fresh workbook; an existing file is updated
                // in place by the else branch.
                if (!(System.IO.File.Exists(this.iuserFullFilename)))
                {
                    string file_path_name = Path.GetDirectoryName(this.iuserFullFilename);
                    string filename = Path.GetFileNameWithoutExtension(this.iuserFullFilename);
                    string file_extension = Path.GetExtension(this.iuserFullFilename);

                    // This null-or-empty check applies only to the table at iTableIndex and only
                    // on the new-file path.
                    if (test_table == null || test_table.Columns.Count == 0)
                        throw new Exception("ExportToExcel: Null or empty input table!\n");


                    excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
                    excel.Visible = false;
                    excel.DisplayAlerts = false;
                    Excel.Workbooks workbooks = excel.Workbooks;
                    Excel._Workbook workbook = workbooks.Add(Missing.Value);
                 
                    int ii2 = 0;
                    // Walks the tables from last to first. Worksheets.Add with no Before or After
                    // inserts the new sheet before the active sheet, and each new sheet is then
                    // activated. Adding in reverse therefore leaves the sheets in table order:
                    // tables 0, 1, 2 are added as 2, then 1 before it, then 0 before that.
                    for (int ii = this.iSelectedSheets.Count - 1; ii >= 0; ii--)
                    {
                        if (this.iSelectedSheets[ii])
                        {

                            // Works on a copy, so removing rows and columns for the export never
                            // changes the tables the caller still holds.
                            test_table = this.lDatabaseTables[ii].DatabaseTables.Copy();
                            if (test_table.TableName == "properties")
                            {
                                deleteRowFromPropertyTable(test_table, "TBOX_BaseStandard");
                                deleteRowFromPropertyTable(test_table, "TBOX_StandardPrefix");
                                deleteRowFromPropertyTable(test_table, "TBOX_Version");
                            }
                            // Drops the first column named "Controller" from config tables. The
                            // break is needed because removing a column while the foreach is still
                            // enumerating the collection would throw.
                            if (test_table.TableName == "config")
                            {
                                foreach (DataColumn col in test_table.Columns)
                                {
                                    if (col.ColumnName.Equals("Controller"))
                                    {
                                        test_table.Columns.Remove(col);
                                        break;
                                    }
                                }
                            }

                            int ia = workbook.Worksheets.Count;
                            Excel._Worksheet worksheet = (Excel._Worksheet)workbook.Worksheets.Add(Type.Missing, Type.Missing, 1, Type.Missing);

                            string sheet_name = headers[ii];
                            // Names longer than 31 characters are cut to their first 30
                            // characters. Shorter names are used unchanged.
                            if (sheet_name.Length > 31)
                                sheet_name = sheet_name.Substring(0, 30);
                            worksheet.Name = sheet_name;
                            ((Excel._Worksheet)worksheet).Activate();


                            // Columns whose names start with "sort_" are skipped, but the others
                            // keep their table position. With columns a, sort_x and b, the header
                            // lands in A1 and C1 and column B stays empty.
                            for (int jj = 0; jj < test_table.Columns.Count; jj++)
                            {
                                if (!test_table.Columns[jj].ColumnName.StartsWith("sort_"))
                                {
                                    worksheet.Cells[1, jj + 1] = test_table.Columns[jj].ColumnName;
                                }

                            }

                            for (int kk = 0; kk < test_table.Rows.Count; kk++)
                            {
                                for (int jj = 0; jj < test_table.Columns.Count; jj++)
                                {
                                    if (!test_table.Columns[jj].ColumnName.StartsWith("sort_"))
                                    {
                                        // ParameterID values in config tables are written as text
                                        // ("@" is Excel's text format), with null or empty values
                                        // written as an empty string. This stops Excel from
                                        // converting IDs into numbers or dates.
                                        if (test_table.TableName == "config" && test_table.Columns[jj].ColumnName == "ParameterID")
                                        {
                                            string id = test_table.Rows[kk][jj] as string;
                                            if (string.IsNullOrEmpty(id))
                                                id = "";
                                           
                                               Excel.Range rg = worksheet.Cells[kk + 2, jj + 1] as Excel.Range;
                                               rg.NumberFormat = "@";
                                               rg.set_Value(Missing.Value, id);
                                        }
                                        else if (test_table.TableName == "properties")
                                        {
                                            // In properties tables every cell is text-formatted,
                                            // and "true" and "false" (in any letter case) are
                                            // written in lowercase. For other values the value is
                                            // written first and the text format is applied
                                            // afterwards.
                                            if (test_table.Rows[kk][jj].ToString().ToLower() == "true")
                                            {
                                                var cell_range_str = GetRange(kk + 2, jj + 1);
                                                Excel.Range rg = ((Excel._Worksheet)worksheet).get_Range(cell_range_str, cell_range_str);
                                                rg.NumberFormat = "@";
                                                worksheet.Cells[kk + 2, jj + 1] = "true";
                                            }
                                            else if (test_table.Rows[kk][jj].ToString().ToLower() == "false")
                                            {
                                                var cell_range_str = GetRange(kk + 2, jj + 1);
                                                Excel.Range rg = ((Excel._Worksheet)worksheet).get_Range(cell_range_str, cell_range_str);
                                                rg.NumberFormat = "@";
                                                worksheet.Cells[kk + 2, jj + 1] = "false";
                                            }
                                            else
                                            {
                                                
                                                worksheet.Cells[kk + 2, jj + 1] = test_table.Rows[kk][jj];
                                                var cell_range_str = GetRange(kk + 2, jj + 1);
                                                Excel.Range rg = ((Excel._Worksheet)worksheet).get_Range(cell_range_str, cell_range_str);
                                                rg.NumberFormat = "@";
                                            }

                                        }
                                        else if (test_table.Columns[jj].DataType == Type.GetType("System.Boolean"))
                                        {
                                            //--If value is null, set it
                                            var the_bool = test_table.Rows[kk][jj] as Nullable<Boolean>;
                                            // A null or DBNull boolean is written as "false", so a
                                            // boolean column never exports an empty cell.
                                            if (!the_bool.HasValue)
                                            {
                                                worksheet.Cells[kk + 2, jj + 1] = "false";
                                              
                                            }
                                            else
                                            {
                                                Boolean val = (bool)test_table.Rows[kk][jj];
                                                if (val)
                                                {
                                                    worksheet.Cells[kk + 2, jj + 1] = "true";
                                                }
                                                else
                                                {
                                                    worksheet.Cells[kk + 2, jj + 1] = "false";
                                                }
                                            }
                                            {
                                                // This block runs after both boolean branches, so
                                                // every boolean cell gets the same format.
                                                var cell_range_str = GetRange(kk + 2, jj + 1);
                                                Excel.Range rg = ((Excel._Worksheet)worksheet).get_Range(cell_range_str, cell_range_str);
                                                rg.NumberFormat = "Text";
                                            }
                                        }
                                        else if (test_table.Columns[jj].DataType == Type.GetType("System.String"))
                                        {
                                            string qq = test_table.Rows[kk][jj] as string;
                                            if (!string.IsNullOrEmpty(qq))
                                            {
                                                // Strings containing a dash or slash are forced to
                                                // text so Excel keeps them as typed instead of
                                                // reading them as dates or fractions. For example,
                                                // "2-4" stays "2-4". Other non-empty strings are
                                                // assigned directly and Excel may convert them.
                                                if (qq.Contains("-") || qq.Contains("/"))
                                                {
                                                    Excel.Range rg = worksheet.Cells[kk + 2, jj + 1] as Excel.Range;
                                                    rg.NumberFormat = "@";
                                                    rg.set_Value(Missing.Value, qq);
                                                }
                                                else
                                                {
                                                    worksheet.Cells[kk + 2, jj + 1] = test_table.Rows[kk][jj];
                                                }
                                            }
                                            else
                                            {
                                                
                                                // Null or empty strings become an explicit empty
                                                // text cell rather than being left untouched.
                                                Excel.Range rg = worksheet.Cells[kk + 2, jj + 1] as Excel.Range;
                                                rg.NumberFormat = "@";
                                                rg.set_Value(Missing.Value,"");
                                            }
                                                
                                        }

                                        else
                                        {
                                            // Any other column type is written as text-formatted
                                            // raw values.
                                            Excel.Range rg = worksheet.Cells[kk + 2, jj + 1] as Excel.Range;
                                            rg.NumberFormat = "@";
                                            rg.set_Value(Missing.Value, test_table.Rows[kk][jj]);
                                        }
                                    }
                                }
                            }
                            for (int mm = 0; mm < test_table.Columns.Count; mm++)
                            {
                                Type aa = test_table.Columns[mm].DataType;
                            }



                            // Saves after each sheet so the file on disk grows table by table. A
                            // failed save is swallowed, and the final workbook.Close with saving
                            // enabled is still attempted.
                            if (iuserFullFilename != null && iuserFullFilename != "")
                            {
                                try
                                {
                                    worksheet.SaveAs(this.iuserFullFilename,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                    Marshal.ReleaseComObject(worksheet);

                                }
                                catch (Exception) { } //--Quetly fail file cannot be saved, e.g. when it is open as write locked.
                            }
                        }




                        // Counts every index visited, selected or not, so progress reaches the
                        // flag count at the end. ii2 counts upward while ii runs downward.
                        _worker_thread.ReportProgress(ii2 + 1);
                        ii2++;

                    }
                    // Closing with saving enabled writes the finished workbook to
                    // iuserFullFilename.
                    workbook.Close(true, iuserFullFilename, Missing.Value);
                    workbooks.Close();
                    Marshal.ReleaseComObject(workbook);
                    Marshal.ReleaseComObject(workbooks);
                    excel.Quit();

                    while (Marshal.ReleaseComObject(excel) != 0) ;
                    excel = null;
                    workbook = null;
                    workbooks = null;
                
                    // Reopens the just-saved file in a second Excel instance to delete the
                    // default-named sheets that the new workbook started with.
                    removeUnwantedSheets(this.iuserFullFilename);
                   
                }
                else
                {
                    excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
                    excel.Visible = false;
                    excel.DisplayAlerts = false;
                    Excel.Workbooks workbooks = excel.Workbooks;
                    Excel._Workbook workbook = excel.Workbooks._Open(iuserFullFilename, Missing.Value, Missing.Value,
                                                Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                                Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                    // Existing-file path: tables are processed in forward order, and each selected
                    // table replaces the contents of a sheet with the same (truncated) name. A new
                    // sheet is added before the active one only when no sheet of that name exists.
                    for (int ii = 0; ii < this.iSelectedSheets.Count; ii++)
                    {
                        if (this.iSelectedSheets[ii])
                        {


                            string sheet_name = headers[ii];
                            Excel.Worksheet worksheet = null;
                            if (sheet_name.Length > 31)
                            {
                                sheet_name = sheet_name.Substring(0, 30);
                            }
                            // Sheet lookup is by exact, case-sensitive name. This uses the same
                            // 30-character truncation as the new-file path, so a sheet created
                            // there is found again here.
                            for (int jj = 1; jj <= workbook.Worksheets.Count; jj++)
                            {
                                Excel.Worksheet excelSheet = excel.Worksheets.get_Item(jj) as Excel.Worksheet;
                                if ( ((Excel._Worksheet)excelSheet).Name.Equals(sheet_name))
                                {
                                    worksheet = excelSheet;
                                    break;
                                }
                            }

                            if (worksheet == null)
                            {
                                worksheet = excel.Worksheets.Add(Missing.Value, Missing.Value, 1, Missing.Value) as Excel.Worksheet;
                                ((Excel._Worksheet)worksheet).Name = sheet_name;

                            }

                            ((Excel._Worksheet)worksheet).Activate();

                            ((Excel._Worksheet)worksheet).UsedRange.ClearContents();
                            //-- remove sort keys
                            int dtIndex = ii;
                            // Applies the same trimming as the new-file path (the property rows
                            // and the Controller column) to a copy of the table. Unlike that path,
                            // cells are then written as plain values with no text formatting,
                            // after UsedRange.ClearContents has emptied the old data.
                            System.Data.DataTable export_table = this.lDatabaseTables[dtIndex].DatabaseTables.Copy();
                            if (export_table.TableName == "properties")
                            {
                                deleteRowFromPropertyTable(export_table, "TBOX_BaseStandard");
                                deleteRowFromPropertyTable(export_table, "TBOX_StandardPrefix");
                                deleteRowFromPropertyTable(export_table, "TBOX_Version");
                            }
                            if (export_table.TableName == "config")
                            {
                                foreach (DataColumn col in export_table.Columns)
                                {
                                    if (col.ColumnName.Equals("Controller"))
                                    {
                                        export_table.Columns.Remove(col);
                                        break;
                                    }
                                }
                            }

                            // "sort_" columns are skipped here too, leaving gaps in the same
                            // positions.
                            for (int jj = 0; jj < export_table.Columns.Count; jj++)
                            {
                                if (!export_table.Columns[jj].ColumnName.StartsWith("sort_"))
                                {
                                    worksheet.Cells[1, jj + 1] = export_table.Columns[jj].ColumnName;
                                }
                            }

                            for (int kk = 0; kk < export_table.Rows.Count; kk++)
                            {
                                for (int jj = 0; jj < export_table.Columns.Count; jj++)
                                {
                                    if (!export_table.Columns[jj].ColumnName.StartsWith("sort_"))
                                    {
                                        worksheet.Cells[kk + 2, jj + 1] = export_table.Rows[kk][jj];
                                    }
                                }
                            }

                        }

                        // Reports ii + 1, so with 5 flags the values run 1 through 5, including
                        // indexes that were not selected.
                        _worker_thread.ReportProgress(ii + 1);                        

                    }

                    // Saves in place to the opened file's own path and format before Excel is
                    // closed and released.
                    workbook.Save();

                    workbooks.Close();
                    Marshal.ReleaseComObject(workbook);
                    Marshal.ReleaseComObject(workbooks);
                    excel.Quit();
                    while (Marshal.ReleaseComObject(excel) != 0) ;
                    excel = null;
                    workbook = null;
                    workbooks = null;

                }
        

            }
            catch (Exception ex2)
            {
                // Any failure inside the try lands here. Excel is quit and fully released so no
                // hidden process remains, and the message names the table last assigned to
                // test_table, or nothing if it is null.
                string result = "  exception caught " + ex2.Message;

                if (excel != null)
                {
                    excel.Quit();
                    while (Marshal.ReleaseComObject(excel) != 0) ;
                }
                excel = null;
                MessageBox.Show(" Failed to export the Table " + (test_table != null ? test_table.TableName : "") + "  " + result);
            }
        }
        /// <summary>
        /// Converts a 1-based row and column into an A1-style cell reference. Columns 1 to 26 map
        /// straight to letters; larger columns build letters in base 26 with no zero digit. For
        /// example, GetRange(3, 28) computes 'B' from (28-1)%26 = 1, then n = 27/26 = 1 gives 'A',
        /// producing "AB3".
        /// </summary>
        internal string GetRange(int nRow, int nCol)
        {
            string strRange = "";

            switch (nCol)
            {
                case 1: strRange = "A"; break;
                case 2: strRange = "B"; break;
                case 3: strRange = "C"; break;
                case 4: strRange = "D"; break;
                case 5: strRange = "E"; break;
                case 6: strRange = "F"; break;
                case 7: strRange = "G"; break;
                case 8: strRange = "H"; break;
                case 9: strRange = "I"; break;
                case 10: strRange = "J"; break;
                case 11: strRange = "K"; break;
                case 12: strRange = "L"; break;
                case 13: strRange = "M"; break;
                case 14: strRange = "N"; break;
                case 15: strRange = "O"; break;
                case 16: strRange = "P"; break;
                case 17: strRange = "Q"; break;
                case 18: strRange = "R"; break;
                case 19: strRange = "S"; break;
                case 20: strRange = "T"; break;
                case 21: strRange = "U"; break;
                case 22: strRange = "V"; break;
                case 23: strRange = "W"; break;
                case 24: strRange = "X"; break;
                case 25: strRange = "Y"; break;
                case 26: strRange = "Z"; break;
                default:
                    // A column of zero or less skips this loop, so the result is just the row
                    // number, such as "5".
                    for (int n = nCol; n > 0; n = (n - 1) / 26)
                        strRange = (char)('A' + (n - 1) % 26) + strRange;
                    break;
            }
            return strRange + nRow.ToString();

        }

        /// <summary>
        /// Removes only the first row whose "name" column text equals rowName exactly. If no row
        /// matches, or the table has no "name" column, the table is left unchanged. The two found
        /// checks stop both loops at the first match.
        /// </summary>
        private void deleteRowFromPropertyTable(DataTable seltable, string rowName)
        {
            int deleRow = 0;
            bool found = false;
            for (int ii = 0; ii < seltable.Rows.Count; ii++)
            {
                for (int jj = 0; jj < seltable.Columns.Count; jj++)
                {
                    if (seltable.Columns[jj].ColumnName.Equals("name") && seltable.Rows[ii][jj].ToString().Equals(rowName))
                    {
                        deleRow = ii;
                        found = true;
                        break;
                    }
                }
                if (found)
                    break;
            }
            if (found)
                seltable.Rows.RemoveAt(deleRow);

        }
        /// <summary>
        /// Returns the index of the first table whose header text equals name. When nothing matches
        /// it returns 0, which cannot be told apart from a match on the first table.
        /// </summary>
        public int getDatatableIndexByName(String name)
        {

            int rtnindex = 0;
            for (int ii = 0; ii < this.lDatabaseTables.Count; ii++)
            {
                DataTableEdit tmp_table = this.lDatabaseTables[ii];
                if (tmp_table.DataTableHeaderText.Equals(name))
                {
                    rtnindex = ii;
                    break;
                }
            }

            return rtnindex;
        }

        /// <summary>
        /// Opens the file in its own Excel instance and deletes sheets named exactly Sheet1, Sheet2
        /// or Sheet3. Names like Sheet4 or Sheet1a are kept. The file is then saved and Excel is
        /// released in the same way as in DoWork.
        /// </summary>
        private void removeUnwantedSheets(string filename)
        {
            Excel._Application excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
            excel.Visible = false;
            excel.DisplayAlerts = false;
            Excel.Workbooks workbooks = excel.Workbooks;
            Excel._Workbook workbook = excel.Workbooks._Open(filename, Missing.Value, Missing.Value,
                                        Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                        Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            // Iterates from the last sheet down because deleting a sheet shifts the indexes of the
            // sheets after it. A forward loop would skip the sheet that moves into the deleted
            // one's slot.
            for (int ii = workbook.Worksheets.Count; ii >= 1; ii--)
            {
                Excel.Worksheet worksheet = excel.Worksheets.Item[ii] as Excel.Worksheet;
                if( worksheet.Name.StartsWith("Sheet"))
                {
                    if (worksheet.Name.Equals("Sheet1") || worksheet.Name.Equals("Sheet2") || worksheet.Name.Equals("Sheet3"))
                    {
                        worksheet.Delete();
                    }
                }
            }
            workbook.Save();
            
            workbooks.Close();
            Marshal.ReleaseComObject(workbook);
            Marshal.ReleaseComObject(workbooks);
            excel.Quit();
            while (Marshal.ReleaseComObject(excel) != 0) ;
            excel = null;
            workbook = null;
            workbooks = null;
        }
        /// <summary>
        /// Returns the running application as tbConfigureApp, or null if Application.Current is not
        /// that type. In that case the resource-string lookup in Window_Loaded would throw.
        /// </summary>
        private tbConfigureApp App
        {
            get
            {

                object the_app = Application.Current;

                return the_app as tbConfigureApp;
            }
        }
    }
}
