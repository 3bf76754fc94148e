/*
 * Tests ToolboxLibrary over the TestLibrary sample: loading the folder tree and part properties,
 * editing the tree (move, copy, rename, delete, new folder, user part) and saving it to disk and
 * database, failed saves, the text dump, and copying a part into another standard. Edits stay in
 * memory and reach the files only on Save; tests then reopen the library from the same database to
 * see what was stored.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using sldtoolboxdata;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class ToolboxLibraryTests
    {
        private static ToolboxDirectory Dir(ToolboxItemBase parent, string title)
        {
            // First throws when no child has that title, so a missing folder fails the test at
            // this lookup.
            return (ToolboxDirectory)parent.Children.First(c => c.Title == title);
        }

        [Fact]
        public void LoadsTreeAndPartProperties()
        {
            TestLibrary t = new TestLibrary();
            ToolboxLibrary library = t.Open();
            ToolboxDirectory root = library.ToolboxDirectory;
            // The root lists ansi and din; the database file beside browser does not show.
            Assert.Equal(new[] { "ansi", "din" }, root.Children.Select(c => c.Title));
            ToolboxDirectory bolts = Dir(Dir(root, "ansi"), "bolts");
            // Items are listed by title: plain has no data and takes its file name without
            // extension.
            Assert.Equal(new[] { "Cap Screw", "Hex Bolt", "plain" }, bolts.Children.Select(c => c.Title));
            // RelativePath is backslash-separated and taken from the browser folder.
            Assert.Equal(@"ansi\bolts", bolts.RelativePath);
            // GetDirectory returns the same node object already in the tree.
            Assert.Same(bolts, library.GetDirectory(Path.Combine(t.Browser, "ansi", "bolts")));

            ToolboxFile hex = TestLibrary.Hex(library);
            Assert.Same(bolts, hex.Parent);
            Assert.Equal(Path.Combine(t.Browser, "ansi", "bolts", "hex.sldprt"), hex.Filename);
            Assert.True(hex.Enabled && hex.IsSmartFastener && !hex.IsUserPart);
            Assert.Equal(ToolboxComponentType.eSM_COMPONENT_BOLTS_AND_SCREWS, hex.ComponentType);
            Assert.Equal("ansi", hex.GetProperty(ToolboxProperties.Standard));
            // The data set came back through the database with its table order and column types:
            // Grid_Item_Number as int, Enabled as bool.
            Assert.Equal(new[] { "properties", "config", "partnumbers", "Sizes", "Lengths" }, hex.ItemDataSet.Tables.Cast<System.Data.DataTable>().Select(x => x.TableName));
            Assert.Equal(typeof(int), hex.ItemDataSet.Tables["config"].Columns["Grid_Item_Number"].DataType);
            Assert.Equal(typeof(bool), hex.ItemDataSet.Tables["Sizes"].Columns["Enabled"].DataType);

            Assert.False(((ToolboxFile)library.LoadByPartNumberID("CAP_SCREW")).Enabled);
            // din holds no files and reports not enabled.
            Assert.True(bolts.HasEnabledFiles && bolts.HasSmartFastenersFiles && !Dir(root, "din").Enabled);
            // The lookup ignores case, so PLAIN.sldprt finds plain.sldprt; from the root it finds
            // the file only when the second argument is true.
            ToolboxFile plain = bolts.FindToolboxFileByFilename("PLAIN.sldprt", false);
            // A file with no data has an empty part number ID and still counts as enabled.
            Assert.Equal("", plain.PartNumberID);
            Assert.True(plain.Enabled);
            Assert.Same(plain, root.FindToolboxFileByFilename("plain.sldprt", true));
            Assert.Null(root.FindToolboxFileByFilename("plain.sldprt", false));
        }

        [Fact]
        public void EditsTheTreeAndSavesIt()
        {
            TestLibrary t = new TestLibrary();
            ToolboxLibrary library = t.Open();
            ToolboxDirectory root = library.ToolboxDirectory;
            ToolboxDirectory ansi = Dir(root, "ansi");
            ToolboxDirectory din = Dir(root, "din");
            ToolboxDirectory bolts = Dir(ansi, "bolts");
            ToolboxFile hex = TestLibrary.Hex(library);
            ToolboxFile cap = (ToolboxFile)library.LoadByPartNumberID("CAP_SCREW");

            Assert.Equal(0, library.DirtyFileCount);
            // Pasting with true moves hex into din; pasting cap onto itself with false makes a
            // copy beside it.
            din.PasteItem(hex, "", true);
            hex.Title = "Hexagon Bolt";
            cap.PasteItem(cap, "", false);
            // root.HasChild(hex) holds though hex is two levels down, so HasChild searches below
            // direct children.
            Assert.True(din.HasAnyMoveItems() && root.HasChild(hex) && !din.HasChild(cap));
            ToolboxFile capCopy = (ToolboxFile)bolts.Children.Last();
            // The copy gets numbered names: cap.sldprt becomes cap (2).sldprt and CAP_SCREW
            // becomes CAP_SCREW_2.
            Assert.Equal("cap (2).sldprt", capCopy.ShortFilename);
            Assert.Equal("CAP_SCREW_2", capCopy.PartNumberID);

            bolts.Title = "screws";
            ToolboxFile plain = bolts.FindToolboxFileByFilename("plain.sldprt", false);
            // Deletion takes both steps: recording the item on the root so Save removes its file,
            // then taking it out of the tree.
            root.Root.AddDeletedToolboxItem(plain);
            bolts.RemoveChild(plain);
            // FullPath is joined to the name directly, and the folder is created as din\New
            // Folder, so FullPath ends with a separator.
            ToolboxDirectory newDir = new ToolboxDirectory(din.FullPath + "New Folder", din);
            din.AddChild(newDir);
            string outside = Path.Combine(t.Folder, "user.sldprt");
            File.WriteAllText(outside, "user");
            ErrorEnums error = ErrorEnums.NoError;
            // Loading an outside file through a bare ToolboxFile reports an error; CreateUserFile
            // is what adds it.
            Assert.NotEqual(ErrorEnums.NoError, new ToolboxFile().Load(outside));
            ToolboxFile user = ToolboxFile.CreateUserFile(outside, ref error, newDir);
            user.Parent = newDir;
            newDir.Children.Add(user);
            // The file is still on disk before Save, since removal waits for it.
            Assert.True(File.Exists(Path.Combine(t.Browser, "ansi", "bolts", "plain.sldprt")));

            Assert.True(library.Save(null) == ErrorEnums.eOK, library.ErrorMessages);
            Assert.Equal(0, library.DirtyFileCount);
            Assert.True(File.Exists(Path.Combine(t.Browser, "din", "hex.sldprt")));
            Assert.True(File.Exists(Path.Combine(t.Browser, "ansi", "screws", "cap (2).sldprt")));
            Assert.False(File.Exists(Path.Combine(t.Browser, "ansi", "screws", "plain.sldprt")));
            // Renaming bolts to screws renames the folder on disk, and the copied and remaining
            // files move with it.
            Assert.False(Directory.Exists(Path.Combine(t.Browser, "ansi", "bolts")));
            Assert.True(File.Exists(Path.Combine(t.Browser, "din", "New Folder", "user.sldprt")));

            ToolboxLibrary reloaded = t.Open();
            Assert.Equal(Path.Combine(t.Browser, "din", "hex.sldprt"), TestLibrary.Hex(reloaded).Filename);
            Assert.Equal("Hexagon Bolt", TestLibrary.Hex(reloaded).Title);
            Assert.Equal("Cap Screw", ((ToolboxFile)reloaded.LoadByPartNumberID("CAP_SCREW_2")).Title);
            // The pattern gives null if the lookup is not a ToolboxFile, failing the assertion
            // instead of throwing.
            Assert.Equal(@"ansi\screws\cap.sldprt", reloaded.LoadByPartNumberID("CAP_SCREW") is ToolboxFile c ? c.RelativePath : null);
            ToolboxFile userPart = (ToolboxFile)reloaded.LoadByPartNumberID("user");
            Assert.True(userPart.IsUserPart);
            Assert.Equal("user", userPart.Title);
            // The data editor takes the first table for config.
            Assert.Equal("config", userPart.ItemDataSet.Tables[0].TableName);
        }

        [Fact]
        public void SaveFailsWhenCancelledOrWhenAnItemCannotBeWritten()
        {
            TestLibrary t = new TestLibrary();
            ToolboxLibrary library = t.Open();
            Dir(library.ToolboxDirectory, "din").Title = "iso";
            int steps = library.DirtyFileCount;
            BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            // Cancelling before Save sets CancellationPending, so the save fails at once.
            worker.CancelAsync();
            Assert.Equal(ErrorEnums.eSaveFailed, library.Save(worker));
            // The dirty count is unchanged, so nothing was written.
            Assert.Equal(steps, library.DirtyFileCount);

            // Removing din on disk makes the pending rename to iso fail.
            Directory.Delete(Path.Combine(t.Browser, "din"));
            Assert.Equal(ErrorEnums.eSaveFailed, library.Save(null));
            // Each error message starts with the item's title and a colon.
            Assert.StartsWith("iso: ", library.ErrorMessages);
        }

        [Fact]
        public void DumpsOneLinePerItem()
        {
            ToolboxLibrary library = new TestLibrary().Open();
            StringWriter writer = new StringWriter();
            // Dump writes one line per item: folders end with a backslash, files give title, file
            // name, part number ID and enabled state separated by tabs, and each level indents two
            // spaces.
            Dir(library.ToolboxDirectory, "ansi").Dump(writer);
            Assert.Equal(new[]
            {
                "ansi\\",
                "  bolts\\",
                "    Cap Screw\tcap.sldprt\tCAP_SCREW\tdisabled",
                "    Hex Bolt\thex.sldprt\tHEX_BOLT\tenabled",
                "    plain\tplain.sldprt\t\tenabled",
            }, writer.ToString().TrimEnd().Split(new[] { writer.NewLine }, System.StringSplitOptions.None));
        }

        [Fact]
        public void CopiesAPartIntoAnotherStandard()
        {
            TestLibrary t = new TestLibrary();
            ToolboxLibrary library = t.Open();
            string newId = null;
            // The copy gets a numbered ID, HEX_BOLT_2.
            library.CopyFileTo("HEX_BOLT", "ansi", "iso", ref newId);
            Assert.Equal("HEX_BOLT_2", newId);
            library.CopyFileTo("MISSING", "ansi", "iso", ref newId);
            // An unknown ID sets newId to an empty string.
            Assert.Equal("", newId);
            Assert.True(library.Save(null) == ErrorEnums.eOK, library.ErrorMessages);

            // The copy lands under the same relative folder in the new standard with a numbered
            // file name, and the original stays in place.
            Assert.True(File.Exists(Path.Combine(t.Browser, "iso", "bolts", "hex (2).sldprt")));
            Assert.True(File.Exists(Path.Combine(t.Browser, "ansi", "bolts", "hex.sldprt")));
            ToolboxFile copy = (ToolboxFile)t.Open().LoadByPartNumberID("HEX_BOLT_2");
            Assert.Equal("iso", copy.GetProperty(ToolboxProperties.Standard));
            Assert.Equal(@"iso\bolts\hex (2).sldprt", copy.RelativePath);
            // All three size rows are copied, the disabled M10 included.
            Assert.Equal(3, copy.ItemDataSet.Tables["Sizes"].Rows.Count);
        }
    }
}
