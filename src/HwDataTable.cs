/*
 * Loads one database table into an ADO.NET DataTable and writes edited rows back, over either an
 * OleDb connection or a SQLite connection chosen by the database's IsSQLite flag. Initialize or
 * ReInitialize builds a select statement with an optional numeric sort and fills the table. For
 * OleDb they keep the adapter and command builder; for SQLite they keep the final SQL text. Save
 * reuses that state, so one of the two loaders must succeed before Save can write anything. The
 * DataTable property loads on first read.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace ToolboxConfiguration
{
   class HwDataTable
   {
      /// <summary>
      /// Connection source; its IsSQLite flag picks the adapter type in every load and save.
      /// </summary>
      private DbDatabase iDatabase = null;
      private string iTableName = null;
      /// <summary>
      /// Sort expression. The CDBL branch of the loaders rewrites this field in place, so later
      /// loads see the rewritten form.
      /// </summary>
      private string iOrderBy = null;
      /// <summary>
      /// Final SQL of the last SQLite load. Save builds a new SQLite adapter from this text; it
      /// stays null for OleDb.
      /// </summary>
      private string iSql = null;

      private DataTable iDataTable = null;
      /// <summary>
      /// Kept only for OleDb, so Save can build its update command from the same select statement.
      /// </summary>
      private OleDbDataAdapter iAdapter = null;
      private OleDbCommandBuilder iCmdBuilder = null;

      public HwDataTable(string sTableName, string sOrderBy, DbDatabase db)
      {
         iDatabase = db;
         iOrderBy = sOrderBy;
         iTableName = sTableName;
      }

      public string TableName
      {
         get
         {
            return iTableName;
         }
      }

      public DataTable DataTable
      {
         // Loads on first read. If loading fails this returns null and leaves the field null, so
         // the next read tries again.
         get
         {
            if ( iDataTable == null )
            {
               if (!Initialize())
               {
                  return null;
               }
            }
            return iDataTable;
         }
         // Replaces the table without loading it; Save then writes this table's changes through
         // the state left by the last load.
         set
         {
            iDataTable = value;
         }
      }

      /// <summary>
      /// Always creates a new DataTable, so references held to the old one no longer see reloads.
      /// Any exception, whether in building the query or filling the table, returns false and
      /// leaves DataTable null.
      /// </summary>
      public Boolean Initialize()
      {
         // Initialize the data table object.
         iDataTable = new DataTable(iTableName);

         try
         {
            // Every table read this way is expected to have an Enabled column; it comes first and
            // again through the star.
            string aSql = "Select [Enabled], * from [" + iTableName + "]";
            if (!string.IsNullOrEmpty(iOrderBy))
            {
               // A single sort key is cast to REAL so that numbers stored as text sort by value. A
               // key list with commas is appended unchanged.
               if (!iOrderBy.Contains(","))
               {
                  if (iOrderBy.StartsWith("val", true, System.Globalization.CultureInfo.CurrentCulture))
                  {
                     // Example: "val(SIZE)" becomes "SIZE", giving " order by CAST([SIZE] AS
                     // REAL)".
                     aSql += " order by CAST([" + localConvertOrderbyQuerytoSqlite(iOrderBy) + "] AS REAL)";
                  }
                  else if (iOrderBy.StartsWith("CDBL", true, System.Globalization.CultureInfo.CurrentCulture))
                  {
                     //simple function is to modify the querstring to use val in place of CDBL
                     iOrderBy = iOrderBy.ToLower();
                     // Example: "CDBL(Dia)" becomes "cdbl(dia)", then "val(dia)", which the helper
                     // reduces to "dia".
                     iOrderBy = iOrderBy.Replace("cdbl", "val");
                     aSql += " order by CAST([" + localConvertOrderbyQuerytoSqlite(iOrderBy) + "] AS REAL)";
                  }
                  else
                  {
                     // Keys without a function prefix, such as "thd_dia" or "SIZE", are cast after
                     // StringUtil.FormatFieldName formats them.
                     aSql += " order by CAST(" + StringUtil.FormatFieldName(iOrderBy) + " AS REAL)";
                  }
               }
               else
               {
                  aSql += " order by " + iOrderBy;
               }
            }

            if (iDatabase.IsSQLite)
            {
               // These replacements act on the whole statement text, not only the sort clause, and
               // are case-sensitive per spelling.
               aSql = aSql.Replace("cdbl", " ");
               aSql = aSql.Replace("val", " ");
               aSql = aSql.Replace("CDBL", " ");
               aSql = aSql.Replace("VAL", " ");
               aSql = aSql.Replace("cint", " ");
               aSql = aSql.Replace("CINT", " ");

               iSql = aSql;
               // The SQLite adapter and builder are local; only the SQL text survives for Save.
               System.Data.SQLite.SQLiteDataAdapter dbAdap = new System.Data.SQLite.SQLiteDataAdapter(aSql, iDatabase.DbSQLiteConn);
               System.Data.SQLite.SQLiteCommandBuilder dbCom = new System.Data.SQLite.SQLiteCommandBuilder(dbAdap);
               // Bracket quoting matches the bracketed names used in the select text.
               dbCom.QuotePrefix = "[";
               dbCom.QuoteSuffix = "]";
               int numberOfRecords = dbAdap.Fill(iDataTable);
               int n = 0;
               if (numberOfRecords > 0)
               {
                  n = iDataTable.Rows.Count;
               }
               dbAdap.Dispose();
            }
            else
            {
               // The OleDb adapter and builder are stored so Save can reuse them without
               // rebuilding.
               iAdapter = new OleDbDataAdapter(aSql, iDatabase.DbConn);
               iCmdBuilder = new OleDbCommandBuilder(iAdapter);
               iCmdBuilder.QuotePrefix = "[";
               iCmdBuilder.QuoteSuffix = "]";
               iAdapter.Fill(iDataTable);
            }            
         }
         catch (Exception)
         {
            iDataTable = null;
            return false;
         }
         return true;
      }

      /// <summary>
      /// Same query building as Initialize. It clears and refills the existing DataTable when one
      /// exists, so holders of that instance see the new rows. On failure it also sets the table to
      /// null.
      /// </summary>
      public Boolean ReInitialize()
      {
         // Initialize the data table object.
         if (iDataTable == null)
         {
            iDataTable = new DataTable(iTableName);
         }
         else
         {
            iDataTable.Clear();
         }

         try
         {
            string aSql = "Select [Enabled], * from [" + iTableName + "]";
            if (!string.IsNullOrEmpty(iOrderBy))
            {
               if (!iOrderBy.Contains(","))
               {
                  if (iOrderBy.StartsWith("val", true, System.Globalization.CultureInfo.CurrentCulture))
                  {
                     aSql += " order by CAST([" + localConvertOrderbyQuerytoSqlite(iOrderBy) + "] AS REAL)";
                  }
                  else if (iOrderBy.StartsWith("CDBL", true, System.Globalization.CultureInfo.CurrentCulture))
                  {
                     iOrderBy = iOrderBy.ToLower();
                     iOrderBy = iOrderBy.Replace("cdbl", "val");
                     aSql += " order by CAST([" + localConvertOrderbyQuerytoSqlite(iOrderBy) + "] AS REAL)";
                  }
                  else
                  {
                     aSql += " order by CAST(" + StringUtil.FormatFieldName(iOrderBy) + " AS REAL)";
                  }
               }
               else
               {
                  aSql += " order by " + iOrderBy;
               }
            }

            if (iDatabase.IsSQLite)
            {
               aSql = aSql.Replace("cdbl", " ");
               aSql = aSql.Replace("val", " ");
               aSql = aSql.Replace("CDBL", " ");
               aSql = aSql.Replace("VAL", " ");
               aSql = aSql.Replace("cint", " ");
               aSql = aSql.Replace("CINT", " ");

               iSql = aSql;
               System.Data.SQLite.SQLiteDataAdapter dbAdap = new System.Data.SQLite.SQLiteDataAdapter(aSql, iDatabase.DbSQLiteConn);
               System.Data.SQLite.SQLiteCommandBuilder dbCom = new System.Data.SQLite.SQLiteCommandBuilder(dbAdap);
               dbCom.QuotePrefix = "[";
               dbCom.QuoteSuffix = "]";
               int numberOfRecords = dbAdap.Fill(iDataTable);
               int n = 0;
               if (numberOfRecords > 0)
               {
                  n = iDataTable.Rows.Count;
               }
               dbAdap.Dispose();
            }
            else
            {
               iAdapter = new OleDbDataAdapter(aSql, iDatabase.DbConn);
               iCmdBuilder = new OleDbCommandBuilder(iAdapter);
               iCmdBuilder.QuotePrefix = "[";
               iCmdBuilder.QuoteSuffix = "]";
               iAdapter.Fill(iDataTable);
            }
         }
         catch (Exception)
         {
            iDataTable = null;
            return false;
         }
         return true;
      }

      /// <summary>
      /// Returns true with no database work when nothing is loaded or nothing has changed.
      /// Otherwise it sends only the changed rows, accepts them locally and reloads. Any exception
      /// returns false and keeps the pending changes.
      /// </summary>
      public Boolean Save()
      {
         if (iDataTable != null)
         {
            if (iDataTable.GetChanges() != null)
            {
               try
               {
                  if (iDatabase.IsSQLite)
                  {
                     System.Data.SQLite.SQLiteDataAdapter dbAdap = new System.Data.SQLite.SQLiteDataAdapter(iSql, iDatabase.DbSQLiteConn);
                     System.Data.SQLite.SQLiteCommandBuilder dbCom = new System.Data.SQLite.SQLiteCommandBuilder(dbAdap);
                     dbCom.QuotePrefix = "[";
                     dbCom.QuoteSuffix = "]";
                     // The SQLite path fills the current table from iSql again before it builds
                     // the update command from that select.
                     dbAdap.Fill(iDataTable);
                     dbAdap.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                     dbAdap.UpdateCommand = dbCom.GetUpdateCommand();
                     dbAdap.Update(iDataTable.GetChanges());
                     dbAdap.Dispose();
                  }
                  else
                  {
                     iAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                     iAdapter.UpdateCommand = iCmdBuilder.GetUpdateCommand();
                     iAdapter.Update(iDataTable.GetChanges());
                  }
                  iDataTable.AcceptChanges();
                  // Reloading after AcceptChanges replaces the rows with what the database now
                  // holds.
                  ReInitialize();
               }
               catch (Exception)
               {
                  return false;
               }
            }
         }
         return true;
      }

      /// <summary>
      /// Removes the "val" and "VAL" spellings and all parentheses, leaving the bare column name.
      /// Example: "VAL(Size)" becomes "Size".
      /// </summary>
      public string localConvertOrderbyQuerytoSqlite(string orderBy)
      {
         if (orderBy.Contains("val"))
         {
            orderBy = orderBy.Replace("val", "");
         }
         if (orderBy.Contains("VAL"))
         {
            orderBy = orderBy.Replace("VAL", "");
         }
         if (orderBy.Contains("("))
         {
            orderBy = orderBy.Replace("(", "");
         }
         if (orderBy.Contains(")"))
         {
            orderBy = orderBy.Replace(")", "");
         }
         return orderBy;
      }
   }
}
