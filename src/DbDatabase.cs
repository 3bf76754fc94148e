/*
 * Wraps one database file, either a Microsoft Access file opened through the Jet 4.0 OLE DB
 * provider or a SQLite file, chosen once by the constructor flag. Each public operation checks
 * that flag and forwards to the Access or SQLite variant. Each variant uses its own connection,
 * file name and connection string fields. Callers construct the object, call Open, run statements
 * with ExecuteSQL or probe with TableExists, then Close. Errors of the types each method catches
 * come back as a false result with the text in the ref error string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using System.IO;


namespace ToolboxConfiguration
{
    public class DbDatabase
    {
        /// <summary>
        /// Only the group of fields for the chosen backend is filled. The connection in that group
        /// stays null until the matching Open method succeeds.
        /// </summary>
        private OleDbConnection _db_conn;
        private string _db_filename;
        private string _connection_string;

        private SQLiteConnection _db_sqliteconn;
        private string _connection_sqlitestring;
        private string _db_sqlitefilename;

        /// <summary>
        /// Set once in the constructor. It selects the backend for every dispatching method and for
        /// TableExists.
        /// </summary>
        private bool _is_sqlite;
        private bool _is_On_Save;

        /// <summary>
        /// Only builds the connection string; no file is touched until Open.
        /// </summary>
        public DbDatabase(string sDbFilename, bool issqlite = false)
        {
            _is_sqlite = issqlite;
            if (issqlite)
            {
                _db_sqlitefilename = sDbFilename;
                var connectionString = "Data Source=";
                // A path starting with two backslashes (a UNC share) gets two more in front, so
                // \\server\share\a.db becomes Data Source=\\\\server\share\a.db. Local paths are
                // copied as given.
                if (_db_sqlitefilename.IndexOf(@"\\") == 0)
                {
                    connectionString = connectionString + @"\\" + _db_sqlitefilename;
                }
                else
                {
                    connectionString += _db_sqlitefilename;
                }
                // Example: with a.db the full string is Data
                // Source=a.db;Version=3;New=False;Compress=True;.
                connectionString += ";Version=3;New=False;Compress=True;";

                _connection_sqlitestring = connectionString;
            }
            else
            {
                _db_filename = sDbFilename;
                _connection_string = String.Format("Provider=Microsoft.Jet.OLEDB.4.0; Data Source={0}", _db_filename);
            }
        }

        ~DbDatabase()
        {

        }

        /// <summary>
        /// Runs a statement that returns no result set on the chosen backend. True means it ran,
        /// and false leaves the reason in sErrorMessage.
        /// </summary>
        public bool ExecuteSQL(String sql, ref string sErrorMessage)
        {
            bool ret_val = false;
            if (_is_sqlite)
            {
                ret_val = this.ExecuteSQLSQLite(sql,ref sErrorMessage);
            }
            else
            {
                ret_val = this.ExecuteSQLAccess(sql, ref sErrorMessage);
            }
            return ret_val;
        }

        private bool ExecuteSQLAccess(String sql, ref string sErrorMessage)
        {
            try
            {
                // Needs OpenAccess to have succeeded first. Only OleDbException is caught, so any
                // other exception reaches the caller.
                using (OleDbCommand command = new OleDbCommand(sql, _db_conn))
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                    return true;
                }
            }
            catch (OleDbException e)
            {
                sErrorMessage = e.Message;
            }
            return false;
        }

        private bool ExecuteSQLSQLite(String sql, ref string sErrorMessage)
        {
            // Checked before any SQL is sent. Any statement, even a SELECT, fails with this
            // message while the file has the read-only attribute.
            if(GetReadOnly())
            {
                sErrorMessage = "";
                sErrorMessage = "Database file '" + _db_sqlitefilename + "' is in a read only state.";

                return false;
            }

            try
            {
                using (SQLiteCommand command = new SQLiteCommand(sql, _db_sqliteconn))
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                    return true;
                }
            }
            catch (OleDbException e)
            {
                sErrorMessage = e.Message;
            }
            catch (Exception e)
            {
                // This general catch turns every other failure, such as a SQLiteException, into a
                // false result with its message.
                sErrorMessage = e.Message;

            }
            return false;
        }

        /// <summary>
        /// Same as the plain overload, but binds each dictionary entry as a parameter. A null
        /// dictionary runs the SQL without parameters.
        /// </summary>
        public bool ExecuteSQL(String sql, Dictionary<string, object> parameters, ref string sErrorMessage)
        {
            bool ret_val = false;
            if (_is_sqlite)
            {
                ret_val = this.ExecuteSQLSQLite(sql, parameters, ref sErrorMessage);
            }
            else
            {
                ret_val = this.ExecuteSQLAccess(sql, parameters, ref sErrorMessage);

            }
            return ret_val;
        }

        public bool ExecuteSQLAccess(String sql, Dictionary<string, object> parameters, ref string sErrorMessage)
        {
            try
            {
                using (OleDbCommand command = new OleDbCommand(sql, _db_conn))
                {
                    command.CommandText = sql;
                    if (parameters != null)
                    {
                        foreach (var key_pair in parameters)
                        {
                            // OLE DB binds parameters by position, so entries fill the ?
                            // placeholders in the dictionary's enumeration order. The key names do
                            // not choose placeholders.
                            command.Parameters.AddWithValue(key_pair.Key, key_pair.Value);
                        }
                    }

                    command.ExecuteNonQuery();
                    return true;
                }
            }
            catch (OleDbException e)
            {
                sErrorMessage = e.Message;
            }

            return false;
        }

        public bool ExecuteSQLSQLite(String sql, Dictionary<string, object> parameters, ref string sErrorMessage)
        {
            if (GetReadOnly())
            {
                sErrorMessage = "";
                sErrorMessage = "Database file '" + _db_sqlitefilename + "' is in a read only state.";

                return false;
            }


            try
            {
                using (SQLiteCommand command = new SQLiteCommand(sql, _db_sqliteconn))
                {
                    command.CommandText = sql;
                    if (parameters != null)
                    {
                        foreach (var key_pair in parameters)
                        {
                            // Each key is used as a SQLite parameter name, so it must match a
                            // named placeholder in the SQL, such as @id.
                            command.Parameters.AddWithValue(key_pair.Key, key_pair.Value);
                        }
                    }

                    command.ExecuteNonQuery();
                    return true;
                }
            }
            catch (OleDbException e)
            {
                sErrorMessage = e.Message;
            }
            catch (Exception e)
            {
                sErrorMessage = e.Message;
            }

            return false;
        }

        /// <summary>
        /// Opens a new connection for the chosen backend and stores it in that backend's connection
        /// field.
        /// </summary>
        public bool Open(bool bReadOnly, ref string sErrorMessage)
        {
            bool ret_val = false;
            if (_is_sqlite)
            {
                ret_val = this.OpenSQLite(bReadOnly, ref sErrorMessage);

            }
            else
            {
                ret_val = this.OpenAccess(bReadOnly, ref sErrorMessage);
            }
            return ret_val;

        }
        public bool OpenAccess(bool bReadOnly, ref string sErrorMessage)
        {
            
            // Checking existence first gives a plain message naming the path instead of a provider
            // error.
            if (!File.Exists(_db_filename))
            {
                sErrorMessage = "File '" + _db_filename + "' does not exist";
                return false;
            }

          

            try
            {
                _db_conn = new OleDbConnection(_connection_string);
                _db_conn.Open();
                return true;
            }
            catch (OleDbException e)
            {
                sErrorMessage = e.Message;
            }

            return false;

        }
        public bool OpenSQLite(bool bReadOnly, ref string sErrorMessage)
        {
            if (!File.Exists(_db_sqlitefilename))
            {
                sErrorMessage = "File '" + _db_sqlitefilename + "' does not exist";
                return false;
            }

            try
            {
                _db_sqliteconn = new SQLiteConnection(_connection_sqlitestring);
                _db_sqliteconn.Open();
                return true;
            }
            catch (OleDbException e)
            {
                sErrorMessage = e.Message;
            }
            catch (SQLiteException e)
            {
                sErrorMessage = e.Message;
            }

            return false;

        }

        /// <summary>
        /// Closes whichever connection exists. The fields keep their references, and a later Open
        /// replaces them with new connections.
        /// </summary>
        public void Close()
        {
            if (_is_sqlite)
            {
                this.CloseSQLite();
            }
            else
            {
                this.CloseAccess();
            }
        }

        public void CloseAccess()
        {
            if (_db_conn != null)
            {
                _db_conn.Close();
                _db_conn.Dispose();
            }
        }

        public void CloseSQLite()
        {
            if(_db_sqliteconn != null)
            {
                _db_sqliteconn.Close();
                _db_sqliteconn.Dispose();


                // Forces a collection and waits for finalizers, so unreferenced objects still
                // holding the SQLite file are finalized before this method returns.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }

        }

        /// <summary>
        /// Raw connections for callers. Each is null until the matching Open succeeds, and after
        /// Close it still refers to the disposed object.
        /// </summary>
        public OleDbConnection DbConn
        {
            get { return _db_conn; }
        }
        public SQLiteConnection DbSQLiteConn
        {
            get { return _db_sqliteconn; }
        }

        /// <summary>
        /// Answers by listing the table's columns, where any row means the table exists. Every
        /// exception becomes false, so a failed query reads as a missing table.
        /// </summary>
        public bool TableExists(string sTableName)
        {
            DataTable dt = new DataTable();
            try
            {
                if (_is_sqlite)
                {
                    string cmdstr = "PRAGMA table_info('" + (sTableName ?? "").Replace("'", "''") + "')";
                    var ad = new SQLiteDataAdapter(cmdstr, this.DbSQLiteConn);
                    var cmd = new SQLiteCommandBuilder(ad);
                    cmd.QuotePrefix = "[";
                    cmd.QuoteSuffix = "]";

                    int rows = ad.Fill(dt);
                    if (dt.Rows.Count > 0) return true;
                }
                else
                {


                    // The restriction array is catalog, schema, table, column, so only the table
                    // name filters the result.
                    dt = this.DbConn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, sTableName, null });
                    if (dt.Rows.Count > 0) return true;
                }

            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Looks only at the SQLite file's read-only attribute. For an Access instance that name is
        /// null, File.Exists returns false, and so does this method.
        /// </summary>
        public bool GetReadOnly()
        {
            if (File.Exists(_db_sqlitefilename))
            {
                FileAttributes attributes = File.GetAttributes(_db_sqlitefilename);

                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    return true;
                }
            }

            return false;


        }

        public bool IsSQLite
        {
            get { return _is_sqlite; }
        }

        public bool IsOnSave
        {
            get { return _is_On_Save; }
            set { _is_On_Save = value; }
        }




    }
}
