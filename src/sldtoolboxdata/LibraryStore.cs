/*
 * Keeps the library's parts and custom properties in the SQLite database. A part's row in TbParts
 * holds its file name and part number ID. TbPartTables maps each of its DataSet tables to a
 * physical table named from PartID and position. Custom property definitions sit in
 * TbCustomProperties, and the names applied to each part sit in TbCustomPropertyApplications.
 * Every statement passes through Command, with Execute and Query built on top of it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using ToolboxConfiguration;

namespace sldtoolboxdata
{
    /// <summary>
    /// Reads and writes the library's part data in the database (the "Library parts" tables of
    /// schema.sql). A part's DataSet is kept table by table, each as a database table of its own
    /// with the DataTable's columns, so a part can hold any tables the data editor makes.
    /// </summary>
    internal class LibraryStore
    {
        /// <summary>
        /// A TbParts row without its file name, which ReadParts uses as the dictionary key instead.
        /// </summary>
        internal struct PartRow
        {
            public long PartID;
            public string PartNumberID;
        }

        private DbDatabase iDatabase;

        public LibraryStore(DbDatabase db)
        {
            iDatabase = db;
        }

        internal DbDatabase Database
        {
            get { return iDatabase; }
        }

        private SQLiteCommand Command(string sql, params object[] args)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, iDatabase.DbSQLiteConn);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, args[i]);
            }
            return cmd;
        }

        private void Execute(string sql, params object[] args)
        {
            using (SQLiteCommand cmd = Command(sql, args))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The result table's columns come from the result set, so callers read values by column
        /// name.
        /// </summary>
        private DataTable Query(string sql, params object[] args)
        {
            DataTable table = new DataTable();
            using (SQLiteCommand cmd = Command(sql, args))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
            {
                adapter.Fill(table);
            }
            return table;
        }

        public SQLiteTransaction BeginTransaction()
        {
            return iDatabase.DbSQLiteConn.BeginTransaction();
        }

        /// <summary>
        /// The part rows, by their path below the parts folder in lower case.
        /// </summary>
        public Dictionary<string, PartRow> ReadParts()
        {
            Dictionary<string, PartRow> parts = new Dictionary<string, PartRow>();
            foreach (DataRow row in Query("SELECT PartID, Filename, PartNumberID FROM TbParts").Rows)
            {
                PartRow part = new PartRow();
                part.PartID = Convert.ToInt64(row["PartID"]);
                part.PartNumberID = row["PartNumberID"].ToString();
                // The key is lower-cased invariantly, so lookups ignore case. Two file names that
                // differ only in case share one key, and the row read last wins.
                parts[row["Filename"].ToString().ToLowerInvariant()] = part;
            }
            return parts;
        }

        /// <summary>
        /// For example, part 12 at position 0 gives "TbPart12_0". Positions are the table indexes
        /// the DataSet had when it was saved.
        /// </summary>
        public static string PhysicalTableName(long lPartID, int nPosition)
        {
            return "TbPart" + lPartID + "_" + nPosition;
        }

        /// <summary>
        /// The database table that holds the part's table sName, or null.
        /// </summary>
        public string FindPhysicalTable(long lPartID, string sName)
        {
            // The loop returns on the first matching row, and null when no row matches.
            foreach (DataRow row in Query("SELECT Position FROM TbPartTables WHERE PartID = @p0 AND TableName = @p1", lPartID, sName).Rows)
            {
                return PhysicalTableName(lPartID, Convert.ToInt32(row["Position"]));
            }
            return null;
        }

        public DataSet LoadDataSet(long lPartID)
        {
            DataSet ds = new DataSet();
            // ORDER BY Position restores the saved table order. The table names come from
            // TbPartTables because the physical names hold only the ID and the position.
            foreach (DataRow row in Query("SELECT Position, TableName FROM TbPartTables WHERE PartID = @p0 ORDER BY Position", lPartID).Rows)
            {
                DataTable table = Query("SELECT * FROM [" + PhysicalTableName(lPartID, Convert.ToInt32(row["Position"])) + "]");
                table.TableName = row["TableName"].ToString();
                ds.Tables.Add(table);
            }
            return ds;
        }

        /// <summary>
        /// Writes the part's row and, when ds is given, replaces its tables by those of ds.
        /// Returns the part's PartID, new for a part not yet in the database.
        /// </summary>
        public long SavePart(long lPartID, string sFilename, string sPartNumberID, DataSet ds)
        {
            // A PartID of 0 marks a part not yet stored. LastInsertRowId then reads back the ID
            // the insert just made.
            if (lPartID == 0)
            {
                Execute("INSERT INTO TbParts (Filename, PartNumberID) VALUES (@p0, @p1)", sFilename, sPartNumberID);
                lPartID = iDatabase.DbSQLiteConn.LastInsertRowId;
            }
            else
            {
                Execute("UPDATE TbParts SET Filename = @p0, PartNumberID = @p1 WHERE PartID = @p2", sFilename, sPartNumberID, lPartID);
            }
            // When ds is null, only the part's row is written and its tables stay as they are.
            if (ds != null)
            {
                // The old tables and their mapping rows are dropped first. A DataSet with fewer
                // tables than before therefore leaves no old TbPart table behind, and positions
                // restart at 0.
                DropTables(lPartID);
                for (int i = 0; i < ds.Tables.Count; i++)
                {
                    WriteTable(PhysicalTableName(lPartID, i), ds.Tables[i]);
                    Execute("INSERT INTO TbPartTables (PartID, Position, TableName) VALUES (@p0, @p1, @p2)", lPartID, i, ds.Tables[i].TableName);
                }
            }
            return lPartID;
        }

        public void DeletePart(long lPartID)
        {
            // DropTables runs first because it finds the physical tables through the part's
            // TbPartTables rows, and it deletes those rows itself.
            DropTables(lPartID);
            Execute("DELETE FROM TbParts WHERE PartID = @p0", lPartID);
            Execute("DELETE FROM TbCustomPropertyApplications WHERE PartID = @p0", lPartID);
        }

        public List<CustomPropertyDefinition> LoadCustomProperties()
        {
            List<CustomPropertyDefinition> definitions = new List<CustomPropertyDefinition>();
            foreach (DataRow row in Query("SELECT * FROM TbCustomProperties ORDER BY Name").Rows)
            {
                CustomPropertyDefinition definition = new CustomPropertyDefinition();
                definition.Name = row["Name"].ToString();
                definition.Type = (CustomPropertyType)Convert.ToInt32(row["Type"]);
                definition.NewCfgPerValue = Convert.ToBoolean(row["NewCfgPerValue"]);
                definition.AddAsCfgProperty = Convert.ToBoolean(row["AddAsCfgProperty"]);
                definition.ShowInPropMgr = Convert.ToBoolean(row["ShowInPropMgr"]);
                definition.IsMaterial = Convert.ToBoolean(row["IsMaterial"]);
                // Marks each definition as one already stored, as opposed to one added since
                // loading.
                definition.New = false;
                // Each line of Vals is one value: a flag character, then the value text. For
                // example, "1M6\n0M8" gives M6 enabled and M8 disabled. Blank lines are skipped.
                foreach (string sLine in row["Vals"].ToString().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    definition.AddValue(sLine.Substring(1), sLine[0] == '1');
                }
                definitions.Add(definition);
            }
            return definitions;
        }

        /// <summary>
        /// Writes the library's custom properties; renamed maps a new name to the name the parts'
        /// applications still hold.
        /// </summary>
        public void SaveCustomProperties(List<CustomPropertyDefinition> definitions, List<string> deleted, Dictionary<string, string> renamed)
        {
            // Applications are renamed before deleted ones are removed. Each key is the new name
            // and each value is the old name still stored.
            foreach (KeyValuePair<string, string> rename in renamed)
            {
                Execute("UPDATE TbCustomPropertyApplications SET Name = @p0 WHERE Name = @p1", rename.Key, rename.Value);
            }
            foreach (string sName in deleted)
            {
                Execute("DELETE FROM TbCustomPropertyApplications WHERE Name = @p0", sName);
            }
            // The whole table is rewritten from the list. A definition left out of the list
            // disappears here, but its applications are removed only when its name is in deleted.
            Execute("DELETE FROM TbCustomProperties");
            foreach (CustomPropertyDefinition d in definitions)
            {
                List<string> values = new List<string>();
                foreach (CustomPropertyValue value in d.Values)
                {
                    // Deleted and empty values are left out, so every stored line has a flag
                    // followed by text that LoadCustomProperties can split again.
                    if (!value.Deleted && value.Value.Length > 0)
                    {
                        values.Add((value.Enabled ? "1" : "0") + value.Value);
                    }
                }
                Execute("INSERT INTO TbCustomProperties (Name, Type, NewCfgPerValue, AddAsCfgProperty, ShowInPropMgr, IsMaterial, Vals) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                    d.Name, (int)d.Type, d.NewCfgPerValue, d.AddAsCfgProperty, d.ShowInPropMgr, d.IsMaterial, string.Join("\n", values));
            }
        }

        public HashSet<string> LoadApplications(long lPartID)
        {
            // Names that differ only in case count as one application.
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in Query("SELECT Name FROM TbCustomPropertyApplications WHERE PartID = @p0", lPartID).Rows)
            {
                names.Add(row["Name"].ToString());
            }
            return names;
        }

        public void SaveApplications(long lPartID, HashSet<string> names)
        {
            // The part's set is replaced outright: all of its rows are deleted, then one row is
            // inserted per name.
            Execute("DELETE FROM TbCustomPropertyApplications WHERE PartID = @p0", lPartID);
            foreach (string sName in names)
            {
                Execute("INSERT INTO TbCustomPropertyApplications (PartID, Name) VALUES (@p0, @p1)", lPartID, sName);
            }
        }

        private void DropTables(long lPartID)
        {
            // Only tables listed in TbPartTables are found. IF EXISTS lets a listed table that is
            // already gone pass without an error.
            foreach (DataRow row in Query("SELECT Position FROM TbPartTables WHERE PartID = @p0", lPartID).Rows)
            {
                Execute("DROP TABLE IF EXISTS [" + PhysicalTableName(lPartID, Convert.ToInt32(row["Position"])) + "]");
            }
            Execute("DELETE FROM TbPartTables WHERE PartID = @p0", lPartID);
        }

        /// <summary>
        /// Creates sTable with the columns of table, typed so that they read back as the same
        /// .NET types, and inserts its rows.
        /// </summary>
        private void WriteTable(string sTable, DataTable table)
        {
            List<string> columns = new List<string>();
            List<string> names = new List<string>();
            List<string> parameters = new List<string>();
            for (int i = 0; i < table.Columns.Count; i++)
            {
                DataColumn col = table.Columns[i];
                // Column names are quoted in brackets with any "]" doubled, so "a]b" becomes
                // "[a]]b]".
                string sName = "[" + col.ColumnName.Replace("]", "]]") + "]";
                names.Add(sName);
                columns.Add(sName + " " + SqlType(col.DataType));
                // Parameter i belongs to column i. ItemArray lists a row's values in column order,
                // so Execute binds each value to its own column.
                parameters.Add("@p" + i);
            }
            Execute("CREATE TABLE [" + sTable + "] (" + string.Join(", ", columns) + ")");
            string sInsert = "INSERT INTO [" + sTable + "] (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", parameters) + ")";
            foreach (DataRow row in table.Rows)
            {
                // Deleted rows are skipped because their current values can't be read.
                if (row.RowState != DataRowState.Deleted)
                {
                    Execute(sInsert, row.ItemArray);
                }
            }
        }

        /// <summary>
        /// Picks a declared column type from the .NET type. Only bool, int, long and double come
        /// back as the same type. A short column comes back under INT, float and decimal under
        /// DOUBLE, and any other type, such as DateTime, is stored as TEXT.
        /// </summary>
        private static string SqlType(Type type)
        {
            if (type == typeof(bool))
                return "BOOLEAN";
            if (type == typeof(int) || type == typeof(short))
                return "INT";
            if (type == typeof(long))
                return "INTEGER";
            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
                return "DOUBLE";
            return "TEXT";
        }
    }
}
