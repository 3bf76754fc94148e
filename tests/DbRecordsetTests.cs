using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class DbRecordsetTests
    {
        [Fact]
        public void WalksAddsEditsAndDeletesRowsOfATableWithoutKey()
        {
            DbDatabase db = DbDatabaseTests.NewDatabase(false);
            string err = "";
            Assert.True(db.ExecuteSQL("create table [t] ([name] text, [n] integer, [flag] boolean); insert into t values ('a', 1, 1); insert into t values ('a', 1, 1); insert into t values ('b', null, 0)", ref err), err);

            using (DbRecordset rs = new DbRecordset(db))
            {
                Assert.True(rs.Open("Select * from [t] order by [name]", false));
                Assert.Equal("a", rs.GetFieldValue("name"));
                Assert.Equal("True", rs.GetFieldValue("flag"));
                rs.MoveNext();
                rs.Edit();
                rs.SetFieldValue("n", 5L);
                Assert.True(rs.Update());
                rs.MoveNext();
                Assert.Equal("", rs.GetFieldValue("n"));
                Assert.Equal(0L, rs.GetFieldValueLong("n"));
                rs.Delete();
                Assert.True(rs.Update());
                rs.MoveNext();
                Assert.True(rs.IsEOF());
                rs.AddNew();
                rs.SetFieldValue("name", "c");
                Assert.True(rs.Update());
                // Update needs an Edit, AddNew or Delete first.
                Assert.False(rs.Update());
            }

            using (DbRecordset rs = new DbRecordset(db))
            {
                Assert.True(rs.Open("Select * from t order by [name], [n]", true));
                string rows = "";
                while (!rs.IsEOF())
                {
                    rows += rs.GetFieldValue("name") + rs.GetFieldValue("n") + ";";
                    rs.MoveNext();
                }
                Assert.Equal("a1;a5;c;", rows);
                rs.MoveNext();
                Assert.True(rs.IsEOF());
                rs.Edit();
                Assert.False(rs.Update());
            }

            using (DbRecordset rs = new DbRecordset(db))
            {
                Assert.False(rs.Open("Select * from missing", true));
                Assert.True(rs.IsEOF());
            }
        }
    }
}
