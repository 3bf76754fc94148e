using System.Data;
using System.Linq;
using sldtoolboxdata;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class PartsPageTests
    {
        [Fact]
        public void GridEditsAreKeptWhenTheSolvedTableGoesAndAreSaved()
        {
            TestLibrary t = new TestLibrary();
            ToolboxLibrary library = t.Open();
            ToolboxFile hex = TestLibrary.Hex(library);
            hex.Solver.SolveAllConfigs(null, null);
            // What the grid's edit and the page's GridDataChanged handler do.
            hex.Solver.SolveTable.Rows[1]["Part Number"] = "HB-630";
            hex.PartNumbers.Dirty = true;
            Assert.Equal(1, library.DirtyFileCount);
            // The tree selection leaves the part.
            hex.Solver.DisposeSolveTable();

            hex.Solver.SolveAllConfigs(null, null);
            hex.Solver.SolveTable.Rows[2]["Description"] = "Hex bolt M8x40";
            hex.PartNumbers.Dirty = true;
            // An expression set afterwards solves the part anew.
            new CfgUpdater(hex, "[Size]", true, StandardPropertyType.Comment).Apply();
            Assert.True(library.Save(null) == ErrorEnums.eOK, library.ErrorMessages);

            ToolboxFile reloaded = TestLibrary.Hex(t.Open());
            reloaded.Solver.SolveAllConfigs(null, null);
            DataTable solved = reloaded.Solver.SolveTable;
            Assert.Equal(new object[] { "HB-620", "HB-630", "" }, solved.Rows.Cast<DataRow>().Select(r => r["Part Number"]));
            Assert.Equal("Hex bolt M8x40", solved.Rows[2]["Description"]);
            Assert.Equal("M8", solved.Rows[2]["Comment"]);
        }

        [Fact]
        public void ApplyingOrRemovingACustomPropertySolvesThePartAgain()
        {
            ToolboxLibrary library = new TestLibrary().Open();
            CustomPropertyDefinition finish = new CustomPropertyDefinition();
            finish.Name = "Finish";
            library.ToolboxDirectory.Root.AddUnappliedCustomProperty(null, finish);
            ToolboxFile hex = TestLibrary.Hex(library);
            int nAsked = 0;
            hex.OnToolboxFileDataChanged += b => nAsked += b ? 1 : 0;

            hex.CustomProperties.Single().TriStateApplied = true;
            Assert.Equal(1, nAsked);
            hex.Solver.SolveAllConfigs(null, null);
            Assert.True(hex.Solver.SolveTable.Columns.Contains("Finish"));

            library.ToolboxDirectory.Root.DeleteCustomProperty(finish);
            Assert.Equal(2, nAsked);
            hex.Solver.SolveAllConfigs(null, null);
            Assert.False(hex.Solver.SolveTable.Columns.Contains("Finish"));
        }

        [Fact]
        public void ReadsNumbersWithPointOrComma()
        {
            Assert.Equal(2.5, NumberUtil.ConverToDouble("2,5"));
            Assert.Equal(12.0, NumberUtil.ConverToDouble("12"));
            Assert.Equal(0.0, NumberUtil.ConverToDouble("M6"));
        }
    }
}
