/*
 * Builds a standards database on top of schema.sql and checks how the hole-standard tree, the
 * sortable size-table editor and the typed recordsets read and write it. NewStandards adds STD_
 * category, type, hole and size tables and three standards: two with HasHoles set and one without,
 * so the tree's filtering shows. Each test writes through one object and reads back through a
 * fresh one, so only what reached the database is checked.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class HoleStandardTests
    {
        /// <summary>
        /// A standard's STD_ tables, in the columns schema.sql names, under two standards with
        /// holes and one without; a standard's hole items would need the App (HwHoleItem reads the
        /// settings), so STD_Holes stays empty here and no hole type is built.
        /// </summary>
        private static DbDatabase NewStandards()
        {
            DbDatabase db = DbDatabaseTests.NewDatabase(true);
            string err = "";
            // All statements go in one ExecuteSQL call joined by semicolons, so the wrapper runs
            // them as one batch; the inserts into standards rely on that table coming from
            // schema.sql.
            Assert.True(db.ExecuteSQL(
                "create table [STD_Categories] ([name] text, [TypeID] text, [Protected] boolean);" +
                "create table [STD_Types] ([ID] text, [name] text, [CategoryID] text, [HasHoles] boolean, [Protected] boolean);" +
                "create table [STD_Holes] ([ID] text, [name] text, [Title] text, [ValidHoleTypes] integer, [DataTable] text, [DataTableSortField] text," +
                " [SWConst_Enum_Value] integer, [PartNumberID] text, [Enabled] boolean, [HasHoles] boolean, [StackComponent] boolean," +
                " [ConfigurationTable] text, [Filename] text, [Protected] boolean);" +
                "create table [STD_Sizes] ([key] integer primary key, [enabled] boolean, [SIZE] text);" +
                "insert into standards ([name], [enabled], [OrderId], [TableNamePrefix], [CategoryID], [TypeID], [HasHoles], [ScrewClearancesTable]) values ('Second', 1, 2, 'STD_', 'STD_Categories', 'STD_Types', 1, 'std_ScrewClearances');" +
                "insert into standards ([name], [enabled], [OrderId], [TableNamePrefix], [HasHoles]) values ('First', 0, 1, 'USER0_STD_', 1);" +
                "insert into standards ([name], [enabled], [OrderId], [HasHoles]) values ('NoHoles', 1, 0, 0);" +
                "insert into STD_Categories values ('Holes', 'STD_Holes', 1);" +
                "insert into STD_Types values ('T1', 'Counterbores', 'STD_Holes', 1, 1);", ref err), err);
            return db;
        }

        [Fact]
        public void TreeListsStandardsWithHolesAndSavesTheirEnabledFlag()
        {
            DbDatabase db = NewStandards();
            HwTopNode top = new HwTopNode(db);
            // The standards node is the top node's first child.
            HwStandards stds = (HwStandards)top.Children[0];
            // Only the two standards with HasHoles set are listed; NoHoles is left out.
            Assert.Equal(2, stds.Children.Count);
            HwStandard first = (HwStandard)stds.Children[0];
            HwStandard second = (HwStandard)stds.Children[1];
            Assert.Equal("First", first.Name);
            Assert.False(first.Enabled);
            Assert.Equal("STD_", second.StandardPrefix);
            // The stored name comes back in upper case: std_ScrewClearances becomes
            // STD_SCREWCLEARANCES.
            Assert.Equal("STD_SCREWCLEARANCES", second.ScrewClearanceTable());
            Assert.True(second.Enabled);
            // Second names a category and a type table, but STD_Holes has no rows, so it has no
            // children and no configurable items.
            Assert.Empty(second.Children);
            Assert.Empty(second.ConfigurableItems);
            // With STD_ and USER0_STD_ already taken, the next free prefix expected is USER1_.
            Assert.Equal("USER1_", stds.GetNewStandardPrefix());

            Assert.False(top.NeedsSave);
            second.Enabled = false;
            // Setting Enabled marks the standard dirty, and the top node reports NeedsSave through
            // it.
            Assert.True(second.IsDirty);
            Assert.True(top.NeedsSave);
            string err = "";
            Assert.True(top.Save(ref err), err);
            // A successful Save clears the dirty flag.
            Assert.False(second.IsDirty);

            // A new HwTopNode re-reads the database, so the flag is checked as stored, not as held
            // in memory.
            stds = (HwStandards)new HwTopNode(db).Children[0];
            Assert.False(stds.Children[1].Enabled);
        }

        [Fact]
        public void SizeTableRowsAreDisabledAddedDeletedAndSaved()
        {
            DbDatabase db = NewStandards();
            string err = "";
            // Sizes are stored as text '10', '2' and '3', which a text sort would order with '10'
            // first.
            Assert.True(db.ExecuteSQL("insert into STD_Sizes ([enabled], [SIZE]) values (1, '10'); insert into STD_Sizes ([enabled], [SIZE]) values (1, '2'); insert into STD_Sizes ([enabled], [SIZE]) values (1, '3')", ref err), err);

            // Sorting by val(SIZE) orders them as numbers, giving 2, 3, 10.
            HwDataTable sizes = new HwDataTable("STD_Sizes", "val(SIZE)", db);
            DataTable dt = sizes.DataTable;
            Assert.Equal(new[] { "2", "3", "10" }, new[] { dt.Rows[0]["SIZE"], dt.Rows[1]["SIZE"], dt.Rows[2]["SIZE"] });
            // The column is written as Enabled here and read back as enabled; DataTable column
            // lookup falls back to ignoring case when no exact match exists.
            dt.Rows[0]["Enabled"] = false;
            // Disabling the row for 2, deleting 3 and adding 4 means one Save must write an
            // update, a delete and an insert.
            dt.Rows[1].Delete();
            DataRow row = dt.NewRow();
            row["Enabled"] = true;
            row["SIZE"] = "4";
            dt.Rows.Add(row);
            Assert.True(sizes.Save());

            // A fresh load shows three rows in numeric order: 2 disabled, the new 4, then 10.
            dt = new HwDataTable("STD_Sizes", "val(SIZE)", db).DataTable;
            Assert.Equal(3, dt.Rows.Count);
            Assert.Equal("2", dt.Rows[0]["SIZE"]);
            Assert.False((bool)dt.Rows[0]["enabled"]);
            Assert.Equal("4", dt.Rows[1]["SIZE"]);
            Assert.Equal("10", dt.Rows[2]["SIZE"]);
            // A missing table gives a null DataTable rather than an exception.
            Assert.Null(new HwDataTable("missing", "SIZE", db).DataTable);
            // A sort column already in brackets is used as it is.
            Assert.Equal(3, new HwDataTable("STD_Sizes", "[SIZE]", db).DataTable.Rows.Count);
        }

        /// <summary>
        /// StandardCreator names the App in both its jobs, so it cannot run here; these are the
        /// recordset writes it makes when copying and deleting a standard.
        /// </summary>
        [Fact]
        public void RecordsetsWriteTheCopiedAndDeletedStandardRows()
        {
            DbDatabase db = NewStandards();
            string err = "";
            // One hole row for T1 is seeded so its copied form can be written and read back.
            Assert.True(db.ExecuteSQL("insert into STD_Holes ([ID], [name], [Filename], [PartNumberID], [Protected]) values ('T1', 'a', 'file', 'PN1', 1)", ref err), err);
            using (RsCategories rs = new RsCategories(db, "Select * from STD_Categories order by [name] "))
            {
                // Each recordset is positioned on its first matching row when constructed, so Edit
                // and the property reads apply to that row without a move.
                rs.Edit();
                // TypeID is read before it is set, so STD_Holes becomes USER0_STD_Holes, as
                // checked further down.
                rs.TypeID = "USER0_" + rs.TypeID;
                rs.Protected = false;
                Assert.True(rs.Update());
            }
            using (RsTypes rs = new RsTypes(db, "Select * from STD_Types where [CategoryID]='STD_Holes' order by [name]"))
            {
                rs.Edit();
                rs.ID = "USER0_" + rs.ID;
                rs.CategoryID = "USER0_" + rs.CategoryID;
                rs.Protected = false;
                Assert.True(rs.Update());
            }
            using (RsType rs = new RsType(db, "Select * from STD_Holes where [ID]='T1' order by [name] "))
            {
                rs.Edit();
                rs.ID = "USER0_T1";
                rs.Filename = "Copy_file.sldprt";
                rs.PartNumberID = "";
                rs.Protected = false;
                Assert.True(rs.Update());
            }
            using (RsStandards rs = new RsStandards(db, "Select * from standards order by [name]"))
            {
                // AddNew followed by Update inserts a row; Protected is never set here and is
                // expected back as false.
                rs.AddNew();
                rs.Name = "Copy";
                rs.Enabled = true;
                rs.HasHoles = true;
                rs.TableNamePrefix = "USER0_STD_";
                rs.SwConstEnumValue = -1;
                Assert.True(rs.Update());
            }
            using (RsType rs = new RsType(db, "Select * from STD_Holes", true))
            {
                // Joining the fields with bars checks all four written values at once; the empty
                // part number ID shows as two bars together and Protected prints as False.
                Assert.Equal("USER0_T1|Copy_file.sldprt||False", rs.ID + "|" + rs.Filename + "|" + rs.PartNumberID + "|" + rs.Protected);
            }
            using (RsCategories rs = new RsCategories(db, "Select * from STD_Categories"))
            {
                Assert.Equal("USER0_STD_Holes", rs.TypeID);
            }
            using (RsStandards rs = new RsStandards(db, "Select * from standards where [name]='Copy'", true))
            {
                Assert.Equal(-1, rs.SwConstEnumValue);
                Assert.True(rs.HasHoles && rs.Enabled);
                Assert.False(rs.Protected);
            }
            // Copy has HasHoles set, so the tree now lists three standards.
            Assert.Equal(3, new HwTopNode(db).Children[0].Children.Count);

            using (RsStandards rs = new RsStandards(db, "Select * from standards where [name]='First'"))
            {
                // Delete followed by Update removes the row, leaving the tree with Copy and
                // Second.
                rs.Delete();
                Assert.True(rs.Update());
            }
            Assert.Equal("Copy|Second", string.Join("|", new HwTopNode(db).Children[0].Children.Select(s => s.Name)));
        }
    }
}
