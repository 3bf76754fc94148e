using System.IO;
using System.Linq;
using sldtoolboxdata;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class DataTableEditorTests
    {
        [Fact]
        public void CreateTableColumnListKeepsOneBlankRow()
        {
            dataTableTemplate table = new dataTableTemplate();
            Assert.Single(table.FieldDefs);
            table.FieldDefs[0].HeaderName = "Size";
            table.FieldDefs[1].HeaderName = "Length";
            Assert.Equal(new[] { "Size", "Length", "" }, table.FieldDefs.Select(d => d.HeaderName));
            Assert.Equal("System.String", table.FieldDefs[2].ColDataType);

            table.FieldDefs[0].HeaderName = "";
            Assert.Equal(3, table.FieldDefs.Count);
            table.AddEmptyValue = false;
            Assert.Equal(new[] { "Length" }, table.FieldDefs.Select(d => d.HeaderName));
            table.AddEmptyValue = true;
            Assert.Equal(new[] { "Length", "" }, table.FieldDefs.Select(d => d.HeaderName));
        }

        [Fact]
        public void NewUserPartKeepsConfigAsFirstTable()
        {
            TestLibrary t = new TestLibrary();
            ToolboxLibrary library = t.Open();
            ToolboxDirectory bolts = TestLibrary.Hex(library).Parent;
            string file = Path.Combine(t.Folder, "pin.sldprt");
            File.WriteAllText(file, "pin");
            ErrorEnums error = ErrorEnums.NoError;
            ToolboxFile pin = ToolboxFile.CreateUserFile(file, ref error, bolts);
            pin.Parent = bolts;
            bolts.Children.Add(pin);
            Assert.Equal("config", pin.ItemDataSet.Tables[0].TableName);
            Assert.True(library.Save(null) == ErrorEnums.eOK, library.ErrorMessages);

            ToolboxFile saved = (ToolboxFile)t.Open().LoadByPartNumberID(pin.PartNumberID);
            Assert.Equal(new[] { "config", "properties", "Userlib_data", "partnumbers" },
                saved.ItemDataSet.Tables.Cast<System.Data.DataTable>().Select(x => x.TableName));
        }
    }
}
