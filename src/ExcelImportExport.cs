/*
 * Exports a fastener's solved configuration table to an Excel workbook through COM interop, and
 * imports edited values from such a workbook back into that table. Both directions share one sheet
 * layout: B2 holds the part number ID that Import checks, row 4 holds column captions, row 5 is
 * blank and data rows start at row 6. GetRange and ExcelColtoLetter build A1-style references,
 * GetCellValue reads single cells, and GetValueInSpreadsheet finds a value by configuration name.
 * Each public method starts a hidden Excel instance, saves and closes the workbook, and releases
 * its COM objects; on an exception, QuitExcel shuts Excel down instead. Progress goes to an
 * optional BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.Excel;
using System.ComponentModel;
using System.Data;
using sldtoolboxdata;
using System.Runtime.InteropServices;
using DataTable = System.Data.DataTable;

namespace ToolboxConfiguration
{
    /// <summary>
    /// The same file path is used by both directions: Export creates it, and Import reads it and
    /// writes it back when it closes the workbook.
    /// </summary>
    public class ExcelImportExport
    {
        /// <summary>
        /// Export deletes any existing file at this path before saving. Import opens it and saves
        /// it in place on close.
        /// </summary>
        private string iFilename;
        /// <summary>
        /// May be null, in which case no progress is reported.
        /// </summary>
        private BackgroundWorker iWorkerThread = null;

        public ExcelImportExport(string sFilename, BackgroundWorker workerThread)
        {
            iFilename = sFilename;
            iWorkerThread = workerThread;
        }

        /// <summary>
        /// Writes the solve table to a new workbook saved at iFilename. Returns true on success and
        /// leaves sErrorMsg unchanged. On any exception it returns false with the exception text in
        /// sErrorMsg.
        /// </summary>
        public bool Export(ToolboxFile theFastener, ref string sErrorMsg)
        {
            bool bSuccess = true;
            // All Excel work runs inside this scope, which is disposed when the method leaves,
            // including through the catch.
            using (new ForceEnglishCulture())
            {
                Application excelApp = null;
                try
                {
                    // Attempt to open file
                    excelApp = new ApplicationClass();
                    // Excel stays hidden because the sheet is built and saved without user
                    // interaction.
                    excelApp.Visible = false;
                    Workbooks excelWorkbooks = excelApp.Workbooks;
                    Workbook excelWorkbook = excelWorkbooks.Add(Type.Missing);

                    // The first sheet of the new workbook receives two label/value pairs. Import
                    // compares B2 with PartNumberID to reject a workbook made for another
                    // fastener.
                    Worksheet excelSheet = (Worksheet)excelWorkbook.Sheets[1];
                    excelSheet.Activate();
                    excelSheet.Cells[1, 1] = "Fastener Name";
                    excelSheet.Cells[1, 2] = theFastener.Title;
                    excelSheet.Cells[2, 1] = "Fastener ID";
                    excelSheet.Cells[2, 2] = theFastener.PartNumberID;

                    Range excelRange;
                    bool bIsFirst = false;
                    // The solve table is built on demand, so exporting works even if
                    // configurations have not been solved yet.
                    if (theFastener.Solver.SolveTable == null)
                    {
                        theFastener.ResetSolver();
                        theFastener.Solver.SolveAllConfigs(null, null);
                    }
                    DataTable theTable = theFastener.Solver.SolveTable;


                    int nCols = theTable.Columns.Count;
                    // Five rows sit above the data: title, ID, blank, header and blank. With 10
                    // table rows, data fills rows 6 to 15, and nRows is 15.
                    int nRows = theTable.Rows.Count + 5;
                    int nNumColors = 132000;

                    // Set the number format to 'text' so vales are treated correctly

                    excelRange = excelSheet.get_Range("A1", (object)GetRange(nRows, nCols));
                    // The "@" format marks every cell from A1 to the last used cell as text. Excel
                    // then stores written values as typed instead of converting them to numbers or
                    // dates.
                    excelRange.NumberFormat = "@";
                    // Each Range is released as soon as it has been used, so no COM reference
                    // outlives the Quit call below.
                    Marshal.ReleaseComObject(excelRange);
                    excelRange = null;

                    int nCol;
                    // Headers go on row 4. After the headers, nRow jumps by 2, so data starts on
                    // row 6. Import and ValidateGridValueForRow depend on these row numbers.
                    int nRow = 4;
                    foreach (DataRow dtTable in theTable.Rows)
                    {
                        nCol = 1;
                        // Get table column names
                        if (!bIsFirst)
                        {
                            // Headers are written only while handling the first table row. An
                            // empty table therefore produces a sheet with only the title and ID.
                            bIsFirst = true;

                            foreach (DataColumn col in theTable.Columns)
                            {
                                // The excluded prefixes match the list in the row loop below. nCol
                                // advances only for included columns, so headers pack to the left
                                // exactly as the values do.
                                if (!col.Caption.StartsWith("hidden_") &&
                                    !col.Caption.StartsWith("User Description") &&
                                    !col.Caption.StartsWith("Descrption Expression") &&
                                    !col.Caption.StartsWith("User PartNum") &&
                                    !col.Caption.StartsWith("PartNum Expression") &&
                                    !col.Caption.StartsWith("User Comment") &&
                                    !col.Caption.StartsWith("Comment Expression"))
                                {
                                    string sRange = GetRange(nRow, nCol++);
                                    excelRange = excelSheet.get_Range(sRange, sRange);

                                    Font font = excelRange.Font;
                                    font.Bold = true;
                                    Marshal.ReleaseComObject(font);
                                    font = null;
                                    excelRange.Value2 = col.Caption;
                                    Marshal.ReleaseComObject(excelRange);
                                    excelRange = null;
                                }
                            }
                            // Leaves row 5 blank and moves to row 6 for the first data row.
                            nRow += 2;
                        }

                        nCol = 1;
                        // Get table rows

                        string[] exSheetStrings = new string[nCols];
                        // nCounter packs included values into the leading slots of the array. The
                        // remaining slots stay null. For example, with 8 columns of which 2 start
                        // with "hidden_", values fill A to F, and G and H are written empty.
                        int nCounter = 0;
                        for (int i = 0; i < nCols; i++)
                        {
                            if (!theTable.Columns[i].Caption.StartsWith("hidden_") &&
                                !theTable.Columns[i].Caption.StartsWith("User Description") &&
                                !theTable.Columns[i].Caption.StartsWith("Descrption Expression") &&
                                !theTable.Columns[i].Caption.StartsWith("User PartNum") &&
                                !theTable.Columns[i].Caption.StartsWith("PartNum Expression") &&
                                !theTable.Columns[i].Caption.StartsWith("User Comment") &&
                                !theTable.Columns[i].Caption.StartsWith("Comment Expression"))
                            {
                                exSheetStrings[nCounter++] = dtTable[i].ToString();
                            }
                        }

                        // The range spans nCols cells, the full length of the array, so one
                        // set_Value call writes the whole row.
                        excelRange = excelSheet.get_Range(GetRange(nRow, 1), GetRange(nRow, nCols));

                        // Do the export
                        excelRange.set_Value(Type.Missing, exSheetStrings);
                        Marshal.ReleaseComObject(excelRange);
                        excelRange = null;

                        ++nRow;
                        if (iWorkerThread != null)
                        {
                            // Progress is a percentage of nRows, the last sheet row used.
                            iWorkerThread.ReportProgress((int)((double)nRow / (double)nRows * 100.0));
                        }
                    }
                    // AutoFit is applied to every column up to nCols, including trailing columns
                    // left empty by the excluded captions.
                    for (int nColIndex = 1; nColIndex <= nCols; ++nColIndex)
                    {
                        string sRange = GetRange(1, nColIndex);
                        excelRange = excelSheet.get_Range(sRange, sRange);
                        excelRange.EntireColumn.AutoFit();
                        Marshal.ReleaseComObject(excelRange);
                        excelRange = null;
                    }

                    // Save results to spreadsheet
                    if (File.Exists(iFilename)) File.Delete(iFilename);
                    // The existing file was deleted just above. Close with SaveChanges true then
                    // writes the workbook to iFilename.
                    excelWorkbook.Close(true, iFilename, Type.Missing);
                    excelWorkbooks.Close();

                    // The sheet, workbook and collection are released only after they are closed.
                    Marshal.ReleaseComObject(excelSheet);
                    Marshal.ReleaseComObject(excelWorkbook);
                    Marshal.ReleaseComObject(excelWorkbooks);

                    excelApp.Quit();
                    // ReleaseComObject returns the remaining reference count, so the loop repeats
                    // until the Application wrapper holds none.
                    do { } while (Marshal.ReleaseComObject(excelApp) != 0);
                    excelSheet = null;
                    excelApp = null;
                    excelRange = null;
                    excelWorkbook = null;
                    excelWorkbooks = null;
                    // Collecting and waiting for finalizers disposes wrappers that were never
                    // released explicitly, such as the Sheets and Cells accessors used inline
                    // above.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch (Exception e)
                {
                    // Excel may still be running at this point with a workbook open, so QuitExcel
                    // closes it without prompting.
                    sErrorMsg = "Export Failed, '" + e.Message + "'";
                    bSuccess = false;
                    QuitExcel(excelApp);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns the cell's Value2 as a string, or an empty string when the cell is empty. A
        /// numeric cell comes back as a double and is converted with ToString.
        /// </summary>
        internal string GetCellValue(Worksheet theSheet, int nRow, int nCol)
        {
            string sCell = GetRange(nRow, nCol);
            Range excelRange = theSheet.get_Range(sCell, sCell);
            string sValue = "";

            if (excelRange.Value2 != null)
            {
                sValue = excelRange.Value2.ToString();
            }
            Marshal.ReleaseComObject(excelRange);
            excelRange = null;
            return sValue;
        }

        /// <summary>
        /// Finds sValue for sConfigName and returns false if the name is not in the sheet. nRow is
        /// passed by ref but is never changed here, so the caller's row walk is unaffected.
        /// </summary>
        internal bool GetValueInSpreadsheet(Worksheet theSheet, 
                                            string sConfigName, 
                                            int nConfigNameColumn, 
                                            ref int nRow, 
                                            int nValueColumn,
                                            ref string sValue, 
                                            int nMaxRows)
        {
            bool retVal = true;
            string sExStringTest = GetCellValue(theSheet, nRow, nConfigNameColumn);
            // Fast path: when the expected row already holds this configuration name, no search is
            // needed. This is the case when the sheet rows are still in table order.
            if (sExStringTest == sConfigName)
            {
                sValue = GetCellValue(theSheet, nRow, nValueColumn);
                return retVal;
            }
            // The search covers the configuration-name column from row 4 to nMaxRows, so rows that
            // were reordered in Excel are still found.
            string sStartCell = GetRange(4, nConfigNameColumn);
            string sStopCell = GetRange(nMaxRows, nConfigNameColumn);
            Range range = theSheet.get_Range(sStartCell, sStopCell);
            // xlWhole with MatchCase true gives an exact, case-sensitive match on the whole cell.
            // If a name appears more than once, only the single row Find returns is used.
            Range foundCell = range.Find(sConfigName,
                    System.Reflection.Missing.Value,
                    XlFindLookIn.xlValues,
                    XlLookAt.xlWhole,
                    XlSearchOrder.xlByRows,
                    XlSearchDirection.xlNext,
                    true,
                    System.Reflection.Missing.Value, System.Reflection.Missing.Value);

            // The value is read from the row where the name was found. sValue is left as it was
            // when nothing matches, so the caller keeps the table's current value.
            if (foundCell != null)
            {
                sValue = GetCellValue(theSheet, foundCell.Row, nValueColumn);
            }
            else
            {
                // Didn't find a match
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Converts a 1-based column number to letters in bijective base 26. For 28, the first pass
        /// gives value 27 → 'B' and 27/26=1. The next pass gives 0 → 'A', producing "AB". For 26
        /// the result is "Z". Zero or a negative number returns an empty string.
        /// </summary>
        internal string ExcelColtoLetter(int value)
        {
            string columnName = string.Empty;

            while ((value = value - 1) >= 0)
            {
                columnName = ((char)('A' + value % 26)) + columnName;
                value /= 26;
            }

            return columnName;
        }
        /// <summary>
        /// Joins column letters and row number, for example (6, 3) → "C6".
        /// </summary>
        internal string GetRange(int nRow, int nCol)
        {
            string sRange = "";
            sRange = ExcelColtoLetter(nCol);
            return sRange + nRow.ToString();
        }

        /// <summary>
        /// Checks one sheet row against table row nRow-6, because sheet row 6 holds table row 0.
        /// The result is false if any compared value differs, or if a column's caption is missing
        /// from its position in row 4.
        /// </summary>
        internal bool ValidateGridValueForRow(Worksheet theSheet, DataTable allConfigs, int nRow, List<string> lsCustomPropNames)
        {
            bool isValid = true;
            int nCol = 0;
            string sGridValue = string.Empty;
            string sExcelValue = string.Empty;
            foreach (DataColumn dc in allConfigs.Columns)
            {
                // A column is compared only when the header cell at the same 1-based position
                // still holds its caption. The five key columns and custom properties are excluded
                // because Import locates their values by configuration name rather than by
                // position.
                if (dc.Caption == GetCellValue(theSheet, 4, nCol+1) && 
                      dc.Caption != "Part Number" &&
                      dc.Caption != "Description" &&
                      dc.Caption != "Comment" &&
                      dc.Caption != "Configuration Name" &&
                      dc.Caption != "Designation" &&
                      !lsCustomPropNames.Contains(dc.Caption))
                {
                    // The col names should be found in the same place
                    sGridValue = allConfigs.Rows[nRow - 6][nCol].ToString();
                    // The comparison is a culture-sensitive string comparison. A mismatch does not
                    // stop the loop, but the result stays false.
                    sExcelValue = GetCellValue(theSheet, nRow, nCol+1);
                    if (sGridValue.CompareTo(sExcelValue) != 0)
                    {
                        // Not the same
                        isValid = false;
                    }
                }
                else
                {
                    // A column whose header is not where expected fails validation, unless it is
                    // one of the key columns, custom properties or the three hidden columns listed
                    // here.
                    if (dc.Caption != "Part Number" &&
                        dc.Caption != "Description" &&
                        dc.Caption != "Comment" &&
                        dc.Caption != "Configuration Name" &&
                        dc.Caption != "Designation" &&
                        dc.Caption != "hidden_key" &&
                        dc.Caption != "hidden_gridvalues" &&
                        dc.Caption != "hidden_RowNo" &&
                        !lsCustomPropNames.Contains(dc.Caption))
                    {
                        isValid = false;
                    }
                }
                // nCol is the zero-based table column index, and the matching sheet column is
                // nCol+1.
                ++nCol;

            }
            return isValid;
        }

        /// <summary>
        /// Reads an edited workbook back into the solve table and marks the fastener's rules dirty.
        /// It returns false with sErrorMsg set if the file cannot be opened, belongs to another
        /// fastener, lacks the expected headers, or throws.
        /// </summary>
        public bool Import(ToolboxFile theFastener, ref string sErrorMsg)
        {
            bool bSuccess = true;
            using (new ForceEnglishCulture())
            {
                Application excelApp = null;
                try
                {
                    // Attempt to open file
                    excelApp = new ApplicationClass();
                    excelApp.Visible = false;
                    Workbooks excelWorkbooks = excelApp.Workbooks;
                    Workbook excelWorkbook = excelWorkbooks.Open(iFilename,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing,
                                Type.Missing);
                    if (excelWorkbook != null)
                    {
                        // Get active worksheet
                        Worksheet excelSheet = (Worksheet)excelWorkbook.Sheets[1];
                        // Only a workbook whose B2 equals this fastener's PartNumberID is
                        // imported. Otherwise the wrong-file message is returned.
                        if (GetCellValue(excelSheet, 2, 2) == theFastener.PartNumberID)
                        {
                            int nRow;


                            // The solve table is built on demand, as in Export, so that rows and
                            // captions exist to match against.
                            if (theFastener.Solver.SolveTable == null)
                            {
                                theFastener.ResetSolver();
                                theFastener.Solver.SolveAllConfigs(null, null);
                            }
                            DataTable theTable = theFastener.Solver.SolveTable;


                            // Extract!
                            // Get number of columns
                            int nCols = theTable.Columns.Count;
                            int nRows = theTable.Rows.Count + 5;

                            int nCounter = 0;
                            int nPartCol = -1;
                            int nDescCol = -1;
                            int nCommentCol = -1;
                            int nConfigNameCol = -1;
                            int nDesignationCol = -1;
                            // Find column ids
                            bool bNeedToUpdateDesignation = false;
                            bool bNeedToUpdateConfigName = false;
                            // Designations are imported only when custom designations are both
                            // shown and allowed. The collection is marked dirty here, before the
                            // headers are checked.
                            if (theFastener.ShowAllowCustomDesignation)
                            {
                                if (theFastener.AllowCustomDesignation != false)
                                {
                                    bNeedToUpdateDesignation = true;
                                    theFastener.CustomDesignations.Dirty = true;
                                }
                            }
                            // Configuration names follow the same rule as designations: shown and
                            // allowed, with the collection marked dirty before the header check.
                            if (theFastener.ShowAllowCustomConfigName)
                            {
                                if (theFastener.AllowCustomConfigName != false)
                                {
                                    bNeedToUpdateConfigName = true;
                                    theFastener.CustomConfigNames.Dirty = true;
                                }
                            }
                            // Records the zero-based table index of each key column. A caption not
                            // in the table leaves its index at -1.
                            foreach (DataColumn dc in theTable.Columns)
                            {
                                if (dc.Caption == "Part Number")
                                {
                                    nPartCol = nCounter;
                                }
                                else if (dc.Caption == "Description")
                                {
                                    nDescCol = nCounter;
                                }
                                else if (dc.Caption == "Comment")
                                {
                                    nCommentCol = nCounter;
                                }
                                else if (dc.Caption == "Configuration Name")
                                {
                                    nConfigNameCol = nCounter;
                                }
                                else if (dc.Caption == "Designation")
                                {
                                    nDesignationCol = nCounter;
                                }
                                ++nCounter;
                            }
                            // The four fixed headers must sit in row 4 at their table position
                            // plus one. The Designation header is checked only when designations
                            // are being imported.
                            if (GetCellValue(excelSheet, 4, nPartCol + 1) == "Part Number" &&
                                GetCellValue(excelSheet, 4, nDescCol + 1) == "Description" &&
                                GetCellValue(excelSheet, 4, nCommentCol + 1) == "Comment" &&
                                GetCellValue(excelSheet, 4, nConfigNameCol + 1) == "Configuration Name" &&
                                (!bNeedToUpdateDesignation || GetCellValue(excelSheet, 4, nDesignationCol + 1) == "Designation"))
                            {
                                String sConfigName = "";
                                String sDesignation = "";
                                String sPartNum = "";
                                String sDescription = "";
                                String sComment = "";
                                string sCustomPropValue = "";
                                string sNewConfigName = "";
                                // Walk rows
                                nRow = 6;
                                // nMaxRows is both the search bound and the progress denominator.
                                // With 10 table rows, data occupies rows 6 to 15 and nMaxRows is
                                // 16.
                                int nMaxRows = theTable.Rows.Count + 6;
                                foreach (DataRow dtTable in theTable.Rows)
                                {
                                    // Get the ConfigName first since used to search for current values
                                    if (bNeedToUpdateConfigName)
                                    {
                                        // The new configuration name is read by position, not by
                                        // search, because the name itself is the search key. It is
                                        // written into the table before sConfigName is read, so
                                        // later lookups use the edited name.
                                        sNewConfigName = GetCellValue(excelSheet, nRow, nConfigNameCol + 1);
                                        // Update name i datatable
                                        dtTable[nConfigNameCol] = sNewConfigName;
                                    }
                                    // sConfigName is the key for every search below.
                                    // GetValueInSpreadsheet checks row nRow first and falls back
                                    // to Find.
                                    sConfigName = dtTable[nConfigNameCol].ToString();

                                    if (bNeedToUpdateDesignation)
                                    {
                                        // Import Designation
                                        if (GetValueInSpreadsheet(excelSheet,
                                                                  sConfigName,
                                                                  nConfigNameCol + 1,
                                                                  ref nRow,
                                                                  nDesignationCol + 1,
                                                                  ref sDesignation,
                                                                  nMaxRows)
                                            )
                                        {
                                            // The value is assigned only when the configuration
                                            // name was found. Otherwise the table value stays as
                                            // it is.
                                            dtTable[nDesignationCol] = sDesignation;
                                        }
                                    }
                                    // Import PartNum
                                    if (GetValueInSpreadsheet(excelSheet,
                                                              sConfigName,
                                                              nConfigNameCol + 1,
                                                              ref nRow,
                                                              nPartCol + 1,
                                                              ref sPartNum,
                                                              nMaxRows)
                                        )
                                    {
                                        // Part number, description and comment follow the same
                                        // pattern: the value is overwritten only when the
                                        // configuration name was located in the sheet.
                                        dtTable[nPartCol] = sPartNum;
                                    }
                                    // Import Description
                                    if (GetValueInSpreadsheet(excelSheet,
                                                              sConfigName,
                                                              nConfigNameCol + 1,
                                                              ref nRow,
                                                              nDescCol + 1,
                                                              ref sDescription,
                                                              nMaxRows)
                                        )
                                    {
                                        dtTable[nDescCol] = sDescription;
                                    }
                                    // Import Comment
                                    if (GetValueInSpreadsheet(excelSheet,
                                                              sConfigName,
                                                              nConfigNameCol + 1,
                                                              ref nRow,
                                                              nCommentCol + 1,
                                                              ref sComment,
                                                              nMaxRows))
                                    {
                                        dtTable[nCommentCol] = sComment;
                                    }
                                    int nColIndex = nCommentCol+1;
                                    // Import CustomProperty
                                    if (theFastener.CustomPropertyDefinitions != null)
                                    {
                                        // Only visible custom-property rules are imported, with
                                        // three skipped combinations: text with NewCfgPerValue,
                                        // text with neither NewCfgPerValue nor AddAsCfgProperty,
                                        // and double with NewCfgPerValue. Each remaining value is
                                        // read from sheet column ColumnNumber+1.
                                        foreach (RuleDefBase rdef in theFastener.Solver.RulesList)
                                        {
                                            if (rdef is RuleDefCustomProperty)
                                            {
                                                RuleDefCustomProperty rdefCP = rdef as RuleDefCustomProperty;
                                                if (rdefCP.DisplayType == RuleDisplayTypeEnum.RuleDisplayTypeHidden)
                                                { continue; }
                                                if (rdefCP.CustomPropertyDefinition.NewCfgPerValue && 
                                                    rdefCP.CustomPropertyDefinition.Type == CustomPropertyType.Type_Text)
                                                { continue; }
                                                if (!rdefCP.CustomPropertyDefinition.NewCfgPerValue &&
                                                    !rdefCP.CustomPropertyDefinition.AddAsCfgProperty &&
                                                    rdefCP.CustomPropertyDefinition.Type == CustomPropertyType.Type_Text)
                                                { continue; }
                                                if (rdefCP.CustomPropertyDefinition.NewCfgPerValue &&
                                                    rdefCP.CustomPropertyDefinition.Type == CustomPropertyType.Type_Double)
                                                { continue; }

                                                if (GetValueInSpreadsheet(excelSheet,
                                                    sConfigName,
                                                    nConfigNameCol + 1,
                                                    ref nRow,
                                                    rdefCP.ColumnNumber + 1,
                                                    ref sCustomPropValue,
                                                    nMaxRows))
                                                {
                                                    dtTable[rdefCP.ColumnNumber] = sCustomPropValue;
                                                }
                                            }
                                        }
                                    }
                                    
                                    // nRow advances once per table row, whether or not values were
                                    // found, so the fast path expects sheet rows in table order.
                                    ++nRow;
                                    if (iWorkerThread != null)
                                    {
                                        iWorkerThread.ReportProgress((int)((double)nRow / (double)nMaxRows * 100.0));
                                    }
                                }
                            }
                            else
                            {
                                // One of the expected headers is missing from row 4 at its
                                // position, so nothing is imported.
                                sErrorMsg = App.GetResourceString(ResourceStrings.errExcelImportDidNotFindColumn);
                                bSuccess = false;
                            }
                        }
                        else
                        {
                            sErrorMsg = App.GetResourceString(ResourceStrings.errExcelImportWrongFile);
                            bSuccess = false;
                        }
                        // Cleanup
                        excelWorkbook.Close(true, iFilename, Type.Missing);
                        // The workbook was closed above with SaveChanges true to its own path, so
                        // the file is written back even when the wrong-file or header check
                        // failed.
                        excelWorkbooks.Close();

                        Marshal.ReleaseComObject(excelSheet);
                        Marshal.ReleaseComObject(excelWorkbook);
                        Marshal.ReleaseComObject(excelWorkbooks);
                        excelSheet = null;
                        // This runs whenever the workbook opened, including the wrong-file and
                        // missing-header cases.
                        theFastener.Dirty = ToolboxDirtyFlags.TBDirtyFlagRules;
                    }
                    else
                    {
                        // Open returned no workbook, so nothing was read and only Excel itself is
                        // shut down below.
                        sErrorMsg = App.GetResourceString(ResourceStrings.errExcelCouldntOpenFile);
                        bSuccess = false;
                    }
                    excelApp.Quit();
                    // The loop releases the Application wrapper until its reference count reaches
                    // zero, as in Export.
                    do { } while (Marshal.ReleaseComObject(excelApp) != 0);
                    excelApp = null;
                    excelWorkbook = null;
                    excelWorkbooks = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch (Exception e)
                {
                    // Unlike Export, the raw exception message is returned without a prefix, and
                    // false is returned at once.
                    sErrorMsg = e.Message;
                    QuitExcel(excelApp);
                    return false;
                }
            }
            return bSuccess;
        }   // Import()

        /// <summary>
        /// Shuts down Excel after a failure. Quit errors are ignored, and the wrapper is released
        /// once before forcing a collection.
        /// </summary>
        private void QuitExcel(Application excelApp)
        {
            if (excelApp == null) return;
            try
            {
                // Turning off alerts stops Quit from prompting to save a workbook the failed path
                // left open.
                excelApp.DisplayAlerts = false;
                excelApp.Quit();
            }
            catch (COMException)
            {
            }
            Marshal.ReleaseComObject(excelApp);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// The current WPF application cast with "as". It is null when the running application is
        /// not a tbConfigureApp, and it is used only to look up error strings.
        /// </summary>
        private tbConfigureApp App
        {
            get
            {
                return System.Windows.Application.Current as tbConfigureApp;
            }
        }
    }
}
