/*
 * Exports the configurable items of a hole item to Excel through COM interop, one item data table
 * per worksheet, with a progress window. The export runs on a BackgroundWorker thread so the
 * window stays responsive. Loading the window sets the progress range to the table count and
 * starts the worker. For each table the worker writes a translated header row and text-formatted
 * data rows, reports one progress step per sheet, and sends the sheet name to the title through
 * the dispatcher captured in the constructor. A missing target file gets a new workbook whose
 * default sheets are deleted afterwards; an existing file is reopened and its matching sheets are
 * overwritten.
 */
using sldtoolboxdata;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using Excel = Microsoft.Office.Interop.Excel;


namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for holeWizardExportProgressBar.xaml
    /// </summary>
    public partial class holeWizardExportProgressBar_c : Window
    {
        /// <summary>
        /// WorkerReportsProgress must be true for the ReportProgress calls in DoWork to be allowed.
        /// The worker is started from Window_Loaded.
        /// </summary>
        private BackgroundWorker _worker_thread;
        private bool _window_loaded;
        private int _maxValue, _minValue;
        private string _target;
        /// <summary>
        /// This is the base title; UpdateLabel appends " : " and the current sheet name to it.
        /// </summary>
        private string iTitle = "";
        private HwHoleItem ifastener;
        private string iuserFullFilename;
        /// <summary>
        /// If the constructing thread has no dispatcher this field is null. MustInvoke then returns
        /// false and UpdateLabel writes Title directly.
        /// </summary>
        private Dispatcher iDispatcher;
        
        /// <summary>
        /// Handlers are only attached here; no export work starts until the Loaded handler calls
        /// RunWorkerAsync.
        /// </summary>
        public holeWizardExportProgressBar_c(HwHoleItem hwItem, string userFullFilename)
        {            
            InitializeComponent();
            ifastener = hwItem;
            iuserFullFilename = userFullFilename;
            _worker_thread = new BackgroundWorker();
            _worker_thread.DoWork += new DoWorkEventHandler(_worker_thread_DoWork);
            _worker_thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_thread_RunWorkerCompleted);
            _worker_thread.ProgressChanged += new ProgressChangedEventHandler(_worker_thread_ProgressChanged);
            _worker_thread.WorkerReportsProgress = true;

            //to update the status lable, we need to get the dispatcher that is runnin on this window's thread in order to updtate the control
            //  from the other thread. this is butr one of the many soluitions for .net 
            iDispatcher = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_window_loaded)
            {
                // Maximum is the table count, and DoWork reports sheet numbers 1, 2, 3 rather than
                // percentages. With 4 tables, the bar reaches Maximum when the fourth sheet is
                // reported.
                ctlProgress.Maximum = ifastener.GetDataTableCount();
                ctlProgress.Minimum = 0;
                iTitle =  App.GetResourceString(ResourceStrings.textTitleTableExport);
                this.Title = App.GetResourceString(ResourceStrings.textTitleTableExport);
            }
            _worker_thread.RunWorkerAsync();
        }

        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //============
        private delegate bool AddItemDelegate(string name);
        /// <summary>
        /// When called on the worker thread, the method re-enters itself on the window's thread
        /// through a synchronous Dispatcher.Invoke. Title is therefore only set on the thread that
        /// owns it, and the worker waits until it is set. Example: base title "T" and sheet "S"
        /// give "T : S".
        /// </summary>
        private bool UpdateLabel(string value)
        {
            if (MustInvoke())
            {
                iDispatcher.Invoke(DispatcherPriority.Normal, new AddItemDelegate(UpdateLabel), value);
            }
            else
            {
                Title = iTitle + " : " + value;
            }

            return true; //to match the delegate template
        }

        private bool MustInvoke()
        {
            // The result is true only when a dispatcher was captured and the calling thread is not
            // its owner.
            return (iDispatcher != null) && (!iDispatcher.CheckAccess());
        }

        private void Invoke(Action<string> action, string value)
        {
        }
        //============
        

        private void setControlStates()
        {
        }

        private void OnInitWindow(object sender, RoutedEventArgs e) 
        {
        }

        private void _worker_thread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises this on the thread that started it, here the UI thread, so
            // the bar is set directly. The value is the number of sheets finished so far.
            ctlProgress.Value = e.ProgressPercentage;
            string msg = "Showing progress " + e.ProgressPercentage.ToString();
        }

        private void _worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closes on every outcome. An export failure from DoWork arrives in e.Error and is
            // shown before closing.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, iTitle);
            }
            Close();
        }

        /// <summary>
        /// This runs on the worker thread. The branch depends only on whether the target path names
        /// an existing file. File.Exists returns false for a null or empty path, so such paths take
        /// the new-workbook branch.
        /// </summary>
        private void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
        {
            Excel.Application excel_app = null;
            int nTableCount = ifastener.GetDataTableCount();
            List<string> sheetNames = new List<string>();
			try
			{
                if (!File.Exists(iuserFullFilename))
                {
                        // Excel runs as a hidden instance with alerts turned off, so no dialog can
                        // wait for input while this background thread runs.
                        excel_app = new Excel.ApplicationClass();
                        excel_app.Visible = false;
                        excel_app.DisplayAlerts = false;
                        Excel.Workbooks workbooks = excel_app.Workbooks;
                        Excel.Workbook import_workbook = workbooks.Add(System.Reflection.Missing.Value);
                        // This is the sheet count of the fresh workbook. It is used below to tell
                        // whether any export sheet has been added yet.
                        int t_OrigSheetCount = import_workbook.Worksheets.Count;


                        int iSheet = 0;
                        // Each iteration first waits in UpdateLabel until the title shows the
                        // current item name.
                        foreach (ConfigurableItemBase cfgItem in ifastener.ConfigurableItems)
                        {
                            string sheetName = cfgItem.Name;
                            UpdateLabel(sheetName);

                            // Every item must be a CfgItemHoleWizDataTable. For any other type the
                            // cast yields null and reading DataTable throws, which ends the export
                            // through the catch block.
                            CfgItemHoleWizDataTable pPropTable = cfgItem as CfgItemHoleWizDataTable;
                            System.Data.DataTable seltable = pPropTable.DataTable;

                            int NewSheetCount = import_workbook.Worksheets.Count;
                            // Example with a new workbook of 3 sheets. For the first item, 3 - 3
                            // gives 0 added sheets, so the sheet goes in before the active one.
                            // For the second item the count is 4, so the new sheet goes after
                            // Sheets[4], the last one. Once the default sheets are removed, the
                            // export sheets follow item order.
                            int nAddedSheets = NewSheetCount - t_OrigSheetCount;
                            Excel.Worksheet excel_worksheet;
                            if (nAddedSheets == 0)
                            {
                                excel_worksheet = (Excel.Worksheet)import_workbook.Worksheets.Add(Type.Missing, Type.Missing, 1, Type.Missing);
                            }
                            else
                            {
                                excel_worksheet = (Excel.Worksheet)import_workbook.Worksheets.Add(Type.Missing, import_workbook.Sheets[NewSheetCount], 1, Type.Missing);
                            }

                            string validatedSheetName = sheetName;
                            // Excel caps sheet names at 31 characters, and longer names are cut to
                            // their first 30. A 35-character name becomes 30 characters, while a
                            // 31-character name is kept whole.
                            if (validatedSheetName.Length > 31)//excel max sheet
                            {
                                validatedSheetName = validatedSheetName.Substring(0, 30);
                            }

                            excel_worksheet.Name = validatedSheetName;
                            excel_worksheet.Activate();

                            // The header goes in row 1. Columns named with the prefix sort_
                            // (case-sensitive) are skipped, as are enabled1 and key in any letter
                            // case. Since col counts only written columns, the sheet has no gaps.
                            // The caption is the default header text, and TranslateString may
                            // replace it by reference, looked up by column name.
                            int col = 0;
                            for (int i = 0; i < seltable.Columns.Count; i++)
                            {
                                if (seltable.Columns[i].ColumnName.StartsWith("sort_"))
                                    continue;
                                if (seltable.Columns[i].ColumnName.ToLower().Equals("enabled1"))
                                    continue;
                                if (seltable.Columns[i].ColumnName.ToLower().Equals("key"))
                                    continue;
                                string dColumnHeader = seltable.Columns[i].Caption;
                                App.StringTranslator.TranslateString(seltable.Columns[i].ColumnName, ref dColumnHeader);
                                excel_worksheet.Cells[1, col + 1] = dColumnHeader;
                                ++col;
                            }

                            // Data starts at row 2, under the header. The same columns are skipped
                            // as in the header loop, so cell (row + 2, col + 1) lines up with its
                            // header. For example, columns sort_a, name, key and enabled put name
                            // in column 1 and enabled in column 2.
                            for (int row = 0; row < seltable.Rows.Count; row++)
                            {
                                col = 0;
                                for (int j = 0; j < seltable.Columns.Count; j++)
                                {
                                    if (seltable.Columns[j].ColumnName.StartsWith("sort_"))
                                        continue;
                                    // The enabled column is written as the text 0 or 1.
                                    // Convert.ToBoolean throws on a DBNull value, which would end
                                    // the export through the catch block.
                                    if (seltable.Columns[j].ColumnName.ToLower().Equals("enabled"))
                                    {
                                        Object dVal = seltable.Rows[row][j];
                                        bool bVal = false;
                                        bVal = System.Convert.ToBoolean(dVal);
                                        Excel.Range range = excel_worksheet.Cells[row + 2, col + 1] as Excel.Range;
                                        // The @ number format stores the cell as text, so Excel
                                        // keeps the written strings as they are instead of
                                        // converting them to numbers.
                                        range.NumberFormat = "@";
                                        if (bVal == false)
                                        {
                                            range.set_Value(Type.Missing, "0");
                                        }
                                        else
                                        {
                                            range.set_Value(Type.Missing, "1");
                                        }
                                        ++col;
                                    }
                                    else if (seltable.Columns[j].ColumnName.ToLower().Equals("enabled1"))
                                    {
                                        continue;
                                    }
                                    else if (seltable.Columns[j].ColumnName.ToLower().Equals("key"))
                                    {
                                        continue;
                                    }
                                    else if (seltable.Columns[j].DataType == typeof(System.Int64) || seltable.Columns[j].DataType == typeof(System.Int32))
                                    {
                                        // Integer values are written through ToString, so a DBNull
                                        // cell becomes an empty string.
                                        string sell = seltable.Rows[row][j].ToString();
                                        Excel.Range range = excel_worksheet.Cells[row + 2, col + 1] as Excel.Range;
                                        range.NumberFormat = "@";
                                        range.set_Value(Type.Missing, sell);
                                        ++col;
                                    }
                                    else if (seltable.Columns[j].DataType == typeof(System.Double))
                                    {
                                        // ToString uses the current culture, so the decimal
                                        // separator written follows the thread's culture settings.
                                        string sell = seltable.Rows[row][j].ToString();
                                        Excel.Range range = excel_worksheet.Cells[row + 2, col + 1] as Excel.Range;
                                        range.NumberFormat = "@";
                                        range.set_Value(Type.Missing, sell);
                                        ++col;
                                    }
                                    else
                                    {
                                        // A value in any other column is used only if it is a
                                        // string; null, DBNull and non-string values are written
                                        // as an empty cell.
                                        string sell = seltable.Rows[row][j] as string;
                                        if (String.IsNullOrEmpty(sell))
                                            sell = "";
                                        Excel.Range range = excel_worksheet.Cells[row + 2, col + 1] as Excel.Range;
                                        range.NumberFormat = "@";
                                        range.set_Value(Type.Missing, sell);
                                        ++col;
                                    }
                                }
                            }

                            // When a path is given, the whole workbook is saved to it after each
                            // sheet, and the worksheet's COM reference is released.
                            if (iuserFullFilename != null && iuserFullFilename != "")
                            {
                                excel_worksheet.SaveAs(iuserFullFilename, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(excel_worksheet);
                            }
                            // process message pump
                            _worker_thread.ReportProgress(iSheet + 1);

                            // Progress is reported only after the sheet is complete: 1 for the
                            // first sheet, 2 for the second, and so on.
                            iSheet++;
                        }

                        // Close with true saves the workbook to the target path before closing it.
                        // The ReleaseComObject calls after it drop this code's interop references.
                        import_workbook.Close(true, iuserFullFilename, System.Reflection.Missing.Value);
                        workbooks.Close();

                        System.Runtime.InteropServices.Marshal.ReleaseComObject(import_workbook);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workbooks);

                        // The instance quits, then its reference is released until the count
                        // reaches zero, so references held here do not keep the Excel process
                        // alive.
                        excel_app.Quit();
                        while (System.Runtime.InteropServices.Marshal.ReleaseComObject(excel_app) != 0) ;
                        // The default-sheet cleanup below opens the saved file in a second Excel
                        // instance, only after this one has quit.
                        excel_app = null;
                        import_workbook = null;
                        workbooks = null;

                        // This is a bit of a hack but will strip out the un-needed sheets
                        removeUnwantedSheets(iuserFullFilename);
                }
                else
                {
                        // The existing file is updated in place. The loop matches the new-workbook
                        // branch, except that sheets are looked up by name instead of always
                        // added, and the title is not updated.
                        excel_app = new Excel.ApplicationClass();
                        excel_app.Visible = false;
                        excel_app.DisplayAlerts = false;
                        Excel.Workbooks workbooks = excel_app.Workbooks;
                        Excel.Workbook import_workbook = excel_app.Workbooks._Open(iuserFullFilename,
                                        Missing.Value,
                                        Missing.Value,
                                        Missing.Value,
                                        Missing.Value,
                                        Missing.Value,
                                        Missing.Value,
                                        Missing.Value,
                                        Missing.Value,
                                        Missing.Value,
                                        Missing.Value,
                                        Missing.Value,
                                        Missing.Value);
                        int iSheet = 0;
                        foreach (ConfigurableItemBase cfgItem in ifastener.ConfigurableItems)
                        {
                            string sheetName = cfgItem.Name;

                            CfgItemHoleWizDataTable pPropTable = cfgItem as CfgItemHoleWizDataTable;
                            System.Data.DataTable seltable = pPropTable.DataTable;

                            string validatedSheetName = sheetName;
                            if (validatedSheetName.Length > 31)//excel max sheet
                            {
                                validatedSheetName = validatedSheetName.Substring(0, 30);
                            }

                            Excel.Worksheet excel_worksheet = null;
                            // The lookup needs an exact, case-sensitive match on the truncated
                            // name. Sheets are read through the application's Worksheets, which
                            // here are those of the only open workbook.
                            for (int i = 1; i <= import_workbook.Worksheets.Count; ++i)
                            {
                                Excel.Worksheet parsWorkSheet = (Excel.Worksheet)excel_app.Worksheets[i] as Excel.Worksheet;
                                if (parsWorkSheet.Name.Equals(validatedSheetName) == true)
                                {
                                    excel_worksheet = parsWorkSheet;
                                    break;
                                }
                            }
                            if (excel_worksheet == null)
                            {
                                // Added before the active sheet. Existing sheets have their
                                // previous contents cleared before the current table is written.
                                excel_worksheet = excel_app.Worksheets.Add(Missing.Value, Missing.Value, 1, Missing.Value) as Excel.Worksheet;
                                excel_worksheet.Name = validatedSheetName;
                            }
                            // ClearContents removes values and formulas but keeps cell formatting.
                            excel_worksheet.Cells.ClearContents();
                            excel_worksheet.Activate();

                            int col = 0;
                            for (int i = 0; i < seltable.Columns.Count; i++)
                            {
                                if (seltable.Columns[i].ColumnName.StartsWith("sort_"))
                                    continue;
                                if (seltable.Columns[i].ColumnName.ToLower().Equals("enabled1"))
                                    continue;
                                if (seltable.Columns[i].ColumnName.ToLower().Equals("key"))
                                    continue;
                                string dColumnHeader = seltable.Columns[i].Caption;
                                App.StringTranslator.TranslateString(seltable.Columns[i].ColumnName, ref dColumnHeader);
                                excel_worksheet.Cells[1, col + 1] = dColumnHeader;
                                ++col;
                            }

                            col = 0;
                            for (int row = 0; row < seltable.Rows.Count; row++)
                            {
                                col = 0;
                                for (int j = 0; j < seltable.Columns.Count; j++)
                                {
                                    if (seltable.Columns[j].ColumnName.StartsWith("sort_"))
                                        continue;
                                    if (seltable.Columns[j].ColumnName.ToLower().Equals("enabled"))
                                    {
                                        Object dVal = seltable.Rows[row][j];
                                        bool bVal = false;
                                        bVal = System.Convert.ToBoolean(dVal);
                                        Excel.Range range = excel_worksheet.Cells[row + 2, col + 1] as Excel.Range;
                                        range.NumberFormat = "@";

                                        if (bVal == false)
                                        {
                                            range.set_Value(Type.Missing, "0");
                                        }
                                        else
                                        {
                                            range.set_Value(Type.Missing, "1");
                                        }
                                        ++col;
                                    }
                                    else if (seltable.Columns[j].ColumnName.ToLower().Equals("enabled1"))
                                    {
                                        continue;
                                    }
                                    else if (seltable.Columns[j].ColumnName.ToLower().Equals("key"))
                                    {
                                        continue;
                                    }
                                    else if (seltable.Columns[j].DataType == typeof(System.Int64) || seltable.Columns[j].DataType == typeof(System.Int32))
                                    {
                                        string sell = seltable.Rows[row][j].ToString();
                                        Excel.Range range = excel_worksheet.Cells[row + 2, col + 1] as Excel.Range;
                                        range.NumberFormat = "@";
                                        range.set_Value(Type.Missing, sell);
                                        ++col;
                                    }
                                    else if (seltable.Columns[j].DataType == typeof(System.Double))
                                    {
                                        string sell = seltable.Rows[row][j].ToString();
                                        Excel.Range range = excel_worksheet.Cells[row + 2, col + 1] as Excel.Range;
                                        range.NumberFormat = "@";
                                        range.set_Value(Type.Missing, sell);
                                        ++col;
                                    }
                                    else
                                    {
                                        string sell = seltable.Rows[row][j] as string;
                                        if (String.IsNullOrEmpty(sell))
                                            sell = "";
                                        Excel.Range range = excel_worksheet.Cells[row + 2, col + 1] as Excel.Range;
                                        range.NumberFormat = "@";
                                        range.set_Value(Type.Missing, sell);
                                        ++col;
                                    }
                                }
                            }

                            // process message pump
                            _worker_thread.ReportProgress(iSheet + 1);
                            iSheet++;
                        }

                        // Save writes back to the file that was opened. No default-sheet cleanup
                        // follows here, because no new workbook was created.
                        import_workbook.Save();
                        workbooks.Close();

                        System.Runtime.InteropServices.Marshal.ReleaseComObject(import_workbook);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workbooks);

                        excel_app.Quit();
                        while (System.Runtime.InteropServices.Marshal.ReleaseComObject(excel_app) != 0) ;
                        excel_app = null;
                        import_workbook = null;
                        workbooks = null;
                }		
			}
			catch(System.Exception ex)
			{
				System.String cErrMsg = "  exception caught " + ex.Message;
				// Excel is quit and released on failure, then the exception is rethrown to the completion handler.
				if (excel_app != null)
				{
					excel_app.Quit();
					while(System.Runtime.InteropServices.Marshal.ReleaseComObject(excel_app) != 0);
				}
				excel_app = null;
				// A bare throw keeps the original stack trace of the exception.
				throw;
			}
        }

		/// <summary>
		/// Removes the first row whose value in the column named exactly "name" matches rowName
		/// through ToString. With no match the table is left unchanged. Example: rows named A, B, B
		/// with rowName B remove only the second row.
		/// </summary>
		private void deleteRowFromPropertyTable(System.Data.DataTable seltable, string rowName)
		{
			int nRow = 0;
			bool bTrue = false;
			for (int row = 0; row < seltable.Rows.Count; row++)
			{
				for (int col = 0; col < seltable.Columns.Count; col++)
				{
					if (seltable.Columns[col].ColumnName.Equals("name") && seltable.Rows[row][col].ToString().Equals(rowName))
					{
						nRow = row;
						bTrue = true;
						break;
					}
				}
				if (bTrue) break;
			}
			if (bTrue)
			{
				seltable.Rows.RemoveAt(nRow);
			}
		}

        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }

		/// <summary>
		/// Builds an A1-style cell reference for columns 1 to 26, so (5, 3) gives "C5". Any other
		/// column number gets no letter, so (5, 27) gives just "5".
		/// </summary>
		internal String GetRange(int nRow, int nCol)
		{
			String myString = "";
			switch (nCol)
			{
				case 1: //A
					myString = "A";
					break;
				case 2: //B
					myString = "B";
					break;
				case 3: //C
					myString = "C";
					break;
				case 4: //D
					myString = "D";
					break;
				case 5: //E
					myString = "E";
					break;
				case 6: //F
					myString = "F";
					break;
				case 7: //G
					myString = "G";
					break;
				case 8: //H
					myString = "H";
					break;
				case 9: //I
					myString = "I";
					break;
				case 10: //J
					myString = "J";
					break;
				case 11: //K
					myString = "K";
					break;
				case 12: //L
					myString = "L";
					break;
				case 13: //M
					myString = "M";
					break;
				case 14: //N
					myString = "N";
					break;
				case 15: //O
					myString = "O";
					break;
				case 16: //P
					myString = "P";
					break;
				case 17: //Q
					myString = "Q";
					break;
				case 18: //R
					myString = "R";
					break;
				case 19: //S
					myString = "S";
					break;
				case 20: //T
					myString = "T";
					break;
				case 21: //U
					myString = "U";
					break;
				case 22: //V
					myString = "V";
					break;
				case 23: //W
					myString = "W";
					break;
				case 24: //X
					myString = "X";
					break;
				case 25: //Y
					myString = "Y";
					break;
				case 26: //Z
					myString = "Z";
					break;
			}
			return myString + nRow.ToString();
		}

		/// <summary>
		/// Opens the saved file in a new hidden Excel instance and deletes the sheets named exactly
		/// Sheet1, Sheet2 or Sheet3. It then saves, quits and releases every reference it took.
		/// </summary>
		private void removeUnwantedSheets(System.String filename)
		{
			Excel.Application	t_Excel = new Excel.ApplicationClass();;
			t_Excel.Visible = false;
			// With alerts off, Delete does not ask for confirmation.
			t_Excel.DisplayAlerts = false;
			Excel.Workbooks workbooks =  t_Excel.Workbooks;
			Excel.Workbook import_workbook =  t_Excel.Workbooks._Open( filename,
								Missing.Value,
								Missing.Value,
								Missing.Value,
								Missing.Value,
								Missing.Value,
								Missing.Value,
								Missing.Value,
								Missing.Value,
								Missing.Value,
								Missing.Value,
								Missing.Value,
								Missing.Value);

			// The loop walks down from the last sheet, so deleting a sheet never shifts the
			// indexes still to be visited.
			for (int i = import_workbook.Worksheets.Count; i >= 1; --i)
			{
				Excel.Worksheet excel_worksheet = t_Excel.Worksheets[i] as Excel.Worksheet;
				// The StartsWith test only narrows the candidates; the three exact names decide
				// deletion, so Sheet4 or Sheet10 are kept.
				if (excel_worksheet.Name.StartsWith("Sheet"))
				{
					if(excel_worksheet.Name.Equals("Sheet1") || excel_worksheet.Name.Equals("Sheet2")|| excel_worksheet.Name.Equals("Sheet3"))
					{
						excel_worksheet.Delete();
					}
				}
			}
			import_workbook.Save();
			workbooks.Close();

			System.Runtime.InteropServices.Marshal.ReleaseComObject(import_workbook);
			System.Runtime.InteropServices.Marshal.ReleaseComObject(workbooks);

			t_Excel.Quit();
			while(System.Runtime.InteropServices.Marshal.ReleaseComObject(t_Excel) != 0);
			t_Excel = null;
			import_workbook = null;
			workbooks = null;
		}   

    }
}
