/*
 * Builds the sample Toolbox library the part and library tests use: a temporary folder holding a
 * browser tree, an SQLite database made from schema.sql, and two parts added through
 * ToolboxLibrary and saved. Each instance has its own folder and database, so tests can edit and
 * save freely. Open returns a fresh ToolboxLibrary over the same database and folder, which tests
 * use to read back what a save stored. Part data is given as DataSets: a name/value properties
 * table and, for the hex bolt, a config table, a part-number table and the tables the config
 * names.
 */
using System.Data;
using System.IO;
using sldtoolboxdata;
using Xunit;

// Mono can fail to load the program's methods when several test classes first reach them at once
// ("Method has zero rva"), so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToolboxConfiguration.Tests
{
    /// <summary>
    /// A sample library: browser\ansi\bolts holds hex.sldprt (a bolt with sizes M6, M8 and a
    /// disabled M10, lengths by size), cap.sldprt (a disabled part) and plain.sldprt (a file with
    /// no data); browser\din is empty. The database is made from schema.sql and the two parts are
    /// added and saved through the library.
    /// </summary>
    internal class TestLibrary
    {
        public string Folder;
        /// <summary>
        /// Db stays open for every library this instance opens.
        /// </summary>
        public DbDatabase Db;

        public TestLibrary()
        {
            Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string bolts = Path.Combine(Folder, "browser", "ansi", "bolts");
            Directory.CreateDirectory(bolts);
            Directory.CreateDirectory(Path.Combine(Folder, "browser", "din"));
            // plain.sldprt is placed straight in the tree and never added, so it loads as a file
            // with no data.
            File.WriteAllText(Path.Combine(bolts, "plain.sldprt"), "plain");
            // The database file sits in the root beside browser, so it is not part of the tree.
            string file = Path.Combine(Folder, "library.sldedb");
            File.WriteAllBytes(file, new byte[0]);
            Db = new DbDatabase(file, true);
            string err = "";
            Assert.True(Db.Open(false, ref err), err);
            // schema.sql is read relative to the current directory here, not the base directory as
            // in DbDatabaseTests.NewDatabase.
            Assert.True(Db.ExecuteSQL(File.ReadAllText("schema.sql"), ref err), err);
            ToolboxLibrary library = Open();
            ToolboxDirectory dir = library.GetDirectory(bolts);
            DataSet cap = new DataSet();
            // cap gets only a properties table, with TBOX_Enabled False.
            cap.Tables.Add(Properties("Cap Screw", "False", "CAP_SCREW"));
            Add(dir, "hex", HexBolt());
            Add(dir, "cap", cap);
            Assert.True(library.Save(null) == ErrorEnums.eOK, library.ErrorMessages);
        }

        private void Add(ToolboxDirectory dir, string name, DataSet data)
        {
            // The part file is written outside browser; after the save, LoadsTreeAndPartProperties
            // finds hex.sldprt under browser\ansi\bolts.
            string file = Path.Combine(Folder, name + ".sldprt");
            File.WriteAllText(file, name);
            ErrorEnums error = ErrorEnums.NoError;
            ToolboxFile part = ToolboxFile.CreateUserFile(file, ref error, dir);
            part.ItemDataSet = data;
            // The title, enabled flag and part number ID the tests expect, such as Hex Bolt and
            // HEX_BOLT, come from the properties table set just before.
            part.LoadMetaDataOnImport();
            // The part is attached to its directory by hand.
            part.Parent = dir;
            dir.Children.Add(part);
        }

        public string Browser
        {
            get { return Path.Combine(Folder, "browser"); }
        }

        public ToolboxLibrary Open()
        {
            return new ToolboxLibrary(Db, Browser, null);
        }

        public static ToolboxFile Hex(ToolboxLibrary library)
        {
            // The search covers only the library passed in, so pass a reopened library to read
            // saved state.
            return (ToolboxFile)library.LoadByPartNumberID("HEX_BOLT");
        }

        private static DataTable Properties(string title, string enabled, string id)
        {
            DataTable props = new DataTable("properties");
            props.Columns.Add("name", typeof(string));
            props.Columns.Add("value", typeof(string));
            props.Rows.Add("TBOX_Title", title);
            props.Rows.Add("TBOX_Enabled", enabled);
            props.Rows.Add("TBOX_PartNumberID", id);
            props.Rows.Add("TBOX_Standard", "ansi");
            // ToolboxLibraryTests expects the Bolt component type as
            // eSM_COMPONENT_BOLTS_AND_SCREWS.
            props.Rows.Add("TBOX_ComponentType", "Bolt");
            props.Rows.Add("TBOX_IsSmartFastener", "True");
            return props;
        }

        private static DataSet HexBolt()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Properties("Hex Bolt", "True", "HEX_BOLT"));
            DataTable config = ToolboxFile.NewConfigTable();
            ds.Tables.Add(config);
            // Size draws from Sizes and Length from Lengths; solved, each size pairs only with its
            // own lengths, so M6 gives 20 and 30 and M8 gives 40.
            config.Rows.Add(1, "Size", "STRING_COMBO", true, false, "Sizes", "[Size]", "D1@Sketch1", "", "", "", "", "1");
            config.Rows.Add(2, "Length", "STRING_COMBO", false, false, "Lengths", "[Length]", "D2@Boss", "[Size]", "", "", "", "2");
            // Comment is hidden with no expression; PartsPageTests sets it to [Size] with
            // CfgUpdater.
            config.Rows.Add(998, "Comment", "Hidden", false, false, "", "", "", "", "", "", "", "");
            // Configuration names are built from [Size]x[Length], giving M6x20 and the like.
            config.Rows.Add(999, "Configuration Name", "Edit", false, false, "", "[Size]x[Length]", "", "", "", "", "", "999");
            DataTable pn = PartNumbers.NewTable();
            ds.Tables.Add(pn);
            // Only M6x20 starts with a part number and description; the other configurations solve
            // with empty ones.
            pn.Rows.Add("M6>20", "M6x20", "HB-620", "Hex bolt M6x20", "", "");
            DataTable sizes = ds.Tables.Add("Sizes");
            sizes.Columns.Add("Enabled", typeof(bool));
            sizes.Columns.Add("Size", typeof(string));
            sizes.Columns.Add("Diameter", typeof(double));
            sizes.Rows.Add(true, "M6", 6.0);
            sizes.Rows.Add(true, "M8", 8.0);
            // M10 is disabled, so neither it nor its length 50 becomes a configuration.
            sizes.Rows.Add(false, "M10", 10.0);
            DataTable lengths = ds.Tables.Add("Lengths");
            lengths.Columns.Add("Enabled", typeof(bool));
            lengths.Columns.Add("Size", typeof(string));
            lengths.Columns.Add("Length", typeof(int));
            lengths.Rows.Add(true, "M6", 20);
            lengths.Rows.Add(true, "M6", 30);
            lengths.Rows.Add(true, "M8", 40);
            lengths.Rows.Add(true, "M10", 50);
            return ds;
        }
    }
}
