/*
 * Tests that saving AccessControl with a password writes one sw_access row, holding the password
 * in a scrambled form and the permissions as an operations bitmask. A new AccessControl on the
 * same database reads that row back, starts out protected and logged out, and unlocks on a correct
 * Login. Clearing the password and saving removes the table, and every permission comes back on.
 */
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class AccessControlTests
    {
        /// <summary>
        /// Reads the first sw_access row. The field1 value comes back through sPassword and the
        /// operations mask is the return value. The Open assertion fails the test if the table is
        /// absent.
        /// </summary>
        private static long StoredOperations(DbDatabase db, ref string sPassword)
        {
            using (DbRecordset rs = new DbRecordset(db))
            {
                Assert.True(rs.Open("Select * from sw_access", true));
                sPassword = rs.GetFieldValue("field1");
                return rs.GetFieldValueLong("operations");
            }
        }

        [Fact]
        public void PasswordIsSavedScrambledAndLoginChecksIt()
        {
            DbDatabase db = DbDatabaseTests.NewDatabase(false);
            AccessControl ac = new AccessControl(db);
            Assert.False(ac.Protected);
            Assert.True(ac.UiAllowConfigurePermissions);

            // The padding is deliberate: Login("secret") succeeds later while Login("Secret")
            // fails, so the surrounding spaces don't count but letter case does.
            ac.Password = " secret ";
            ac.SecretQuestion = "Pet?";
            ac.SecretAnswer = "Rex";
            string err = "";
            Assert.True(ac.Save(ref err), err);
            Assert.False(ac.IsDirty);
            string stored = "";
            StoredOperations(db, ref stored);
            // The saved field1 text must differ from the plain password.
            Assert.NotEqual("secret", stored);

            AccessControl ac2 = new AccessControl(db);
            Assert.True(ac2.Protected);
            Assert.False(ac2.LoggedIn);
            // Once a password exists, configuring permissions stays off until a successful Login.
            Assert.False(ac2.UiAllowConfigurePermissions);
            Assert.Equal("Pet?", ac2.SecretQuestion);
            Assert.Equal("Rex", ac2.SecretAnswer);
            Assert.False(ac2.Login("Secret"));
            Assert.False(ac2.LoggedIn);
            Assert.True(ac2.Login("secret"));
            Assert.True(ac2.LoggedIn);
            Assert.True(ac2.UiAllowConfigurePermissions);
            // The licence stand-in refuses, so every licensed permission stays off.
            Assert.False(ac2.HasLicense);
            Assert.False(ac2.UiAllowEditContent);
        }

        [Fact]
        public void PermissionsAreSavedReadBackAndDroppedWithThePassword()
        {
            DbDatabase db = DbDatabaseTests.NewDatabase(false);
            string err = "";
            AccessControl ac = new AccessControl(db);
            // Without a password nothing is stored, and login needs no password.
            ac.AllowEditContent = false;
            Assert.True(ac.Save(ref err), err);
            Assert.False(db.TableExists("sw_access"));
            Assert.True(ac.Login(""));

            ac = new AccessControl(db);
            ac.Password = "pw";
            ac.SecretQuestion = "q";
            ac.SecretAnswer = "a";
            ac.AllowEditContent = false;
            ac.AllowConfigureSettings = false;
            ac.Allow3dExperienceSave = false;
            Assert.True(ac.Save(ref err), err);
            string stored = "";
            // The mask is 4+8+32+64+128 = 236. Compared with the 509 at the end, clearing the
            // three permissions removed bits 1, 16 and 256.
            Assert.Equal(4L | 8L | 32L | 64L | 128L, StoredOperations(db, ref stored));

            // A new instance reads the bits, so saving it again keeps them.
            ac = new AccessControl(db);
            ac.SecretAnswer = "b";
            // Only the answer changed, so the mask stays 236, because the constructor loaded it
            // from the row.
            Assert.True(ac.Save(ref err), err);
            Assert.Equal(4L | 8L | 32L | 64L | 128L, StoredOperations(db, ref stored));

            ac.Password = "";
            Assert.False(ac.Protected);
            Assert.True(ac.Save(ref err), err);
            // An empty password drops the table instead of storing an empty row.
            Assert.False(db.TableExists("sw_access"));
            ac = new AccessControl(db);
            Assert.False(ac.Protected);
            Assert.True(ac.UiAllowConfigurePermissions);

            // Removing the password allowed everything again.
            ac.Password = "pw";
            ac.SecretQuestion = "q";
            ac.SecretAnswer = "a";
            Assert.True(ac.Save(ref err), err);
            // The mask is 1+4+8+16+32+64+128+256 = 509, with all three cleared bits back on.
            Assert.Equal(1L | 4L | 8L | 16L | 32L | 64L | 128L | 256L, StoredOperations(db, ref stored));
        }
    }
}
