using System.IO;
using System.Linq;
using Xceed.FileSystem;
using Xceed.Zip;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class ZipTests
    {
        // The zip page names the App, so this makes the calls it makes: the program's key set,
        // an old archive deleted, each file copied into the archive folder named by its path
        // from "browser" on, root files into the archive root, the database closed around its
        // copy and reopened.
        [Fact]
        public void FolderIsZippedAndReadBack()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string parts = Path.Combine(root, "browser", "ansi inch");
            Directory.CreateDirectory(parts);
            File.WriteAllText(Path.Combine(parts, "bolt.sldprt"), "bolt");
            File.WriteAllText(Path.Combine(root, "toolboxstandards.xml"), "<standards/>");
            string lang = Path.Combine(root, "lang", "english");
            Directory.CreateDirectory(lang);
            string dbName = Path.Combine(lang, "toolbox.sldedb");
            File.WriteAllBytes(dbName, new byte[0]);
            DbDatabase db = new DbDatabase(dbName, true);
            string err = "";
            Assert.True(db.Open(false, ref err), err);
            Assert.True(db.ExecuteSQL("CREATE TABLE Standards (Name TEXT)", ref err), err);
            string zipName = Path.Combine(root, "ToolboxExport.zip");
            File.WriteAllText(zipName, "old");

            Licenser.LicenseKey = SldXceedZip.XceedZip.licenseKey;
            DiskFile zipFile = new DiskFile(zipName);
            if (zipFile.Exists)
                zipFile.Delete();
            ZipArchive zipArchive = new ZipArchive(zipFile);
            int indexStart = root.Length + 1;
            foreach (string fullFileName in new[] { Path.Combine(parts, "bolt.sldprt"), dbName, Path.Combine(root, "toolboxstandards.xml") })
            {
                if (fullFileName.EndsWith(".sldedb"))
                    db.Close();
                string childDirectory = Path.GetDirectoryName(fullFileName);
                AbstractFolder zipFolder = zipArchive;
                if (childDirectory.Length > indexStart)
                    zipFolder = zipArchive.GetFolder(childDirectory.Substring(indexStart));
                new DiskFile(fullFileName).CopyTo(zipFolder, false);
                if (fullFileName.EndsWith(".sldedb"))
                    Assert.True(db.Open(false, ref err), err);
            }
            Assert.True(db.TableExists("Standards"));
            db.Close();

            Assert.Equal("<XCEED_ZIP_LICENSE_KEY>", Licenser.LicenseKey);
            using (System.IO.Compression.ZipArchive zip = new System.IO.Compression.ZipArchive(File.OpenRead(zipName)))
            {
                Assert.Equal(new[] { "browser/ansi inch/bolt.sldprt", "lang/english/toolbox.sldedb", "toolboxstandards.xml" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray());
                using (StreamReader reader = new StreamReader(zip.GetEntry("browser/ansi inch/bolt.sldprt").Open()))
                    Assert.Equal("bolt", reader.ReadToEnd());
                MemoryStream copy = new MemoryStream();
                zip.GetEntry("lang/english/toolbox.sldedb").Open().CopyTo(copy);
                Assert.Equal(File.ReadAllBytes(dbName), copy.ToArray());
            }
            Directory.Delete(root, true);
        }
    }
}
