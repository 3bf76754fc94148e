/*
 * Tests that a data table template's column list keeps one blank trailing row: naming that row
 * appends another, and clearing a header keeps its row until AddEmptyValue is switched off.
 */
using System.Linq;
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
            // Naming the blank row at index 0 appended a new blank one, so index 1 exists here.
            table.FieldDefs[1].HeaderName = "Length";
            Assert.Equal(new[] { "Size", "Length", "" }, table.FieldDefs.Select(d => d.HeaderName));
            Assert.Equal("System.String", table.FieldDefs[2].ColDataType);

            table.FieldDefs[0].HeaderName = "";
            Assert.Equal(3, table.FieldDefs.Count);
            // Turning AddEmptyValue off drops every blank row; turning it back on appends one.
            table.AddEmptyValue = false;
            Assert.Equal(new[] { "Length" }, table.FieldDefs.Select(d => d.HeaderName));
            table.AddEmptyValue = true;
            Assert.Equal(new[] { "Length", "" }, table.FieldDefs.Select(d => d.HeaderName));
        }
    }
}
