using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Abstract base class for datatable items that are loaded from a database
    /// </summary>
    public abstract class DataTableBase
    {
        private DataTable _data_table;
        private DataTable _filtered_data_table;
        private string _table_name;
        protected DataTableType_e _dataTableType;
        /// <summary>
        /// Abstract save method to force implementation by subclasses.
        /// </summary>
        /// <returns></returns>
        public abstract bool Save();
        public DataTableBase(string sTableName, DataTableType_e dataTableType)
        {
            _table_name = sTableName;
            _dataTableType = dataTableType;
        }
        /// <summary>
        /// The name of the table (read/write)
        /// </summary>
        public string TableName
        {
            get
            {
                return _table_name;
            }
            set
            {
                _table_name = value;
            }
        }
        /// <summary>
        /// Gets a reference to the underlying DataTable for loading and updating data.
        /// </summary>
        public DataTable DataTable
        {
            get
            {
                // Created on first access with the table name current at that moment. Renaming
                // TableName later does not rename an existing table.
                if (_data_table == null)
                {
                    _data_table = new DataTable(_table_name);
                }
                return _data_table;
            }
        }
        /// <summary>
        /// Gets/Sets a Datatable that contains a filter copy of below DataTable based on the criteria
        /// defined within the class.
        /// </summary>
        public DataTable FilteredDataTable
        {
            get
            {
                // Callers holding an earlier reference keep the old table after the setter
                // replaces it. CoreDataTableItem replaces it on every rebuild.
                if (_filtered_data_table == null)
                {
                    _filtered_data_table = new DataTable();
                }
                return _filtered_data_table;
            }
            set
            {
                _filtered_data_table = value;
            }
        }
        /// <summary>
        /// DataTableType (READ ONLY Property)
        /// </summary>
        public DataTableType_e DataTableType
        {
            get
            {
                return _dataTableType;
            }
        }
    }
    /// <summary>
    /// Represents a core datatable item containing configuration data that is loaded from the 
    /// database when the instance is created.
    /// </summary>
    public class CoreDataTableItem : DataTableBase
    {
        #region member Variables
        private OleDbDataAdapter _adapter;
        private OleDbCommandBuilder _cmd_builder;
        private SQLiteDataAdapter _sqliteadapter;
        private SQLiteCommandBuilder _sqlitecmd_builder;
        private bool _isSQLiteTable;
        private bool _is_valid;
        private bool _notify_changes;
        public delegate void DataTableItemChangeHandler();
        public event DataTableItemChangeHandler OnDataTableChanged;
        #endregion
        #region Constructors/destructor
        /// <summary>
        /// Creates a new instance of CoreDataTableItem and initialises the underlying DataTable 
        /// and bindable datalist object.
        /// </summary>
        /// <param name="db">Connection wrapper to a valid Toolbox database</param>
        /// <param name="info">info of the table to load and monitor</param>
        public CoreDataTableItem(DbDatabase db, DataTableInfo info): base(info.TableName, info.DataTableType)
        {
            _is_valid = true;
            _notify_changes = true;
            // The Enabled column is selected before *, so it comes back twice and the adapter
            // gives the copy a numbered name. If the table has no Enabled column the query fails,
            // the item is marked invalid, and nothing else is set up.
            string sQueryString = "Select [Enabled], * from " + QuoteTableName(info.TableName);
            if (DataTableType == DataTableType_e.Table_Conduit)
            {
                // Conduit tables select SIZE instead. Their filtered view still depends on an
                // Enabled column arriving through *.
                sQueryString = "Select [SIZE], * from " + QuoteTableName(info.TableName);
            }
            // Hole tables are never ordered, and an empty OrderBy adds no clause.
            if (DataTableType != DataTableType_e.Table_Hole && info.OrderBy != "")
            {
                sQueryString += " order by ";
                if (!info.OrderBy.Contains(","))
                {
                    sQueryString += StringUtil.FormatFieldName(info.OrderBy);
                }
                else
                {
                    // Each comma-separated term is formatted on its own and rejoined with ", ", so
                    // "a,b" becomes the formatted a, then ", ", then the formatted b.
                    string[] arrOrderBys = info.OrderBy.Split(new char[] { ',' });
                    bool bIsFirst = true;
                    foreach (string sOrderBy in arrOrderBys)
                    {
                        if (!bIsFirst) sQueryString += ", ";
                        sQueryString += StringUtil.FormatFieldName(sOrderBy);
                        bIsFirst = false;
                    }
                }
            }
            // Initialise the data table
            try
            {
                                
                // Check whether we're using SQLite database connection based on flag
                if (db.IsSQLite)
                {
                    _sqliteadapter = new SQLiteDataAdapter(sQueryString, db.DbSQLiteConn);
                    // The builder creates the update command used later in Save. Bracket quoting
                    // matches the query.
                    _sqlitecmd_builder = new SQLiteCommandBuilder(_sqliteadapter);
                    _sqlitecmd_builder.QuotePrefix = "[";
                    _sqlitecmd_builder.QuoteSuffix = "]";
                    _sqliteadapter.Fill(DataTable);
                    _isSQLiteTable = true;
                }
                else //Access Database connection
                {
                    _adapter = new OleDbDataAdapter(sQueryString, db.DbConn);
                    _cmd_builder = new OleDbCommandBuilder(_adapter);
                    _cmd_builder.QuotePrefix = "[";
                    _cmd_builder.QuoteSuffix = "]";
                    _adapter.Fill(DataTable);
                    _isSQLiteTable = false;
                }
            }
            catch (SystemException)
            {
                _is_valid = false;
                return;
            }
            // Fill has already run, so loading the rows raised no change events. The view is built
            // once here before the handlers are attached.
            PopulateFilteredDataTable();
            DataTable.RowChanged += new DataRowChangeEventHandler(DataTable_RowChanged);
            DataTable.RowDeleted += new DataRowChangeEventHandler(DataTable_RowChanged);
        }

        private static string QuoteTableName(string sTableName)
        {
            // Closing brackets are doubled so the name remains a single bracketed identifier. A
            // null name gives "[]".
            return "[" + (sTableName ?? string.Empty).Replace("]", "]]") + "]";
        }

        void DataTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // While suppressed, changes are dropped rather than queued. RestoreNotifications does
            // one rebuild afterwards.
            if (!_notify_changes) return;
            NotifyChanges();
        }

        void DataTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (!_notify_changes) return;
            NotifyChanges();
        }

        private void NotifyChanges()
        {
            PopulateFilteredDataTable();
            if (OnDataTableChanged != null)
            {
                OnDataTableChanged();
            }
        }

        public void SuspendNotifications()
        {
            _notify_changes = false;
        }

        /// <summary>
        /// Always rebuilds and raises the event once, even if nothing changed in between, so a
        /// batch of edits produces a single notification.
        /// </summary>
        public void RestoreNotifications()
        {
            _notify_changes = true;
            NotifyChanges();
        }

        private void PopulateFilteredDataTable()
        {
            // Clone copies the schema but not the rows. The whole view is rebuilt on every row
            // change, costing rows × columns.
            FilteredDataTable = DataTable.Clone();
            foreach (DataRow dr in DataTable.Rows)
            {
                if (IncludeDataRow(dr))
                {
                    DataRow newRow = FilteredDataTable.NewRow();
                    foreach (DataColumn dc in DataTable.Columns)
                    {
                        // Copies by Caption, which Clone preserves, so each value lands in the
                        // same-named column.
                        newRow[dc.Caption] = dr[dc.Caption];
                    }
                    FilteredDataTable.Rows.Add(newRow);
                }
            }
        }

        private bool IncludeDataRow(DataRow dr)
        {
            try
            {
                // A missing Enabled column or a DBNull value throws and excludes the row. Numbers
                // count as true when non-zero, and strings must parse as "True" or "False".
                return Convert.ToBoolean(dr["Enabled"]);
            }
            catch (Exception)
            {
                /// Ignor since "Enabled" do not always exist.
            }
            return false;
        }

        /// <summary>
        /// Save all changes made to the DataTable in this instance of CoreDataTableItem back to the
        /// underlying data base
        /// </summary>
        /// <returns></returns>
        public override bool Save()
        {
            // With no pending changes, this returns true without touching the database. The
            // DataTable getter never returns null.
            if (DataTable != null && DataTable.GetChanges() != null)
            {
                try
                {
                    // AcceptChanges raises a RowChanged event for each row, so notifications are
                    // switched off to avoid a rebuild per row.
                    _notify_changes = false;
                    // Check whether we're using SQLite or Access database connection based on flag
                    if (_isSQLiteTable)
                    {
                        _sqliteadapter.MissingSchemaAction
                            = MissingSchemaAction.AddWithKey;
                        _sqliteadapter.UpdateCommand = _sqlitecmd_builder.GetUpdateCommand();

                        // Update sends a GetChanges copy, so the main table's rows stay marked
                        // changed until AcceptChanges. If Update throws, this returns false with
                        // changes still pending and notifications switched back on.
                        _sqliteadapter.Update(DataTable.GetChanges());
                    }
                    else //Access Database connection
                    {
                        _adapter.MissingSchemaAction
                            = MissingSchemaAction.AddWithKey;
                        _adapter.UpdateCommand = _cmd_builder.GetUpdateCommand();

                        _adapter.Update(DataTable.GetChanges());
                    }
                    // Marks every row unchanged so the next Save sends only later edits.
                    DataTable.AcceptChanges();
                    _notify_changes = true;
                }
                catch (Exception)
                {
                    _notify_changes = true;
                    return false;
                }
            }
            return true;
        }
        #endregion
        #region Properties
        /// <summary>
        /// false if the object is not correctly initialised, either becuse it has not been loaded or it threw an
        /// exception whilst loading.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return _is_valid;
            }
        }
        #endregion
    }
    
    /// <summary>
    /// Class represents the info required when creating a new CoreDataTableItem instance, this info is loaded from 
    /// the DataTableDefinitions.xml
    /// </summary>
    public class DataTableInfo
    {
        private string _table_name;
        private string _order_by;
        private DataTableType_e _dataTableType;

        public DataTableInfo(string sTableName, string sOrderBy, DataTableType_e dataTableType)
        {
            _table_name = sTableName;

            //  Change (cint) to (val) for sorting
            sOrderBy = sOrderBy.ToLower();
            if (sOrderBy != string.Empty)
            {
                if (sOrderBy.Contains("cdbl"))
                {
                    sOrderBy = sOrderBy.Replace("cdbl", "val");
                }
                if (sOrderBy.Contains("cint"))
                {
                    sOrderBy = sOrderBy.Replace("cint", "val");
                }              
            }
            _order_by = sOrderBy;
            _dataTableType = dataTableType;
        }
        public string TableName
        {
            get
            {
                return _table_name;
            }
        }
        public string OrderBy
        {
            get
            {
                return _order_by;
            }
        }
        public DataTableType_e DataTableType
        {
            get
            {
                return _dataTableType;
            }
        }
    }
}
