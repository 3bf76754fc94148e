/*
 * Shows a list of import or data-table errors and lets the user save it as an Excel workbook or a
 * tab-separated text file. The window binds to an importDataTableError when it loads. OnCopyData
 * builds a default file name from the hole item's path in the tree, or from the part file's title
 * in the dataTableErrorWindow_c subclass. It then checks that the chosen folder can be written,
 * through a PDMWEUtils vault lookup or through the file system's access rules, and writes the file
 * with txtFileDump or with Excel automation. GetRange turns row and column numbers into cell names
 * for the Excel path.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Reflection;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using sldtoolboxdata;


namespace ToolboxConfiguration
{
    public partial class importdataTableErrorWindow_c : Window
    {
        private bool _window_loaded;
        
        string iTitle = "";
        /// <summary>
        /// Set by the constructor taking an importDataTableError; OnCopyData and txtFileDump read
        /// their rows from it.
        /// </summary>
        importDataTableError tableErros;
        List<string> iErrorList;
        /// <summary>
        /// Hole item whose tree path names the saved file; it is null in the subclass, which uses
        /// iFile instead.
        /// </summary>
        HwHoleItem iComponent;  
        /// <summary>
        /// Set only by dataTableErrorWindow_c, and read for its Title when iComponent is null.
        /// </summary>
        protected ToolboxFile iFile;

        /// <summary>
        /// Takes plain error strings; tableErros stays null on this path.
        /// </summary>
        public importdataTableErrorWindow_c(List<string> errorList )
        {
            InitializeComponent();
            try
            {
                Owner = App.MainWindow;
                iErrorList = errorList;
                this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help,
                                                       HelpExecuted));
                iTitle = "Rename Table";
                this.Title = App.GetResourceString(ResourceStrings.textDataErrors);
            }
            catch (System.Exception) { }
        }

        public importdataTableErrorWindow_c(importDataTableError errorList, HwHoleItem tb)
        {
            InitializeComponent();
            // Any exception below is swallowed, so a failed step skips the remaining steps and the
            // window still opens with its XAML defaults.
            try
            {
                Owner = App.MainWindow;
                tableErros = errorList;
                iComponent = tb;
                this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help,
                                                       HelpExecuted));
                iTitle = "Rename Table";
                this.Title = App.GetResourceString(ResourceStrings.textDataErrors);
            }
            catch (System.Exception) { }
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            App.ShowHelp("HIDD_TOOLBOX_CUSTOM_PROPERTY.html");
        }
               
        private void ItemListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears every selection at once, so the list stays display-only.
            lvErrorList.SelectedIndex = -1;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_window_loaded)
            {
                // Makes the error object the binding source for the window's controls.
                this.DataContext = tableErros;
                setControlStates();
            }
        }


        private void setControlStates()
        {
             // Uses the ViewValue resource as the list's view; the as-cast leaves View null if
             // that resource is not a ViewBase.
             lvErrorList.View = lvErrorList.FindResource("ViewValue") as ViewBase;
        }


        void OnInitWindow (object sender, RoutedEventArgs e)
		{
		}

       
        public importDataTableError DatatableErrors
        {
            get
            {
                return tableErros;
            }
        }

		private void OnSheetCancel (object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}
		private void OnSheetOK (object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;


			this.Close();
		}

        /// <summary>
        /// Returns true only if some access rule for an identity or group the current user belongs
        /// to allows Write, no such rule denies it, and a throw-away file can actually be created
        /// there. Example: an Allow rule for Users plus a Deny rule for Everyone gives false in
        /// either order, because a matching deny returns at once.
        /// </summary>
        private bool isDirectoryWriteable(string path)
        {
            bool writeAllow = false;

            try
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                DirectorySecurity ds = Directory.GetAccessControl(path);
                // Includes both explicit and inherited rules, with identities given as SIDs so
                // that IsInRole can match them.
                AuthorizationRuleCollection rules = ds.GetAccessRules(true, true, typeof(SecurityIdentifier));
                foreach (FileSystemAccessRule rule in rules)
                {
                    // Only rules whose rights include every Write bit count; a rule granting just
                    // part of Write is ignored.
                    if (principal.IsInRole((rule.IdentityReference as SecurityIdentifier)) && (FileSystemRights.Write & rule.FileSystemRights) == FileSystemRights.Write)
                    {
                        if (rule.AccessControlType == AccessControlType.Allow)
                            writeAllow = true;
                        else if (rule.AccessControlType == AccessControlType.Deny)
                            return false;
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }


            if (writeAllow == true)
            {
                try
                {
                    // Creates a randomly named file with a one-byte buffer that is deleted when
                    // the stream closes, testing the rules in practice; any failure counts as not
                    // writable.
                    using (FileStream fs = File.Create(
                        Path.Combine(
                            path,
                            Path.GetRandomFileName()),
                            1,
                            FileOptions.DeleteOnClose))
                    { }
                }
                catch
                {
                    return false;
                }
            }

            return writeAllow;
        }
        private void OnCopyData(object sender, RoutedEventArgs e)
        {
            // The data-table editor's window has a part instead of a hole item, and names the
            // file after the part's title.
            HwBase node = iComponent != null ? iComponent.Parent : null;
            string name = iComponent != null ? iComponent.Name : iFile.Title;
            // Prefixes each ancestor's name with a backslash separator until an HwTopNode or
            // HwStandards node is reached, and those nodes are left out. Example: item C under B
            // under A under an HwStandards node gives A\B\C.
            while (node != null && !(node is HwTopNode ||
                                       node is HwStandards))
            {
                string parentName = node.Name;
                // A null name gets no separator and adds nothing to the path.
                if (parentName != null && !(parentName.EndsWith("\\")))
                    parentName = parentName + "\\";
                name = parentName + name;
                node = node.Parent;
            }

            
            // Backslashes become underscores and slashes become hyphens, so the path fits in one
            // file name: A\B\C becomes A_B_C, and the dialog suggests A_B_C_Error.
            string fileName = name.Replace("\\", "_");
            fileName = fileName.Replace("/", "-");


            SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = fileName + "_Error";
            // The chosen extension picks the writer below: .txt goes to the text dump, and
            // anything else goes to Excel.
            dlg.Filter = "Excel (*.xlsx;)|*.xlsx;" +
                                                "|Excel 97 - 2003 Workbook(*.xls) | *.xls;" +
                                                "|Tab separated (*.txt)|*.txt;";
            Nullable<bool> result = dlg.ShowDialog();
            // A cancelled dialog leaves the window open with nothing written.
            if (result == true)
            {
                    string tmpFileName = dlg.FileName;
                    string tmpFolder = System.IO.Path.GetDirectoryName(tmpFileName);
                    string tmpName = System.IO.Path.GetFileName(tmpFileName);
                    bool folderIsVaulted = false;
                    PDMWEUtils tmpPDM = PDMWEInit.InitToPDMWE("");
                    // A folder the vault knows is checked through its rights there; any other
                    // folder, or a PDMWEUtils that is null or not valid, goes to the access-rule
                    // check.
                    if (tmpPDM != null && tmpPDM.IsValid() &&
                        tmpPDM.GetVaultFolder(tmpFolder, false) != null)
                    {
                        folderIsVaulted = true;
                    }

                    if (!folderIsVaulted)
                    {
                        // If the folder cannot be written, the user may save under the profile
                        // folder instead and keep the chosen file name; answering No returns
                        // without writing and leaves the window open.
                        if (!isDirectoryWriteable(tmpFolder))
                        {
                            string defaultFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                            string msgNoWritePerm = App.GetResourceString(ResourceStrings.textNoWritePermission);
                            string msgAsk = App.GetResourceString(ResourceStrings.textAskAdminPermission);
                            string msgFolder = string.Format(App.GetResourceString(ResourceStrings.textAskSaveFolderLocation), defaultFolder);
                            string msg = msgNoWritePerm + "\n" + msgAsk + "\n\n" + msgFolder;
                            string title = App.GetResourceString(ResourceStrings.textSaveAs);
                            MessageBoxResult answer = MessageBox.Show(this, msg, title, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (answer == MessageBoxResult.Yes)
                            {
                                tmpFolder = defaultFolder;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    else
                    {

                        // Rights must be set up for the folder before FolderHasAddRight is read.
                        tmpPDM.SetupFolderAndFileRights(tmpFolder);
                        // Same choice as the non-vault path: Yes switches to the profile folder,
                        // and No returns without writing.
                        if (!tmpPDM.FolderHasAddRight)
                        {
                            string defaultFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                            string msgNoWritePerm = App.GetResourceString(ResourceStrings.textNoWritePermission);
                            string msgAsk = App.GetResourceString(ResourceStrings.textAskAdminPermission);
                            string msgFolder = string.Format(App.GetResourceString(ResourceStrings.textAskSaveFolderLocation), defaultFolder);
                            string msg = msgNoWritePerm + "\n" + msgAsk + "\n\n" + msgFolder;
                            string title = App.GetResourceString(ResourceStrings.textSaveAs);
                            MessageBoxResult answer = MessageBox.Show(this, msg, title, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (answer == MessageBoxResult.Yes)
                            {
                                tmpFolder = defaultFolder;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    // Rebuilds the path because tmpFolder may have been swapped for the profile
                    // folder.
                    if (!tmpFolder.EndsWith("\\"))
                        tmpFolder = tmpFolder + "\\";
                    tmpFileName = tmpFolder + tmpName;

                    if (tmpFileName.ToLower().EndsWith(".txt"))
                    {  //Save to Tab separated text file
                        try
                        {
                        // Any existing file is removed first, so the new one is created fresh.
                        if (File.Exists(tmpFileName))
                        {
                            File.Delete(tmpFileName);
                        }
                        if (!File.Exists(tmpFileName))
                        {
                            using (TextWriter tw = File.CreateText(tmpFileName))
                            {                              
                                 // WaitCursor shows a busy cursor while the dump runs.
                                 using (new WaitCursor())
                                 {
                                    txtFileDump(tw);
                                 }
                            }
                        }
                        }
                        catch (IOException err)
                        {
                            MessageBox.Show(err.Message);
                            // Only IO failures are caught here; setting DialogResult false after
                            // the message closes the modal window with a negative result.
                            this.DialogResult = false;
                            return;
                        }
                    }
                    else
                    {
                        try
                        {
							if (File.Exists(tmpFileName))
							{
								File.Delete(tmpFileName);
							}
							if (!File.Exists(tmpFileName))
							{
								// Starts a hidden Excel instance through COM; each object taken
								// from it is released below so the process can exit.
								Microsoft.Office.Interop.Excel.Application app = new Microsoft.Office.Interop.Excel.ApplicationClass();
								app.Visible = false;
								Microsoft.Office.Interop.Excel.Workbooks workbooks = app.Workbooks;
								Microsoft.Office.Interop.Excel.Workbook workbook = workbooks.Add(Missing.Value);
								Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Sheets[1];
								worksheet.Activate();

								// Headers go in row 1 and data starts in row 3, leaving row 2
								// empty.
								worksheet.Cells[1, 1] = "Error";
								worksheet.Cells[1, 2] = "Expected Value";
								worksheet.Cells[1, 3] = "Current Value";
								worksheet.Cells[1, 4] = "Location";


								int colToCount = 4;
								// Text format covers A1 to column D of the row count plus 5, past
								// the last data row at count plus 2. Example: 3 errors give A1:D8,
								// with data in rows 3 to 5.
								int tmpRows = tableErros.ErrorEntries.Count + 5;

								Microsoft.Office.Interop.Excel.Range rg = worksheet.get_Range("A1", GetRange(tmpRows, colToCount));
								// The at-sign is Excel's text format, so values are kept as typed
								// rather than turned into numbers or dates.
								rg.NumberFormat = "@";

								System.Runtime.InteropServices.Marshal.ReleaseComObject(rg);
								rg = null;

								int rowToFill = 3;
								for (int i = 0; i < tableErros.ErrorEntries.Count; i++)
								{
									string[] arow = new string[colToCount];
									arow[0] = tableErros.ErrorEntries[i].Error;
									arow[1] = tableErros.ErrorEntries[i].ExpectedValue;
									arow[2] = tableErros.ErrorEntries[i].CurrentValue;
									arow[3] = tableErros.ErrorEntries[i].ErrorLocation;

									rg = worksheet.get_Range(GetRange(rowToFill, 1), GetRange(rowToFill, colToCount));
									// Writes all four strings of the row in one call to one range.
									rg.set_Value(Missing.Value, arow);

									System.Runtime.InteropServices.Marshal.ReleaseComObject(rg);
									rg = null;
									rowToFill = rowToFill + 1;

								}
								string tmp;
								// Sizes each used column to fit its contents, reaching the column
								// through its header cell.
								for (int j = 1; j <= colToCount; j++)
								{
									tmp = GetRange(1, j);
									rg = worksheet.get_Range(tmp, tmp);
									rg.EntireColumn.AutoFit();

									System.Runtime.InteropServices.Marshal.ReleaseComObject(rg);
									rg = null;
								}


								// Closing with true saves the workbook to the chosen path.
								workbook.Close(true, tmpFileName, System.Reflection.Missing.Value);
								workbooks.Close();
								System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);
								System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
								System.Runtime.InteropServices.Marshal.ReleaseComObject(workbooks);
								app.Quit();
								// Releases repeatedly until the count reaches zero, so no runtime
								// wrapper keeps Excel alive after Quit.
								do { }
								while (System.Runtime.InteropServices.Marshal.ReleaseComObject(app) != 0);


								worksheet = null;
								app = null;
								rg = null;
								workbook = null;
								workbooks = null;
							}
						}
                        catch (System.Exception err)
                        {
                            // Any exception from the Excel steps shows its message and ends with
                            // DialogResult false.
                            MessageBox.Show(err.Message);
                            this.DialogResult = false;
                            return;
                        }
                    }

                    // On success the window closes with DialogResult true for the caller.
                    this.DialogResult = true;
                    this.Close();
            }
           

        }

        /// <summary>
        /// Builds an A1-style cell name from a 1-based row and column: GetRange(3, 4) gives D3.
        /// Only columns 1 to 26 get a letter, and any other column yields the row digits alone, so
        /// callers here stay within four columns.
        /// </summary>
        internal string GetRange(int nRow, int nCol)
        {
            string range = "";

            switch (nCol)
            {
                case 1:
                    range = "A";
                    break;
                case 2:
                    range = "B";
                    break;
                case 3:
                    range = "C";
                    break;
                case 4:
                    range = "D";
                    break;
                case 5:
                    range = "E";
                    break;
                case 6:
                    range = "F";
                    break;
                case 7:
                    range = "G";
                    break;
                case 8:
                    range = "H";
                    break;
                case 9:
                    range = "I";
                    break;
                case 10:
                    range = "J";
                    break;
                case 11:
                    range = "K";
                    break;
                case 12:
                    range = "L";
                    break;
                case 13:
                    range = "M";
                    break;
                case 14:
                    range = "N";
                    break;
                case 15:
                    range = "O";
                    break;
                case 16:
                    range = "P";
                    break;
                case 17:
                    range = "Q";
                    break;
                case 18:
                    range = "R";
                    break;
                case 19:
                    range = "S";
                    break;
                case 20:
                    range = "T";
                    break;
                case 21:
                    range = "U";
                    break;
                case 22:
                    range = "V";
                    break;
                case 23:
                    range = "W";
                    break;
                case 24:
                    range = "X";
                    break;
                case 25:
                    range = "Y";
                    break;
                case 26:
                    range = "Z";
                    break;
            }

            return range + nRow.ToString();
        }

        private void txtFileDump(TextWriter tw)
        {         
                // The header is spaced with blanks, while the rows below are separated by single
                // tabs.
                tw.WriteLine("------------------------------------------------------------");
                tw.WriteLine(" Error" + "             "+ "Expected Value" + "        "+"Current value" + "         "+"Location");
                tw.WriteLine("------------------------------------------------------------");

                for (int i = 0; i < tableErros.ErrorEntries.Count; i++)
                {
                    string amessage = tableErros.ErrorEntries[i].Error+ "\t" +
                        tableErros.ErrorEntries[i].ExpectedValue+ "\t" +
                         tableErros.ErrorEntries[i].CurrentValue+ "\t" +
                         tableErros.ErrorEntries[i].ErrorLocation
                        ;
                    tw.WriteLine(amessage);
                }
                // Closes the writer itself, so the caller's using block must write nothing after
                // this returns.
                tw.Close();
          
        }

        /// <summary>
        /// Close the window.
        /// </summary>
        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Exposes iTitle, which both constructors set to the same fixed text; the title the window
        /// shows comes from the resource string instead.
        /// </summary>
        public string Titlename
        {
            get
            {
                return iTitle;
            }
            set
            {
                iTitle = value;
            }
        }
        tbConfigureApp App
        {
            get
            {
                return Application.Current as tbConfigureApp;
            }
        }
    }

    /// <summary>
    /// The error window of the data-table editor: the same list and Save As, for a part.
    /// </summary>
    public class dataTableErrorWindow_c : importdataTableErrorWindow_c
    {
        /// <summary>
        /// Passes no hole item, so OnCopyData names the file after iFile's title.
        /// </summary>
        public dataTableErrorWindow_c(dataTableError errorList, ToolboxFile tb)
            : base(errorList, (HwHoleItem)null)
        {
            // Set after the base constructor runs; OnCopyData reads it only on a click, by which
            // time it is set.
            iFile = tb;
        }
    }
}
