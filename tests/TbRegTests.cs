/*
 * Checks that TbReg writes and reads typed values under a per-user registry key and falls back to
 * an older version's key for a value the current one lacks. A GUID in the sub key keeps runs from
 * sharing values, and both keys are deleted afterwards.
 */
using Microsoft.Win32;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class TbRegTests
    {
        [Fact]
        public void WritesReadsAndFallsBackToAnOlderVersion()
        {
            string sSubKey = "TbRegTests " + System.Guid.NewGuid().ToString("N");
            TbReg reg = new TbReg(sSubKey);
            reg.SetValue("Count", 3);
            // HKEY_CURRENT_USER\software\<root>\<version>\<subkey>
            string sKey = reg.GetKey().Name.Substring("HKEY_CURRENT_USER\\".Length);
            // Swapping the version segment gives the older key; this only works while the current
            // key contains " 2026\".
            string sOldKey = sKey.Replace(" 2026\\", " 2009\\");
            try
            {
                // Writes after the first SetValue sit inside try, so the key it made is removed
                // even when one fails.
                reg.SetValue("Flag", false);
                int n = 0;
                bool b = true;
                Assert.True(reg.GetIntValue("Count", ref n));
                Assert.Equal(3, n);
                Assert.True(reg.GetBoolValue("Flag", ref b));
                Assert.False(b);

                // An absent value leaves the caller's default.
                string s = "default";
                Assert.False(reg.GetStringValue("Absent", ref s));
                Assert.Equal("default", s);

                // A value kept only under an older version is still found.
                using (RegistryKey old = Registry.CurrentUser.CreateSubKey(sOldKey))
                {
                    old.SetValue("Old", "kept");
                }
                // Old is absent from the current key and is found under the older one.
                Assert.True(reg.GetStringValue("Old", ref s));
                Assert.Equal("kept", s);
            }
            finally
            {
                // With false, DeleteSubKeyTree does not throw for a key that was never made.
                Registry.CurrentUser.DeleteSubKeyTree(sKey, false);
                Registry.CurrentUser.DeleteSubKeyTree(sOldKey, false);
            }
        }
    }
}
