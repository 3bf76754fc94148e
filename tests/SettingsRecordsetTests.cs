/*
 * Checks the two recordsets behind the toolbox settings: ToolboxSettingRS makes SW_ToolboxSettings
 * on first use and keeps a single row in it, and SFGenericsRS stores one tilde-delimited generic
 * setting per standard, cleared and rewritten as a whole. SFGenericSetting is checked for how it
 * splits and rebuilds that string.
 */
using sldtoolboxdata;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    /// <summary>
    /// ToolboxSettings.Load names the App, so the settings storage is tested through its
    /// recordsets.
    /// </summary>
    public class SettingsRecordsetTests
    {
        [Fact]
        public void DatabaseWideSettingsMakeTheirTableAndKeepOneRow()
        {
            DbDatabase db = DbDatabaseTests.NewDatabase(true);
            string err = "";
            // schema.sql does not make this table; the recordset's constructor does.
            Assert.False(db.TableExists("SW_ToolboxSettings"));
            using (ToolboxSettingRS rs = new ToolboxSettingRS(db))
            {
                Assert.True(db.TableExists("SW_ToolboxSettings"));
                // A new table starts with AllowDuplicatePN false.
                Assert.False(rs.m_lAllowDuplicatePN);
                rs.m_lAllowDuplicatePN = true;
                rs.m_szCopyPartFolder = "/tmp/parts";
                rs.m_szCreatePartMode = 2;
                Assert.True(rs.Save(ref err), err);
            }
            using (ToolboxSettingRS rs = new ToolboxSettingRS(db))
            {
                // A second recordset reads back what the first saved.
                Assert.True(rs.m_lAllowDuplicatePN);
                Assert.Equal("/tmp/parts", rs.m_szCopyPartFolder);
                rs.m_szCreatePartMode = 1;
                Assert.True(rs.Save(ref err), err);
            }

            using (DbRecordset rs = new DbRecordset(db))
            {
                rs.Open("Select * from SW_ToolboxSettings", true);
                // Reading the table directly shows one row holding the last mode, 1, so the second
                // Save updated the row rather than adding another.
                Assert.Equal(1L, rs.GetFieldValueLong("CreatePartMode"));
                rs.MoveNext();
                Assert.True(rs.IsEOF());
            }
        }

        [Fact]
        public void GenericSmartFastenersAreReplacedAsAWhole()
        {
            DbDatabase db = DbDatabaseTests.NewDatabase(true);
            SFGenericSetting setting = new SFGenericSetting("Unknown", "AI_CATEGORIES~AI_TYPE_BS~AI_BS_SHS~SHCSCREW_AI_BS_PN");
            // The string splits on '~', and its last part is the part number ID.
            Assert.Equal("SHCSCREW_AI_BS_PN", setting.PartNumberID);
            setting.PartNumberID = "OTHER_PN";
            // Setting PartNumberID replaces only that last segment.
            Assert.Equal("AI_CATEGORIES~AI_TYPE_BS~AI_BS_SHS~OTHER_PN", setting.DelimitedString);

            SFGenericsRS rs = new SFGenericsRS(db);
            Assert.True(db.TableExists("SW_SFGenerics"));
            foreach (string std in new[] { "A", "B" })
            {
                rs.AddNew();
                rs.Standard = std;
                rs.GenericSettings = "x~" + std;
                Assert.True(rs.Update());
            }
            rs = new SFGenericsRS(db);
            // ClearAll removes the rows for A and B, so after one insert only the Unknown row
            // remains.
            rs.ClearAll();
            rs.AddNew();
            rs.Standard = setting.Standard;
            rs.GenericSettings = setting.DelimitedString;
            Assert.True(rs.Update());

            rs = new SFGenericsRS(db);
            Assert.Equal("Unknown", rs.Standard);
            Assert.Equal("OTHER_PN", new SFGenericSetting(rs.Standard, rs.GenericSettings).PartNumberID);
            rs.MoveNext();
            // One MoveNext past that row reaches EOF.
            Assert.True(rs.IsEOF());
        }
    }
}
