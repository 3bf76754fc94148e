/*
 * Tests part-number editing on a solved part: edits in the solver's table survive its disposal and
 * a later re-solve, allowing custom configuration names leaves existing rows alone, and a part's
 * numbers export to an Excel sheet. Each test marks PartNumbers dirty by hand, saves the library
 * and checks the values after reopening it from the same database.
 */
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using sldtoolboxdata;
using Xunit;
using DataTable = System.Data.DataTable;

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
            // The enabled sizes M6 and M8 pair with their own lengths into three rows, M6x20,
            // M6x30 and M8x40; the disabled M10 and its length 50 give none.
            hex.Solver.SolveAllConfigs(null, null);
            // What the grid's edit and the page's GridDataChanged handler do.
            hex.Solver.SolveTable.Rows[1]["Part Number"] = "HB-630";
            hex.PartNumbers.Dirty = true;
            // Marking PartNumbers dirty is what makes the library count the part as one file to
            // save.
            Assert.Equal(1, library.DirtyFileCount);
            // The tree selection leaves the part.
            hex.Solver.DisposeSolveTable();

            // The table is solved again after disposal, and the HB-630 edit must still reach the
            // save below.
            hex.Solver.SolveAllConfigs(null, null);
            hex.Solver.SolveTable.Rows[2]["Description"] = "Hex bolt M8x40";
            hex.PartNumbers.Dirty = true;
            // An expression set afterwards solves the part anew.
            new CfgUpdater(hex, "[Size]", true, StandardPropertyType.Comment).Apply();
            // The save must carry both grid edits through the CfgUpdater re-solve, and also the
            // Comment values that [Size] now gives, such as M8 on the last row.
            Assert.True(library.Save(null) == ErrorEnums.eOK, library.ErrorMessages);

            ToolboxFile reloaded = TestLibrary.Hex(t.Open());
            reloaded.Solver.SolveAllConfigs(null, null);
            DataTable solved = reloaded.Solver.SolveTable;
            // Row 0 keeps the HB-620 stored by TestLibrary, and M8x40 still has no part number.
            Assert.Equal(new object[] { "HB-620", "HB-630", "" }, solved.Rows.Cast<DataRow>().Select(r => r["Part Number"]));
            Assert.Equal("Hex bolt M8x40", solved.Rows[2]["Description"]);
            Assert.Equal("M8", solved.Rows[2]["Comment"]);
        }

        [Fact]
        public void AUserPartKeepsThePartNumbersOfEachConfiguration()
        {
            TestLibrary t = new TestLibrary();
            ToolboxLibrary library = t.Open();
            ToolboxDirectory din = library.GetDirectory(Path.Combine(t.Browser, "din"));
            string outside = Path.Combine(t.Folder, "user.sldprt");
            File.WriteAllText(outside, "user");
            ErrorEnums error = ErrorEnums.NoError;
            ToolboxFile user = ToolboxFile.CreateUserFile(outside, ref error, din);
            // The new part is attached to din by hand, as TestLibrary.Add does.
            user.Parent = din;
            din.Children.Add(user);
            // An enabled row named Long gives the user part a second configuration, so the solved
            // table has two rows.
            user.ItemDataSet.Tables["Userlib_data"].Rows.Add(true, "Long");
            user.Solver.SolveAllConfigs(null, null);
            DataTable solved = user.Solver.SolveTable;
            solved.Rows[0]["Part Number"] = "PN-DEFAULT";
            solved.Rows[1]["Part Number"] = "PN-LONG";
            user.PartNumbers.Dirty = true;
            // Allowing custom names writes no name that stays, so the grid blanks no row.
            int changes = 0;
            // The handler counts every column change in the solved table, so any row that
            // SolveConfigurationNames rewrote would show.
            solved.ColumnChanged += (s, e) => changes++;
            user.AllowCustomConfigName = true;
            user.Solver.SolveConfigurationNames(true);
            Assert.Equal(0, changes);
            Assert.True(library.Save(null) == ErrorEnums.eOK, library.ErrorMessages);

            ToolboxFile reloaded = (ToolboxFile)t.Open().LoadByPartNumberID("user");
            reloaded.Solver.SolveAllConfigs(null, null);
            Assert.Equal(new object[] { "PN-DEFAULT", "PN-LONG" }, reloaded.Solver.SolveTable.Rows.Cast<DataRow>().Select(r => r["Part Number"]));
        }

        /// <summary>
        /// The import reads the same layout back; it names the App, so it cannot run here.
        /// </summary>
        [Fact]
        public void ExportsAPartsPartNumbersToASpreadsheet()
        {
            ToolboxFile hex = TestLibrary.Hex(new TestLibrary().Open());
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            string error = "";
            // Export drives Excel through interop, so this test needs Excel on the machine.
            Assert.True(new ExcelImportExport(file, null).Export(hex, ref error), error);

            Worksheet sheet = (Worksheet)new ApplicationClass().Workbooks.Open(file).Sheets[1];
            // Cell B2 holds the part number ID.
            Assert.Equal("HEX_BOLT", sheet.get_Range("B2", "B2").Value2);
            // Row 4 is the header: configuration name, the two sizing columns, then part number,
            // description and comment.
            Assert.Equal(new object[] { "Configuration Name", "Size", "Length", "Part Number", "Description", "Comment" },
                Enumerable.Range(1, 6).Select(c => ((Range)sheet.Cells[4, c]).Value2));
            // Data starts at row 6 with M6x20; M8x40 in A8 and an empty A9 show the three
            // configurations on consecutive rows with nothing after them.
            Assert.Equal(new object[] { "M6x20", "M6", "20", "HB-620", "Hex bolt M6x20" },
                Enumerable.Range(1, 5).Select(c => ((Range)sheet.Cells[6, c]).Value2));
            Assert.Equal("M8x40", sheet.get_Range("A8", "A8").Value2);
            Assert.Null(sheet.get_Range("A9", "A9").Value2);
        }
    }
}
