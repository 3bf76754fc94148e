using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Reads one table's column metadata from either backend into a list of FieldDefinition, one
    /// per column, in the order the schema returns them.
    /// </summary>
    class AccessTableSchema
    {
        private List<FieldDefinition> _fields;

        /// <summary>
        /// Loads the schema of a table from a Microsoft Access or SQLite database table
        /// </summary>
        /// <param name="db">A valid connection wrapper to the database</param>
        /// <param name="sTableName">The name of the table</param>
        public AccessTableSchema(DbDatabase db, string sTableName)
        {
            // The list is created before the try, so Fields is never null. If loading throws part
            // way, the list keeps only the fields added before the failure.
            _fields = new List<FieldDefinition>();
            try
            {
                DataTable dt = null;
                DataTable dtIndexNames = new DataTable();
                DataTable dt1                         = null;
                // Check whether we're using SQLite or Access database connection based on flag
                if (db.IsSQLite)
                {
                    // Single quotes are doubled so the name stays inside the SQL string literal. A
                    // null name becomes an empty literal.
                    string sSql = "PRAGMA index_list('" + (sTableName ?? string.Empty).Replace("'", "''") + "')";                    

                    SQLiteDataAdapter sqliteAdapter = new SQLiteDataAdapter(sSql, db.DbSQLiteConn);
                    SQLiteCommandBuilder sqlitecmd_builder = new SQLiteCommandBuilder(sqliteAdapter);
                    sqlitecmd_builder.QuotePrefix = "[";
                    sqlitecmd_builder.QuoteSuffix = "]";
                    int rows = sqliteAdapter.Fill(dtIndexNames);
                    // The table name is the third restriction, so only this table's columns come
                    // back.
                    dt = db.DbSQLiteConn.GetSchema(SQLiteMetaDataCollectionNames.Columns, new string[] { null, null, sTableName, null });
                    dt1 = db.DbSQLiteConn.GetSchema(SQLiteMetaDataCollectionNames.Indexes, new string[] { null, null, sTableName, null });
                }
                else
                {
                    dt = db.DbConn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, sTableName, null });
                    // The OleDb Indexes restrictions put the table name fifth, unlike Columns,
                    // where it is third.
                    dt1 = db.DbConn.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes, new object[] { null, null, null, null, sTableName });
                }

                // the datatable structure for SQLite is different from MS Access, hence using a different loop here
                if (db.IsSQLite)
                {
                    // since SQLite doesn't distinguish data types, we're generally matching row values,
                    // specifically, the columns named 'OrderID', 'Grid_Item_Number' and 'enabled'
                    foreach (DataRow row in dt.Rows)
                    {
                        int iSQLiteDataType = 0;
                        int iAccessDataType = 0;
                        string sFieldName   = (string)row["COLUMN_NAME"];
                        FieldType ft        = FieldType.Text;

                        // map SQLite data types back to Access data types
                        string sSqliteDataType = (string)row["DATA_TYPE"];
                        // The match is exact and case-sensitive. Any other declared type keeps the
                        // Text default and later gets size 255.
                        switch (sSqliteDataType)
                        {
                            case "text":
                                iSQLiteDataType = 130;
                                iAccessDataType = 74;
                                ft              = FieldType.Text;
                                break;
                            case "integer":
                                iSQLiteDataType = 11;
                                iAccessDataType = 90;
                                ft              = FieldType.Integer;
                                break;
                            case "boolean":
                                iSQLiteDataType = 11;
                                iAccessDataType = 90;
                                ft              = FieldType.Boolean;
                                break;
                            default:
                                break;
                        }
                        // These name checks run after the type switch, so they override whatever
                        // the declared type produced. The names are compared case-sensitively.
                        if (sFieldName == "OrderID")
                        {                            
                            iSQLiteDataType = 3; //AutoNumber "COUNTER", DbType is "Int32"					                            
                            iAccessDataType = 122; //AutoNumber "COUNTER", DbType is "Int32"                            
                            ft = FieldType.Integer;
                        }
                        if (sFieldName == "Grid_Item_Number")
                        {                            
                            iSQLiteDataType = 3; //AutoNumber "COUNTER", DbType is "Int32"					                            
                            iAccessDataType = 122; //AutoNumber "COUNTER", DbType is "Int32"                            
                            ft = FieldType.Integer;
                        }
                        if (sFieldName == "enabled")
                        {
                            iSQLiteDataType = 11;
                            iAccessDataType = 90;
                            ft = FieldType.Boolean;
                        }
                        FieldDefinition fm = new FieldDefinition(sFieldName, ft);
                        if (ft == FieldType.Text)
                        {
                            // The SQLite schema gives no length here, so every Text field gets a
                            // fixed size of 255.
                            fm.FieldSize = 255;
                        }
                        // In this branch Indexed always stays false. Only the primary key flag is
                        // taken, from the column schema itself.
                        if ((bool)row["PRIMARY_KEY"])
                        {
                            fm.PrimaryKey = true;
                        }
                        _fields.Add(fm);
                    }
                }
                else
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        FieldType ft = FieldType.Text;
                        // Deal with AutoIncrement fields first
                        if ((int)row["DATA_TYPE"] == 3 && (long)row["COLUMN_FLAGS"] == 90)
                        {
                            ft = FieldType.Autonumber;
                        }
                        else if ((int)row["DATA_TYPE"] == 130 && (long)row["COLUMN_FLAGS"] == 234)
                        {
                            ft = FieldType.Text;
                        }
                        else
                        {
                            // Now the other fields
                            switch ((OleDbType)row["DATA_TYPE"])
                            {
                                case OleDbType.SmallInt:
                                case OleDbType.Integer:
                                    ft = FieldType.Integer;
                                    break;
                                case OleDbType.Double:
                                    ft = FieldType.Double;
                                    break;
                                case OleDbType.Boolean:
                                    ft = FieldType.Boolean;
                                    break;
                            }
                        }
                        string sFieldName = row["COLUMN_NAME"].ToString();
                        FieldDefinition fm = new FieldDefinition(sFieldName, ft);
                        if (ft == FieldType.Text && row["CHARACTER_MAXIMUM_LENGTH"] != System.DBNull.Value)
                        {
                            fm.FieldSize = Convert.ToInt32(row["CHARACTER_MAXIMUM_LENGTH"]);
                        }
                        // Need to work out if the field is indexed or is the primary key
                        String sIndName = String.Empty;
                        // Every index row is scanned for every field. A row matches on
                        // COLUMN_NAME, or on INDEX_NAME when the column name is null, ignoring
                        // case. Flags are only ever set to true, so duplicate matches are
                        // harmless.
                        foreach (DataRow idxrow in dt1.Rows)
                        {
                            if (idxrow["COLUMN_NAME"] != System.DBNull.Value)
                            {
                                sIndName = idxrow["COLUMN_NAME"].ToString();
                            }
                            else if (idxrow["INDEX_NAME"] != System.DBNull.Value)
                            {
                                sIndName = idxrow["INDEX_NAME"].ToString();
                            }
                            else
                            {
                                sIndName = String.Empty;
                            }
                            if (sIndName.Equals(sFieldName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                fm.Indexed = true;
                                // The primary key is only recognised through a matching index row,
                                // never from the column row.
                                if ((bool)idxrow["PRIMARY_KEY"])
                                {
                                    fm.PrimaryKey = true;
                                }
                            }
                        }

                        _fields.Add(fm);
                    }
                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Contains a the field defs for a database schema loaded from an Access DB
        /// </summary>
        public List<FieldDefinition> Fields
        {
            // Returns the live list, not a copy.
            get
            {
                return _fields;
            }
        }
    }
    /// <summary>
    /// describes the definition of a table field;
    /// </summary>
    class FieldDefinition
    {
        private string _column_name;
        private FieldType _data_type;
        private int _field_size;
        private bool _indexed;
        private bool _primary_key;

        /// <summary>
        /// Describes a database table field
        /// </summary>
        /// <param name="sColumnName">name of the column</param>
        /// <param name="dataType">Data type of the field</param>
        public FieldDefinition(string sColumnName, FieldType dataType)
        {
            // A new field is neither indexed nor a primary key, and its size is 0 until set. Only
            // text fields are given a size.
            _column_name = sColumnName;
            _data_type = dataType;
            _indexed = _primary_key = false;
            _field_size = 0;
        }
        /// <summary>
        /// name of the column (read only)
        /// </summary>
        public string ColumnName
        {
            get
            {
                return _column_name;
            }
        }
        /// <summary>
        /// Data type of the table
        /// </summary>
        public FieldType DataType
        {
            get
            {
                return _data_type;
            }
        }
        /// <summary>
        /// true if the field has an index against it
        /// </summary>
        public bool Indexed
        {
            get
            {
                return _indexed;
            }
            set
            {
                _indexed = value;
            }
        }
        /// <summary>
        /// true if the field is the primary key
        /// </summary>
        public bool PrimaryKey
        {
            get
            {
                return _primary_key;
            }
            set
            {
                _primary_key = value;
            }
        }
        /// <summary>
        /// gets or sets the size of the field if the field is a text field
        /// </summary>
        public int FieldSize
        {
            get
            {
                return _field_size;
            }
            set
            {
                _field_size = value;
            }
        }

    }

}
