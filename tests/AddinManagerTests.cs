using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class AddinManagerTests
    {
        // The add-ins are the GUID-named keys under the manager's registration key; only one
        // that loads and connects keeps the browser's clients connected. An add-in whose class
        // cannot be created does not load.
        [Fact]
        public void StartsWithNoAddinAndShutsDownAfterOneThatDoesNotLoad()
        {
            tbcAddinManager manager = new tbcAddinManager();
            string sKey = typeof(tbcAddinManager).GetField("m_strAddinRegistrationKeyName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager)
                + "\\{5F0C1D2E-7A4B-4C39-9E61-2B8D3F4A6C10}";
            Registry.LocalMachine.DeleteSubKeyTree(sKey, false);
            Assert.True(manager.Initialize(null));
            Assert.Null(manager.PdmDriver);
            Assert.True(manager.Shutdown());

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(sKey))
            {
                key.SetValue("Title", "Unregistered add-in");
                key.SetValue("", 1);
            }
            try
            {
                manager = new tbcAddinManager();
                Assert.False(manager.Initialize(null));
                Assert.Null(manager.PdmDriver);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(sKey);
            }
        }
    }
}
