/*
 * Exercises the SQLite-backed DbDatabase wrapper: opening a file, running plain and parameterised
 * SQL, checking whether tables exist, reading column definitions through AccessTableSchema, and
 * refusing writes to a read-only file. NewDatabase is shared with the other test classes, which
 * build their own tables on the open database it returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class DbDatabaseTests
    {
        /// <summary>
        /// An open database in a new temporary file, with the program's tables when bSchema is set.
        /// </summary>
        internal static DbDatabase NewDatabase(bool bSchema)
        {
            // A random name in the temp folder keeps each test on its own database.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sldedb");
            // The empty file is made first because Open fails with "does not exist" for a file
            // that is not there, as the end of OpensAndExecutes checks.
            File.WriteAllBytes(file, new byte[0]);
            DbDatabase db = new DbDatabase(file, true);
            string err = "";
            Assert.True(db.Open(false, ref err), err);
            if (bSchema)
            {
                // schema.sql is read from the test run's base directory, so it has to sit next to
                // the test assembly.
                string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
                Assert.True(db.ExecuteSQL(schema, ref err), err);
            }
            return db;
        }

        [Fact]
        public void OpensAndExecutes()
        {
            DbDatabase db = NewDatabase(false);
            string err = "";
            Assert.True(db.ExecuteSQL("create table t (id integer primary key, name text)", ref err), err);
            Assert.True(db.TableExists("t"));
            Assert.False(db.TableExists("missing"));
            // The value holds a single quote, so the row is only written if the parameter reaches
            // the table as data and not as statement text.
            Assert.True(db.ExecuteSQL("insert into t (name) values (@n)", new Dictionary<string, object> { { "@n", "a'b" } }, ref err), err);
            // A failing statement returns false and leaves its error text in err, which is
            // expected to name the missing table.
            Assert.False(db.ExecuteSQL("insert into missing values (1)", ref err));
            Assert.Contains("missing", err);
            db.Close();

            err = "";
            Assert.False(new DbDatabase(Path.Combine(Path.GetTempPath(), "none.sldedb"), true).Open(false, ref err));
            Assert.Contains("does not exist", err);
        }

        [Fact]
        public void TableSchemaReadsFieldDefinitions()
        {
            DbDatabase db = NewDatabase(false);
            string err = "";
            Assert.True(db.ExecuteSQL("create table [t] ([key] integer primary key, [n] integer, [enabled] boolean, [name] text, [OrderID] text)", ref err), err);
            List<FieldDefinition> fields = new AccessTableSchema(db, "t").Fields;

            Assert.Equal(new[] { "key", "n", "enabled", "name", "OrderID" }, fields.ConvertAll(f => f.ColumnName).ToArray());
            // OrderID is declared text yet expected as Integer, so the reported type does not
            // always follow the declared one.
            Assert.Equal(new[] { FieldType.Integer, FieldType.Integer, FieldType.Boolean, FieldType.Text, FieldType.Integer }, fields.ConvertAll(f => f.DataType).ToArray());
            Assert.True(fields[0].PrimaryKey);
            Assert.False(fields[1].PrimaryKey);
            // The text column reports a size of 255 although the create statement gives none.
            Assert.Equal(255, fields[3].FieldSize);
            // An unknown table yields an empty field list rather than an exception.
            Assert.Empty(new AccessTableSchema(db, "missing").Fields);
        }

        [Fact]
        public void ReadOnlyFileIsRefused()
        {
            DbDatabase db = NewDatabase(false);
            string err = "";
            Assert.True(db.ExecuteSQL("create table t (a text)", ref err), err);
            // The attribute is set after the database was opened, and GetReadOnly is still
            // expected to see it.
            File.SetAttributes(db.DbSQLiteConn.FileName, FileAttributes.ReadOnly);
            try
            {
                Assert.True(db.GetReadOnly());
                Assert.False(db.ExecuteSQL("insert into t values ('x')", ref err));
                Assert.Contains("read only", err);
                // A parameterised statement meets the same read-only refusal as a plain one.
                Assert.False(db.ExecuteSQL("insert into t values (@a)", new Dictionary<string, object> { { "@a", "x" } }, ref err));
            }
            finally
            {
                // Clearing the attribute in finally leaves the temporary file writable and
                // deletable even when an assertion fails.
                File.SetAttributes(db.DbSQLiteConn.FileName, FileAttributes.Normal);
            }
        }
    }
}
