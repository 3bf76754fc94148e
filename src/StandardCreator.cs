/*
 * Deletes and copies hardware standards in the Toolbox configuration database, where each standard
 * is a row in the standards table plus a set of tables whose names begin with that standard's
 * table-name prefix. Both operations list the database's tables through either the SQLite or the
 * OleDb schema API, chosen by IsSQLite, and match names against the prefix without regard to case.
 * Deleting removes the row, drops the matching tables and can remove the standard's parts folder
 * from the Toolbox library. Copying makes a prefixed copy of each table, rewrites the IDs inside
 * the copies, copies part files and only then adds the new standards row. Both end by resetting
 * the application's Smart Fastener settings.
 */
using System;
using System.Text;
using System.Data;
using System.IO;
using System.Data.OleDb;
using System.Data.SQLite;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Encapsulates the behavior to create and delete standards
    /// </summary>
    public class StandardCreator
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="allStds"></param>
        public StandardCreator(HwStandards allStds)
        {
            // Every query, update and new table prefix below goes through this collection's
            // Database.
            _all_stds = allStds;
        }

        /// <summary>
        /// Deletes a standards by removing all its database tables.
        /// </summary>
        /// <param name="stdToDelete">HwStandard to be deleted</param>
        /// <param name="bDeleteParts">Optional bool, if TRUE then delete parts from disk.  Default is FALSE</param>
        /// <param name="sErrMsg">Returns error messages on error</param>
        /// <returns>True/False indicating success or failure</returns>
        public bool DeleteStandard(HwStandard stdToDelete, bool bDeleteParts, ref string sErrMsg)
        {
            // Find this standard record
            using (RsStandards rsStds = new RsStandards(_all_stds.Database, "Select * from standards where [name]='" + StringUtil.FormatForSQL(stdToDelete.Name) + "'"))
            {
                // No row has this name, so nothing has been changed yet and sErrMsg says why.
                if (rsStds.IsEOF())
                {
                    sErrMsg = "Did not locate standard in database";
                    return false;
                }

                string sTableNamePrefix = rsStds.TableNamePrefix;
                // The prefix picks the tables to drop; an empty prefix would match every table
                // with a non-empty name, so the method stops before anything is deleted.
                if (sTableNamePrefix.Length == 0)
                {
                    sErrMsg = "Error, invalid standard prefix found";
                    return false;
                }

                // Delete this standard record.
                rsStds.Delete();
                // The standard's row is removed before any of its tables is dropped or its folder
                // is touched.
                rsStds.Update();

                DataTable schemaTable = null;
                // Both branches yield a DataTable whose TABLE_NAME column the loop below reads.
                if (_all_stds.Database.IsSQLite)
                {
                    schemaTable = _all_stds.Database.DbSQLiteConn.GetSchema(SQLiteMetaDataCollectionNames.Tables, new string[] { null, "TABLES", null, null });
                }
                else
                {
                    schemaTable = _all_stds.Database.DbConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                }

                // Now drop all the tables for this standard
                string sTableName;
                // sErr is shared by every DROP statement and receives each one's error text.
                string sErr = "";
                foreach (DataRow row in schemaTable.Rows)
                {
                    sTableName = row["TABLE_NAME"].ToString();
                    // A table matches when its name is strictly longer than the prefix and starts
                    // with it, ignoring case: with prefix "AB", "ABTypes" and "abCat" are dropped
                    // but a table named just "AB" is not.
                    if (sTableName.Length > sTableNamePrefix.Length && String.Compare(sTableName.Substring(0, sTableNamePrefix.Length), sTableNamePrefix, true) == 0)
                    {
                        // Brackets let table names with spaces or reserved words be used as
                        // identifiers.
                        string sCmd = String.Format("Drop table [{0}]", sTableName);
                        bool b = _all_stds.Database.ExecuteSQL(sCmd, ref sErr);
                    }
                }

                // Delete the standard folders from disk if so requested
                if (bDeleteParts == true)
                {
                    try
                    {
                        string sPath = string.Empty;
                        // Adds a separator only when the parts path lacks a trailing backslash, so
                        // "Tools" and "Tools\" both give "Tools\" followed by the standard name.
                        if (!App.ToolboxPartsPath.EndsWith("\\"))
                        {
                            sPath = App.ToolboxPartsPath + "\\" + stdToDelete.Name;
                        }
                        else
                        {
                            sPath = App.ToolboxPartsPath + stdToDelete.Name;
                        }
                        // The folder is looked up in the Toolbox library tree; a null result means
                        // the library has no such folder and nothing is removed.
                        ToolboxDirectory dir = (ToolboxDirectory)App.ToolboxLibrary.GetDirectory(sPath);
                        if (dir != null)
                        {
                            //Delete from Toolbox Part Location 
                            RootToolboxDirectory rtd = dir.Root as RootToolboxDirectory;
                            // When the folder's root is a RootToolboxDirectory, the folder is
                            // recorded as deleted there before it is detached from its parent.
                            if (rtd != null)
                            {
                                rtd.AddDeletedToolboxItem(dir);
                            }
                            dir.Parent.RemoveChild(dir);
                        }
                    }
                    catch (System.Exception e)
                    {
                        // Any exception while finding or removing the folder ends the method with
                        // false, although the row and tables were already removed above; the
                        // message is the resource format string filled with the exception text.
                        sErrMsg = System.String.Format(App.GetResourceString(ResourceStrings.errCouldNotDeleteFolder), e.Message);
                        return false;
                    }
                }

                //Invalidate the Smart Fastener cache to force it to be refreshed
                App.Settings.SmartFasteners = null;
                // These two steps run only when no earlier step returned, so a failed lookup or
                // folder removal skips them.
                App.Settings.RefreshProperty("SmartFasteners");
            }
            return true;
        }

        /// <summary>
        /// Removes Read-Only attributes on directories and their contained files.
        /// </summary>
        /// <param name="currentDir">Full directory path to process</param>
        public void ClearAttributes(string currentDir)
        {
            // Works depth-first: all subfolders are processed before the current folder's files,
            // and a path that does not exist is ignored.
            if (System.IO.Directory.Exists(currentDir))
            {
                string[] subDirectories = System.IO.Directory.GetDirectories(currentDir);
                if (subDirectories != null)
                {
                    foreach (string dir in subDirectories)
                    {
                        this.ClearAttributes(dir);
                    }
                }

                string[] files = System.IO.Directory.GetFiles(currentDir);
                if (files != null)
                {
                    foreach (string file in files)
                    {
                        try
                        {
                            // Setting Normal clears read-only and other flags; a file that cannot
                            // be changed is skipped and the remaining files are still processed.
                            System.IO.File.SetAttributes(file, FileAttributes.Normal);
                        }
                        catch (System.Exception e)
                        {
                            e.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies a standard in the configuration database and creates a copy of the part files on disk.
        /// </summary>
        /// <param name="baseStd"></param>
        /// <param name="sNewStandardName"></param>
        /// <param name="sErrorMessage"></param>
        /// <returns></returns>
        public bool CopyStandard(HwStandard baseStd, string sNewStandardName, ref string sErrorMessage)
        {
            // The base name drives the standards query, the Smart Fastener lookup and the
            // file-name rewriting below.
            string sBaseStandardName = baseStd.Name;

            // Builds a one-character string from the cast code; it is removed from the base name
            // below to form the name matched against part file names.
            StringBuilder sb = new StringBuilder(5); sb.Append((char)174); string sRegisteredSymbol = sb.ToString();

            ToolboxSettings settingsProvider = new ToolboxSettings();
            // The part number ID the base standard uses for Smart Fasteners; a copied type whose
            // old part number ID equals it hands its new suffix to sNewPartNumberID.
            string sPartNumID = settingsProvider.GetSmartFastenerPartNumberID(sBaseStandardName, string.Empty, -999);
            // The value given to hole types at the end when no copied type matched sPartNumID.
            string sNewPartNumberID = "SHCSCREW_AI_BS_PN";

            // Gathers the enum values of types that have holes and no configuration table; each
            // gets sNewPartNumberID after all types are copied.
            System.Collections.Generic.List<int> aSwEnumValues = new System.Collections.Generic.List<int>();

            string sBaseStandardNameDots = sBaseStandardName.Replace(sRegisteredSymbol, "");
            
            // Copy all database tables
            using (RsStandards rsStd = new RsStandards(_all_stds.Database, "Select * from standards where [name]='" + StringUtil.FormatForSQL(sBaseStandardName) + "'", true))
            {
                // The new prefix goes in front of every copied table name and every ID stored in
                // the copies: with base prefix "P" and new prefix "N", table "PTypes" becomes
                // "NPTypes" and the new standard's own prefix becomes "NP".
                string sNewTableNamePrefix = _all_stds.GetNewStandardPrefix();
                string sSourceTableNamePrefix = baseStd.StandardPrefix;

                // Opened now so the new standards row can be added only after every table copy
                // exists.
                using (RsStandards rsAllStds = new RsStandards(_all_stds.Database, "Select * from standards order by [name]"))
                {
                    // Get all table names that belong to this standard
                    DataTable schemaTable = null;
                    if (_all_stds.Database.IsSQLite)
                    {
                        schemaTable = _all_stds.Database.DbSQLiteConn.GetSchema(SQLiteMetaDataCollectionNames.Tables, new string[] { null, "TABLES", null, null });
                    }
                    else
                    {
                        schemaTable = _all_stds.Database.DbConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                    }

                    string sOriginalTableName;
                    string sNewTableName;
                    string sPrimaryKeyString = "";
                    bool bSucceeded = true;

                    // Go through all tables, we must create them one by one, then fill their records. 
                    foreach (System.Data.DataRow row in schemaTable.Rows)
                    {
                        sOriginalTableName = row["TABLE_NAME"].ToString();
                        sPrimaryKeyString = "";

                        // Only copy tables that start with the base standard's prefix...
                        if (sOriginalTableName.Length > sSourceTableNamePrefix.Length && String.Compare(sOriginalTableName.Substring(0, sSourceTableNamePrefix.Length), sSourceTableNamePrefix, true) == 0)
                        {
                            // The column list is used only to build the CREATE TABLE statement for
                            // SQLite; the OleDb branch does not use it.
                            AccessTableSchema tableSchema = new AccessTableSchema(_all_stds.Database, sOriginalTableName);

                            sNewTableName = sNewTableNamePrefix + sOriginalTableName;

                            string sCreateString = "";
                            int iCounter = 0;

                            // Construct a create table query
                            foreach (FieldDefinition fieldDef in tableSchema.Fields)
                            {
                                // First iteration, add the first field here.
                                if (iCounter == 0)
                                {
                                    // Column names are double-quoted and typed by the text of
                                    // their DataType; only the first column has no leading comma.
                                    sCreateString += "\"" + fieldDef.ColumnName + "\"  " + fieldDef.DataType.ToString();
                                    iCounter = 1;
                                }
                                // Add a field to the create string
                                else if (fieldDef.ColumnName.Equals("key") && fieldDef.PrimaryKey == true)
                                {
                                    // The primary key counter uses the integer sql data type.
                                    sCreateString += ",\"" + fieldDef.ColumnName + "\"   INTEGER";
                                }
                                else
                                {
                                    sCreateString += ",\"" + fieldDef.ColumnName + "\"  " + fieldDef.DataType.ToString();
                                }

                                // If this field is a primary key, add it to PRIMARY KEY (fieldname) clause
                                if (fieldDef.PrimaryKey == true)
                                    sPrimaryKeyString = "PRIMARY KEY (" + fieldDef.ColumnName + ")";
                                else if (fieldDef.ColumnName.Equals("key"))
                                    sPrimaryKeyString = "PRIMARY KEY (" + fieldDef.ColumnName + ")";
                                else if (fieldDef.ColumnName.Equals("TypeID"))
                                    sPrimaryKeyString = "PRIMARY KEY (" + fieldDef.ColumnName + ")";
                                else if (fieldDef.ColumnName.Equals("ID"))
                                {
                                    // An ID column becomes the key only in the copy of the base
                                    // Types table, whose name is new prefix, base prefix, then
                                    // "Types".
                                    string sTypesTableName = sNewTableNamePrefix + sSourceTableNamePrefix + "Types";

                                    if (sNewTableName.Equals(sTypesTableName))
                                        sPrimaryKeyString = "PRIMARY KEY (" + fieldDef.ColumnName + ")";
                                }
                            }

                            // If one of the table's columns is a primary key, add PRIMARY KEY SQL clause here
                            if (sPrimaryKeyString != "")
                            {
                                // Only one key column is written: each qualifying field overwrites
                                // sPrimaryKeyString, so the last qualifying field in column order
                                // wins.
                                sCreateString += "," + sPrimaryKeyString;
                            }

                            if (_all_stds.Database.IsSQLite)
                            {
                                try
                                {
                                    // Create table and fill it.
                                    string sCreateSql = "CREATE TABLE [" + sNewTableName + "](" + sCreateString + ")";

                                    // If the CREATE fails, the INSERT still runs. Both statements
                                    // write any error into sErrorMessage, and a failure of either
                                    // ends the copy below.
                                    bSucceeded = _all_stds.Database.ExecuteSQL(sCreateSql, ref sErrorMessage);

                                    // Copies rows by position, which works because the new table
                                    // was created with the source's columns in the same order.
                                    string sFillSql = "INSERT INTO [" + sNewTableName + "] SELECT * FROM [" + sOriginalTableName + "]";
                                    bSucceeded = _all_stds.Database.ExecuteSQL(sFillSql, ref sErrorMessage) && bSucceeded;
                                }
                                catch (Exception e)
                                {
                                    // An exception counts as a failed copy and ends the method
                                    // just as a failed statement does.
                                    sErrorMessage = e.Message;
                                    bSucceeded = false;
                                }
                            }
                            else
                            {
                                // For OleDb, SELECT INTO creates and fills the new table in one
                                // statement, so no column list or key clause is built.
                                string sSql = "select [" + sOriginalTableName + "].* into [" + sNewTableName + "] from [" + sOriginalTableName + "]";

                                bSucceeded = _all_stds.Database.ExecuteSQL(sSql, ref sErrorMessage);
                            }
                            // A table that was not copied leaves the standard unmade: no record
                            // points at it.
                            if (!bSucceeded)
                                return false;
                        }
                    } // foreach row

                    // Next copy records
                    using (RsCategories rsCategories = new RsCategories(_all_stds.Database, ("Select * from " + sNewTableNamePrefix + baseStd.CategoryID + " order by [name] ")))
                    {
                        // From here on only the copied tables are edited: categories, types and
                        // type records are all read through names carrying the new prefix.
                        while (!rsCategories.IsEOF())
                        {
                            rsCategories.Edit();
                            // The old TypeID is kept because the copied types table still holds
                            // unprefixed CategoryID values, which are matched against it below.
                            string sOriginalTypeCategoryID = rsCategories.TypeID;
                            // After this update, rsCategories.TypeID names the copied per-category
                            // type table, which the inner query opens, so this must happen before
                            // that query.
                            rsCategories.TypeID = sNewTableNamePrefix + rsCategories.TypeID;
                            rsCategories.Protected = false;
                            rsCategories.Update();

                            // Update the Types per category
                            using (RsTypes rsTypes = new RsTypes(_all_stds.Database, ("Select * from " + sNewTableNamePrefix + baseStd.TypeID + " where [CategoryID]='" + StringUtil.FormatForSQL(sOriginalTypeCategoryID) + "' order by [name]")))
                            {
                                while (!rsTypes.IsEOF())
                                {
                                    // Update records per Type
                                    using (RsType rsType = new RsType(_all_stds.Database, ("Select * from " + rsCategories.TypeID + " where [ID]='" + StringUtil.FormatForSQL(rsTypes.ID) + "' order by [name] ")))
                                    {
                                        while (!rsType.IsEOF())
                                        {
                                            // Read before editing because it is the source for
                                            // copying the part file and for the comparison with
                                            // sPartNumID.
                                            string sOldPartNumId = rsType.PartNumberID;
                                            rsType.Edit();
                                            rsType.ID = sNewTableNamePrefix + rsType.ID;
                                            rsType.Protected = false;

                                            if (rsType.HasHoles && rsType.ConfigurationTable.Length == 0)
                                            {
                                                aSwEnumValues.Add(rsType.SWConst_Enum_Value);
                                            }

                                            // Only types with a file name that use neither the
                                            // UserLib configuration nor data table get a new file
                                            // name and a copied part.
                                            if ((rsType.ConfigurationTable.CompareTo("UserLib_Cfg") != 0) && (rsType.DataTable.CompareTo("UserLib_Data") != 0) && (rsType.Filename.Length > 0))
                                            {
                                                // The middle piece starts after the base name and
                                                // drops the base-prefix length plus 7 characters
                                                // from the end: base "AB", prefix "P", file
                                                // "ABnutP.sldprt" (13 characters) gives Substring(2,
                                                // 13-2-1-7 = 3) = "nut", so new name "CD" gives
                                                // "CDnut_CD.sldprt".
                                                string sNewFilename = string.Format("{0}{1}_{2}.sldprt",
                                                                                sNewStandardName,
                                                                                rsType.Filename.Substring(sBaseStandardNameDots.Length, rsType.Filename.Length - sBaseStandardNameDots.Length - sSourceTableNamePrefix.Length - 7),
                                                                        sNewStandardName);
                                                rsType.Filename = sNewFilename;

                                                string nextSuffix = string.Empty;

                                                // Without a license no file is copied and nextSuffix
                                                // stays empty, so the type's PartNumberID is set to
                                                // empty.
                                                if (App.ToolboxAccessControl.HasLicense)
                                                {
                                                    App.ToolboxLibrary.CopyFileTo(sOldPartNumId,
                                                                                    sBaseStandardNameDots,
                                                                                    sNewStandardName,
                                                                                    ref nextSuffix);
                                                }

                                                rsType.PartNumberID = nextSuffix;

                                                // Non-stack types with a non-negative enum value
                                                // register their new suffix for the new standard
                                                // straight away.
                                                if (rsType.StackComponent == false && rsType.SWConst_Enum_Value >= 0)
                                                {
                                                    App.Settings.SetSmartFastenerPartNumberID(sNewStandardName, rsType.SWConst_Enum_Value, nextSuffix);
                                                }

                                                if (string.Compare(sOldPartNumId, sPartNumID) == 0)
                                                {
                                                    sNewPartNumberID = nextSuffix;
                                                }
                                            }
                                            rsType.Update();
                                            rsType.MoveNext();
                                        }
                                    }    // rsType

                                    // The types row is rewritten only after its type records,
                                    // because its unprefixed ID was needed by the query that found
                                    // them.
                                    rsTypes.Edit();
                                    rsTypes.Protected = false;
                                    rsTypes.ID = sNewTableNamePrefix + rsTypes.ID;
                                    rsTypes.CategoryID = sNewTableNamePrefix + rsTypes.CategoryID;

                                    rsTypes.Update();
                                    rsTypes.MoveNext();
                                }
                            } //rsTypes

                            rsCategories.MoveNext();
                        }
                    }   // rsCategories using

                    // Create a new standard record
                    rsAllStds.AddNew();
                    rsAllStds.Name = sNewStandardName;
                    rsAllStds.Enabled = true;
                    rsAllStds.Protected = false;

                    // These names point at the prefixed copies, the same names used for the record
                    // queries above.
                    rsAllStds.CategoryID = sNewTableNamePrefix + baseStd.CategoryID;
                    rsAllStds.TypeID = sNewTableNamePrefix + baseStd.TypeID;
                    rsAllStds.DefaultUnits = rsStd.DefaultUnits;
                    rsAllStds.TableNamePrefix = sNewTableNamePrefix + sSourceTableNamePrefix;
                    rsAllStds.TypeConvertTable = rsStd.TypeConvertTable;
                    rsAllStds.HasStackComponents = rsStd.HasStackComponents;
                    // Only a non-empty value is prefixed and set; otherwise the field keeps what
                    // AddNew gave it.
                    if (rsStd.SmartFastenerComponentTables != string.Empty)
                    {
                        rsAllStds.SmartFastenerComponentTables = sNewTableNamePrefix + rsStd.SmartFastenerComponentTables;
                    }
                    rsAllStds.HasHoles = rsStd.HasHoles;
                    rsAllStds.IsToolbox = rsStd.IsToolbox;
                    rsAllStds.SwConstEnumValue = -1;   // Set to -1 since this is a new standard
                    // Copied without a prefix, unlike ScrewClearancesTable below.
                    rsAllStds.ScrewClearancesExcludedTable = rsStd.ScrewClearancesExcludedTable;

                    if (rsStd.ScrewClearancesTable != "")
                        rsAllStds.ScrewClearancesTable = sNewTableNamePrefix + rsStd.ScrewClearancesTable;

                    rsAllStds.Installed = rsStd.Installed;
                    rsAllStds.Update();

                    // Set smart fasteners vars
                    if (aSwEnumValues.Count > 0)
                    {
                        foreach (int e in aSwEnumValues)
                        {
                            // Every collected hole type gets the same ID: the suffix of the
                            // matching type, or the default set at the start.
                            App.Settings.SetSmartFastenerPartNumberID(sNewStandardName, e, sNewPartNumberID);
                        }
                    }
                    App.Settings.SmartFasteners = null;
                    App.Settings.updateSmartFasteners();
                    // The method returns true once every table was copied and no exception
                    // escapes.
                    return true;
                 }   // rsAllStds
            }   // rsStd
        }

        /// <summary>
        /// Looks up the running WPF application on each access; the as-cast gives null when the
        /// current application is not a tbConfigureApp.
        /// </summary>
        private tbConfigureApp App
        {
            get
            {
                return System.Windows.Application.Current as tbConfigureApp;
            }
        }

        private HwStandards _all_stds;
    }
}
