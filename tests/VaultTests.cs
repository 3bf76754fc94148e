using System.IO;
using sldtoolboxdata;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class VaultTests
    {
        // PDMWEUtils names the App in its construction, so this goes through its base, whose
        // members (IsValid, GetVaultFolder, SetupFolderAndFileRights, FolderHasAddRight) the
        // pages call on it.
        [Fact]
        public void PathOutsideAnyVaultGetsTheNoVaultAnswer()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "toolbox.sldedb");
            File.WriteAllText(file, "");
            PDMWEToolBoxUtils pdm = new PDMWEToolBoxUtils();
            pdm.iCommonConstruction(file);

            Assert.False(pdm.IsValid());
            Assert.Equal(ErrorEnums.Enum_None, pdm.EnumInValidError);
            Assert.Null(pdm.GetVaultFolder(folder, false));
            pdm.SetupFolderAndFileRights(folder);
            Assert.False(pdm.FolderHasAddRight);
            ErrorEnums error = ErrorEnums.Enum_None;
            Assert.False(pdm.GetLatestFile(file, 0, 0, ref error));
            Assert.Equal(ErrorEnums.Enum_Failed_GetLatestFileNoVault, error);
            bool bExists = true, bLocked = true;
            Assert.False(pdm.GetFileStatus(file, 0, ref bExists, ref bLocked, ref error));
            Assert.Equal(ErrorEnums.Enum_Failed_FileStatusNoVault, error);
            Assert.False(bExists || bLocked);
            Directory.Delete(folder, true);
        }
    }
}
