// REPLACEMENT for the zip library the program licenses, written over System.IO.Compression: only
// the members the program calls. A file copied into a folder of a ZipArchive is written at once
// into the real .zip file under the folder's path; DiskFile acts on a real file. The licence key is
// kept as the program sets it.
using System;
using System.IO;
using System.IO.Compression;

namespace Xceed.Zip
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    /// <summary>
    /// The root folder of a .zip file; the file is made when the first file is copied in.
    /// </summary>
    public class ZipArchive : Xceed.FileSystem.AbstractFolder
    {
        private Xceed.FileSystem.DiskFile iZipFile;

        public ZipArchive(Xceed.FileSystem.DiskFile zipFile)
        {
            iZipFile = zipFile;
            iArchive = this;
            iFullName = "";
        }

        /// <summary>
        /// A folder of the archive by its path; "\" and "/" both separate names.
        /// </summary>
        public Xceed.FileSystem.AbstractFolder GetFolder(string sFolderName)
        {
            string sPath = sFolderName.Replace('\\', '/').Trim('/');
            return new Xceed.FileSystem.AbstractFolder(this, sPath.Length == 0 ? "" : sPath + "/");
        }

        internal void AddFile(string sSourceFile, string sEntryName, bool bReplace)
        {
            FileStream source;
            try
            {
                source = new FileStream(sSourceFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (IOException ex)
            {
                throw new IOException("The file '" + sSourceFile + "' cannot be opened for reading.", ex);
            }
            using (source)
            using (FileStream zipStream = new FileStream(iZipFile.FullName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            using (System.IO.Compression.ZipArchive zip = new System.IO.Compression.ZipArchive(zipStream, zipStream.Length == 0 ? ZipArchiveMode.Create : ZipArchiveMode.Update))
            {
                ZipArchiveEntry old = zip.Mode == ZipArchiveMode.Update ? zip.GetEntry(sEntryName) : null;
                if (old != null)
                {
                    if (!bReplace)
                    {
                        throw new IOException("The file '" + sEntryName + "' already exists in the zip file.");
                    }
                    old.Delete();
                }
                ZipArchiveEntry entry = zip.CreateEntry(sEntryName);
                entry.LastWriteTime = File.GetLastWriteTime(sSourceFile);
                using (Stream target = entry.Open())
                {
                    source.CopyTo(target);
                }
            }
        }
    }
}

namespace Xceed.FileSystem
{
    /// <summary>
    /// A folder inside a zip file: its archive and its path there ("" for the root, else ending
    /// in "/").
    /// </summary>
    public class AbstractFolder
    {
        internal Xceed.Zip.ZipArchive iArchive;
        internal string iFullName;

        internal AbstractFolder()
        {
        }

        internal AbstractFolder(Xceed.Zip.ZipArchive archive, string sFullName)
        {
            iArchive = archive;
            iFullName = sFullName;
        }
    }

    public class DiskFile
    {
        private string iFullName;

        public DiskFile(string sFullName)
        {
            iFullName = sFullName;
        }

        internal string FullName
        {
            get { return iFullName; }
        }

        public bool Exists
        {
            get { return File.Exists(iFullName); }
        }

        public void Delete()
        {
            File.Delete(iFullName);
        }

        /// <summary>
        /// Copies the file into the folder under its own name.
        /// </summary>
        public void CopyTo(AbstractFolder destinationFolder, bool bReplaceExistingFiles)
        {
            destinationFolder.iArchive.AddFile(iFullName, destinationFolder.iFullName + Path.GetFileName(iFullName), bReplaceExistingFiles);
        }
    }
}
