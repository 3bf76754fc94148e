using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace ToolboxConfiguration
{
    /// <summary>
    /// The rows of one "Select * from [table] ..." query over the SQLite connection of a
    /// DbDatabase, walked with a cursor. Edit, AddNew and Delete set the edit mode, SetFieldValue
    /// changes the current row, and Update writes the change to the table. A row is found again
    /// by the values it was read with, so tables need no key.
    /// </summary>
    public class DbRecordset : IDisposable
    {
        private DbDatabase _db;
        private DataTable _table = new DataTable();
        private string _table_name;
        private int _position;
        private DataRow _new_row;
        private RsEditMode _edit_mode = RsEditMode.eRead;

        public DbRecordset(DbDatabase db)
        {
            _db = db;
        }

        public void Dispose()
        {
            _table.Dispose();
        }

        /// <summary>
        /// Reads every row of the query and moves to the first. A query that fails leaves the
        /// recordset empty and returns false.
        /// </summary>
        public bool Open(string sql, bool bReadOnly)
        {
            _position = 0;
            _new_row = null;
            _edit_mode = RsEditMode.eRead;
            _table = new DataTable();
            Match m = Regex.Match(sql, @"\bfrom\s+(\[[^\]]+\]|[^\s;]+)", RegexOptions.IgnoreCase);
            _table_name = m.Groups[1].Value.Trim('[', ']');
            try
            {
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sql, _db.DbSQLiteConn))
                {
                    adapter.Fill(_table);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens every row of sTable for change, creating the table with the columns sColumns
        /// when it is missing.
        /// </summary>
        protected void OpenTable(string sTable, string sColumns)
        {
            string sError = "";
            if (!_db.TableExists(sTable))
            {
                _db.ExecuteSQL("create table [" + sTable + "] (" + sColumns + ")", ref sError);
            }
            Open("Select * from [" + sTable + "]", false);
        }

        public bool IsEOF()
        {
            return _position >= _table.Rows.Count;
        }

        public void MoveNext()
        {
            _position++;
        }

        /// <summary>
        /// The row the field methods work on: the new row while adding, else the row at the
        /// cursor.
        /// </summary>
        private DataRow CurrentRow
        {
            get
            {
                if (_edit_mode == RsEditMode.eAddNew)
                {
                    return _new_row;
                }
                return _table.Rows[_position];
            }
        }

        /// <summary>
        /// The value as text; a null field gives an empty string.
        /// </summary>
        public string GetFieldValue(string sFieldName)
        {
            object value = CurrentRow[sFieldName];
            return value == DBNull.Value ? "" : value.ToString();
        }

        public long GetFieldValueLong(string sFieldName)
        {
            object value = CurrentRow[sFieldName];
            return value == DBNull.Value ? 0L : Convert.ToInt64(value);
        }

        protected bool GetFieldValueBool(string sFieldName)
        {
            object value = CurrentRow[sFieldName];
            return value == DBNull.Value ? false : Convert.ToBoolean(value);
        }

        public void SetFieldValue(string sFieldName, object value)
        {
            CurrentRow[sFieldName] = value ?? DBNull.Value;
        }

        public void AddNew()
        {
            _new_row = _table.NewRow();
            _edit_mode = RsEditMode.eAddNew;
        }

        public void Edit()
        {
            _edit_mode = RsEditMode.eEdit;
        }

        /// <summary>
        /// Update removes the row from the table; the cursor stays on it until MoveNext.
        /// </summary>
        public void Delete()
        {
            _edit_mode = RsEditMode.eDelete;
        }

        public bool Update()
        {
            string sErrorMessage = "";
            return Update(ref sErrorMessage);
        }

        /// <summary>
        /// Writes the pending AddNew, Edit or Delete and goes back to reading. False, with the
        /// message set, when the write fails.
        /// </summary>
        protected bool Update(ref string sErrorMessage)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string sql;
            if (_edit_mode == RsEditMode.eAddNew)
            {
                List<string> columns = new List<string>();
                List<string> values = new List<string>();
                foreach (DataColumn column in _table.Columns)
                {
                    if (_new_row[column] != DBNull.Value)
                    {
                        columns.Add("[" + column.ColumnName + "]");
                        values.Add("@v" + parameters.Count);
                        parameters.Add("@v" + parameters.Count, _new_row[column]);
                    }
                }
                sql = "insert into [" + _table_name + "] (" + string.Join(", ", columns) + ") values (" + string.Join(", ", values) + ")";
            }
            else
            {
                DataRow row = _table.Rows[_position];
                List<string> where = new List<string>();
                foreach (DataColumn column in _table.Columns)
                {
                    where.Add("[" + column.ColumnName + "] is @o" + parameters.Count);
                    parameters.Add("@o" + parameters.Count, row.HasVersion(DataRowVersion.Original) ? row[column, DataRowVersion.Original] : row[column]);
                }
                string sRowId = "rowid = (select rowid from [" + _table_name + "] where " + string.Join(" and ", where) + " limit 1)";
                if (_edit_mode == RsEditMode.eDelete)
                {
                    sql = "delete from [" + _table_name + "] where " + sRowId;
                }
                else
                {
                    List<string> set = new List<string>();
                    foreach (DataColumn column in _table.Columns)
                    {
                        set.Add("[" + column.ColumnName + "] = @v" + parameters.Count);
                        parameters.Add("@v" + parameters.Count, row[column]);
                    }
                    sql = "update [" + _table_name + "] set " + string.Join(", ", set) + " where " + sRowId;
                }
            }
            if (!_db.ExecuteSQL(sql, parameters, ref sErrorMessage))
            {
                return false;
            }

            if (_edit_mode == RsEditMode.eAddNew)
            {
                _table.Rows.Add(_new_row);
                _new_row.AcceptChanges();
                _new_row = null;
            }
            else if (_edit_mode == RsEditMode.eEdit)
            {
                _table.Rows[_position].AcceptChanges();
            }
            _edit_mode = RsEditMode.eRead;
            return true;
        }

        /// <summary>
        /// Deletes every row of the table the recordset was opened on.
        /// </summary>
        protected bool DeleteAll(ref string sErrorMessage)
        {
            if (!_db.ExecuteSQL("delete from [" + _table_name + "]", null, ref sErrorMessage))
            {
                return false;
            }
            _table.Rows.Clear();
            _position = 0;
            return true;
        }
    }
}
