using System.IO;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class DbDatabaseTests
    {
        [Fact]
        public void OpensAndExecutes()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sldedb");
            File.WriteAllBytes(file, new byte[0]);
            DbDatabase db = new DbDatabase(file, true);
            string err = "";
            Assert.True(db.Open(false, ref err), err);
            Assert.True(db.ExecuteSQL("create table t (id integer primary key, name text)", ref err), err);
            Assert.True(db.TableExists("t"));
            Assert.False(db.TableExists("missing"));
            db.Close();
        }
    }
}
