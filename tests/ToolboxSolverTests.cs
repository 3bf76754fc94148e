/*
 * Tests the configuration solver and the editing of toolbox data, using xUnit facts that mostly
 * open a fresh library through TestLibrary and take its part with TestLibrary.Hex. Most facts
 * change the part's ItemDataSet, custom properties or expressions, then call SolveAllConfigs and
 * read SolveTable through Column. Facts that check saving call Save, then Open again on the same
 * TestLibrary to see what was stored. Order matters inside each fact: an edit must come before the
 * solve or check that is meant to see it.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using sldtoolboxdata;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class ToolboxSolverTests
    {
        /// <summary>
        /// Reads one column of SolveTable as strings in row order, so it only sees what the latest
        /// solve produced.
        /// </summary>
        private static List<string> Column(ToolboxFile file, string column)
        {
            return file.Solver.SolveTable.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToList();
        }

        [Fact]
        public void SolvesOneRowPerConfiguration()
        {
            ToolboxFile hex = TestLibrary.Hex(new TestLibrary().Open());
            List<ToolboxSolve> solves = new List<ToolboxSolve>();
            // The callback collects each ToolboxSolve, and the checks below take solves[0] to be
            // the M6x20 row.
            Assert.Equal(ErrorEnums.NoError, hex.Solver.SolveAllConfigs(null, s => solves.Add(s)));
            Assert.Equal(new[] { "M6x20", "M6x30", "M8x40" }, Column(hex, "Configuration Name"));
            // Only the first configuration has a part number in the test data, so the other two
            // read back empty.
            Assert.Equal(new[] { "HB-620", "", "" }, Column(hex, "Part Number"));
            Assert.Equal(new[] { "M6", "M6", "M8" }, Column(hex, "Size"));
            Assert.Equal(3, hex.Solver.SolveTableCount);
            // The Configuration Name rule is found by its name and must carry RuleId 999.
            Assert.Equal(999, hex.Solver.RulesList.FindByName("Configuration Name").RuleId);

            ToolboxSolve first = solves[0];
            Assert.Equal("M6x20", first.ConfigElements.ConfigName);
            // GridValues has the same form as the ConfigKey values in the partnumbers table, which
            // the purge fact checks.
            Assert.Equal("M6>20", first.GridValues);
            Assert.Equal("HB-620", first.PartNumber.PartNumberValue);
            // Element 1 is the D2@Boss dimension, which is 20 for M6x20.
            IConfigElement length = first.ConfigElements.GetElement(1);
            Assert.Equal(ModelFeatureType.Dimension, length.FeatureType);
            Assert.Equal("D2@Boss", length.FeatureName);
            Assert.Equal("20", length.FeatureValue);

            // The first config row now points at a table that does not exist, and the solver is
            // reset so that the check sees the change.
            hex.ItemDataSet.Tables["config"].Rows[0]["AltDataSource"] = "Missing";
            hex.ResetSolver();
            // The check fails and puts the missing table's name into ErrorMessage.
            Assert.NotEqual(ErrorEnums.SOLVE_NO_ERROR, hex.Solver.checkNewDataConfigs(null, null));
            Assert.Equal("Table Missing does not exist", hex.Solver.ErrorMessage);
        }

        [Fact]
        public void FolderExpressionReachesItsParts()
        {
            ToolboxLibrary library = new TestLibrary().Open();
            ToolboxFile hex = TestLibrary.Hex(library);
            ToolboxDirectory bolts = hex.Parent;
            // A folder expression with the flag set gives every part below it a part number: with
            // Standard ansi, row M6x20 becomes ansi-M6-20.
            new CfgUpdater(bolts, "[Standard]-[Size]-[Length]", true, StandardPropertyType.PartNumber).Apply();
            Assert.True(bolts.getStandardPropertyInstance(StandardPropertyType.PartNumber).CfgTriStateEnabled);
            hex.Solver.SolveAllConfigs(null, null);
            Assert.Equal(new[] { "ansi-M6-20", "ansi-M6-30", "ansi-M8-40" }, Column(hex, "Part Number"));

            // Clearing the expression from the part with false sets the folder's tri-state back to
            // null, and the part falls back to its own HB-620.
            new CfgUpdater(hex, null, false, StandardPropertyType.PartNumber).Apply();
            Assert.Null(bolts.getStandardPropertyInstance(StandardPropertyType.PartNumber).CfgTriStateEnabled);
            hex.Solver.SolveAllConfigs(null, null);
            Assert.Equal("HB-620", Column(hex, "Part Number")[0]);

            // After resetExpression, each call appends its argument: plain text is added as it is,
            // a field name such as size becomes [Size], and null returns the current string.
            hex.resetExpression();
            hex.GetExpressionStringValue("Bolt ");
            Assert.Equal("Bolt [Size]", hex.GetExpressionStringValue("size"));
            // Evaluate fills in Size, so the expression Bolt [Size] gives Bolt M6.
            Assert.Equal("Bolt M6", hex.Evaluate(hex.GetExpressionStringValue(null)));
            bolts.resetExpression();
            // On the folder, PartName maps to the field [Part Name].
            Assert.Equal("[Part Name]", bolts.GetExpressionStringValue("PartName"));
        }

        [Fact]
        public void ChecksConfigurationNamesAndPartNumbers()
        {
            ToolboxFile hex = TestLibrary.Hex(new TestLibrary().Open());
            SolveErrors errors = new SolveErrors(hex);
            // The data as loaded has no duplicate names and no duplicate part numbers, so both
            // checks return false.
            Assert.False(hex.Solver.checkConfigName(hex, errors) || hex.checkPartNunmbers(errors));

            // Building the name from [Size] alone makes two configurations share a name, and the
            // fixed expression HB gives every row the same part number.
            hex.ItemDataSet.Tables["config"].Rows[3]["ValueList"] = "[Size]";
            new CfgUpdater(hex, "HB", true, StandardPropertyType.PartNumber).Apply();
            hex.Solver.SolveAllConfigs(null, null);
            Assert.True(hex.Solver.checkConfigName(hex, errors));
            Assert.True(hex.checkPartNunmbers(errors));
            // The errors list one DuplicateConfig for the shared name and two DuplicatePartName
            // entries for the three rows that all have HB.
            Assert.Equal(new[] { DataErrorType_e.DuplicateConfig, DataErrorType_e.DuplicatePartName, DataErrorType_e.DuplicatePartName },
                errors.DataError.Select(e => e.DataErrorType).ToArray());

            // A slash in the name template makes a configuration name invalid, and a new
            // SolveErrors keeps the earlier errors out of this check.
            hex.ItemDataSet.Tables["config"].Rows[3]["ValueList"] = "[Size]/[Length]";
            hex.ResetSolver();
            hex.Solver.SolveAllConfigs(null, null);
            SolveErrors invalid = new SolveErrors(hex);
            Assert.True(hex.Solver.checkConfigName(hex, invalid));
            Assert.Equal(DataErrorType_e.InvalidConfig, invalid.getError(0).DataErrorType);
        }

        [Fact]
        public void AppliedCustomPropertyIsSavedAndReadBack()
        {
            TestLibrary t = new TestLibrary();
            ToolboxLibrary library = t.Open();
            RootToolboxDirectory root = library.ToolboxDirectory.Root;
            CustomPropertyDefinition finish = new CustomPropertyDefinition();
            finish.Name = "Finish";
            finish.NewCfgPerValue = true;
            finish.AddEmptyValue = true;
            // IsValid fails while no value has been filled in.
            Assert.Equal(ErrorEnums.errNoCustomPropertyValuesPath, finish.IsValid());
            // Each value filled in is followed by an empty one.
            finish.Values[0].Value = "Plain";
            finish.Values[1].Value = "Zinc";
            Assert.Equal("", finish.Values[2].Value);
            Assert.Equal(ErrorEnums.NO_ERROR, finish.IsValid());
            // With AddEmptyValue turned off, only Plain and Zinc are kept, and the reload below
            // confirms this.
            finish.AddEmptyValue = false;
            // The property is added at the root without being applied, and applying it on the part
            // raises OnToolboxFileDataChanged with true while the folder's tri-state stays null.
            root.AddUnappliedCustomProperty(null, finish);
            ToolboxFile hex = TestLibrary.Hex(library);
            bool bSolveAgain = false;
            hex.OnToolboxFileDataChanged += b => bSolveAgain = b;
            hex.CustomProperties.Single().TriStateApplied = true;
            Assert.True(bSolveAgain);
            Assert.Null(hex.Parent.CustomProperties.Single().TriStateApplied);
            Assert.True(library.Save(null) == ErrorEnums.eOK, library.ErrorMessages);

            ToolboxLibrary reloaded = t.Open();
            CustomPropertyApplication applied = TestLibrary.Hex(reloaded).CustomProperties.Single();
            Assert.Equal("Finish", applied.Name);
            Assert.True(applied.TriStateApplied);
            Assert.Equal(new[] { "Plain", "Zinc" }, applied.Definition.Values.Select(v => v.Value));
            Assert.Null(reloaded.ToolboxDirectory.CustomProperties.Single().TriStateApplied);
            ToolboxFile hexAgain = TestLibrary.Hex(reloaded);
            hexAgain.Solver.SolveAllConfigs(null, null);
            // NewCfgPerValue multiplies the rows: three configurations times two values gives six
            // rows, alternating Plain and Zinc.
            Assert.Equal(new[] { "Plain", "Zinc", "Plain", "Zinc", "Plain", "Zinc" }, Column(hexAgain, "Finish"));

            // A value turned off solves the part again and is saved, also after a purge has
            // cleared the root's flags.
            bSolveAgain = false;
            hexAgain.OnToolboxFileDataChanged += b => bSolveAgain = b;
            applied.Definition.Values[1].Enabled = false;
            Assert.True(bSolveAgain);
            // The dirty flags are cleared before saving, and the reload still shows the disabled
            // value.
            reloaded.ToolboxDirectory.Dirty = ToolboxDirtyFlags.None;
            Assert.True(reloaded.Save(null) == ErrorEnums.eOK, reloaded.ErrorMessages);
            Assert.Equal(new[] { true, false }, TestLibrary.Hex(t.Open()).CustomProperties.Single().Definition.Values.Select(v => v.Enabled));
            hexAgain.Solver.SolveAllConfigs(null, null);
            // With Zinc turned off, three configurations times one value gives three rows.
            Assert.Equal(new[] { "Plain", "Plain", "Plain" }, Column(hexAgain, "Finish"));

            // A renamed clone is passed back through UpdateCustomProperty, and after saving, the
            // applied property on the reloaded part is named Coating.
            CustomPropertyDefinition renamed = applied.Definition.Clone();
            renamed.Name = "Coating";
            hexAgain.UpdateCustomProperty(renamed, true);
            Assert.True(reloaded.Save(null) == ErrorEnums.eOK, reloaded.ErrorMessages);
            Assert.Equal("Coating", TestLibrary.Hex(t.Open()).CustomProperties.Single(c => c.TriStateApplied == true).Name);

            hexAgain.Solver.SolveAllConfigs(null, null);
            Assert.True(hexAgain.Solver.SolveTable.Columns.Contains("Coating"));
            // Deleting the definition at the root removes its column from the next solve.
            reloaded.ToolboxDirectory.Root.DeleteCustomProperty(renamed);
            hexAgain.Solver.SolveAllConfigs(null, null);
            Assert.False(hexAgain.Solver.SolveTable.Columns.Contains("Coating"));
        }

        [Fact]
        public void MaterialListGivesTheNamesOfTheMaterialFile()
        {
            // Writes a temporary material file with two material elements, and the collection must
            // yield their name attributes in document order.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(file, "<mstns:materialdb xmlns:mstns=\"http://example.org/materials\"><classification name=\"Steel\">"
                + "<material name=\"AISI 1020\" /><material name=\"Alloy Steel\" /></classification></mstns:materialdb>");
            Assert.Equal(new[] { "AISI 1020", "Alloy Steel" }, new SwMaterialsCollection(file, null));
            File.Delete(file);
            // Once the file is deleted, the collection is empty and no exception is thrown.
            Assert.Empty(new SwMaterialsCollection(file, null));
        }

        [Fact]
        public void RuleDependenciesNameTheirFields()
        {
            // Field names are taken both from bracketed tokens and from a semicolon-separated
            // list, and text with only spaces gives none.
            Assert.Equal(new[] { "Size", "Thread" }, new RuleDependencies("[Size] [Thread]").Select(d => d.FieldName));
            Assert.Equal(new[] { "Size", "Thread" }, new RuleDependencies("Size; Thread").Select(d => d.FieldName));
            Assert.Empty(new RuleDependencies(" "));
        }

        [Fact]
        public void DataTableItemEditsThePartsData()
        {
            ToolboxFile hex = TestLibrary.Hex(new TestLibrary().Open());
            // Single also checks that the part has exactly one size table.
            CfgItemDataTable sizes = hex.ConfigurableItems.OfType<CfgItemDataTable>().Single(c => c.DataTableType == DataTableType_e.Size);
            Assert.Equal(DataTableType_e.Size, sizes.DataTableType);
            Assert.Equal(3, sizes.DataTable.Rows.Count);
            bool regen = false;
            hex.OnToolboxFileDataChanged += b => regen = b;
            // The edit is written through to the part's Sizes table and raises the data-changed
            // event with true, and the next solve drops M8x40.
            sizes.DataTable.Rows[1]["Enabled"] = false;
            Assert.True(regen);
            Assert.Equal(false, hex.ItemDataSet.Tables["Sizes"].Rows[1]["Enabled"]);
            hex.Solver.SolveAllConfigs(null, null);
            Assert.Equal(new[] { "M6x20", "M6x30" }, Column(hex, "Configuration Name"));
        }

        [Fact]
        public void PurgeRemovesTheDataOfDisabledRows()
        {
            TestLibrary t = new TestLibrary();
            ToolboxLibrary library = t.Open();
            ToolboxFile hex = TestLibrary.Hex(library);
            // The added row names a configuration the solve does not produce, so GetConfigInfo
            // returns true and lists M10x50 as data not yet purged.
            hex.ItemDataSet.Tables["partnumbers"].Rows.Add("M10>50", "M10x50", "HB-1050", "", "", "");
            List<string> notPurged = new List<string>();
            Assert.True(hex.GetConfigInfo(true, null, false, notPurged));
            Assert.Equal(new[] { "M10x50" }, notPurged);

            // After the purge the check returns false, and the saved tables keep two sizes and the
            // single key M6>20.
            hex.PurgeToolboxData(null, false);
            Assert.False(hex.GetConfigInfo(true, null, false, new List<string>()));
            Assert.True(library.Save(null) == ErrorEnums.eOK, library.ErrorMessages);
            DataSet data = TestLibrary.Hex(t.Open()).ItemDataSet;
            Assert.Equal(new[] { "M6", "M8" }, data.Tables["Sizes"].Rows.Cast<DataRow>().Select(r => r["Size"]));
            Assert.Equal(new[] { "M6>20" }, data.Tables["partnumbers"].Rows.Cast<DataRow>().Select(r => r["ConfigKey"]));
        }
    }
}
