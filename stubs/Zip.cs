// REPLACEMENT for the zip library the program licenses: only the members the program calls. The
// .zip file under a ZipArchive's path is made anew at the first copy; each file copied into a folder
// of the archive is deflated (DeflateStream) and appended at once, and the file is complete after
// every copy (plain zip records: up to 4 GB and 65535 entries). DiskFile acts on a real file. The
// licence key is kept as the program sets it.
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Text;

namespace Xceed.Zip
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    /// <summary>
    /// The root folder of a .zip file; the file is made anew when the first file is copied in.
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
            return new Xceed.FileSystem.AbstractFolder(this, sFolderName.Replace('\\', '/').Trim('/') + "/");
        }

        /// <summary>
        /// Appends the file, deflated, after the entries already there and writes the central
        /// directory anew, so the .zip is complete after every copy without rewriting what it
        /// holds.
        /// </summary>
        internal void AddFile(string sSourceFile, string sEntryName)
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
            using (FileStream zip = new FileStream(iZipFile.FullName, iDirectory == null ? FileMode.Create : FileMode.Open, FileAccess.ReadWrite))
            {
                if (iDirectory == null)
                {
                    iDirectory = new List<byte[]>();
                }
                byte[] name = Encoding.UTF8.GetBytes(sEntryName);
                DateTime time = File.GetLastWriteTime(sSourceFile);
                int nDosTime = (time.Hour << 11) | (time.Minute << 5) | (time.Second / 2);
                int nDosDate = (Math.Max(time.Year - 1980, 0) << 9) | (time.Month << 5) | time.Day;
                long nOffset = iDataEnd;
                zip.Position = nOffset;
                BinaryWriter writer = new BinaryWriter(zip);
                writer.Write(iHeader(false, nDosTime, nDosDate, 0, 0, 0, name, 0));
                long nDataStart = zip.Position;
                uint nCrc = 0xFFFFFFFF;
                long nLength = 0;
                using (DeflateStream deflate = new DeflateStream(zip, CompressionMode.Compress, true))
                {
                    byte[] buffer = new byte[81920];
                    int nRead;
                    while ((nRead = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        for (int i = 0; i < nRead; i++)
                        {
                            nCrc = sCrcTable[(nCrc ^ buffer[i]) & 0xFF] ^ (nCrc >> 8);
                        }
                        nLength += nRead;
                        deflate.Write(buffer, 0, nRead);
                    }
                }
                if (zip.Position == nDataStart)
                {
                    // Nothing was deflated: an empty file is one empty final block.
                    zip.Write(new byte[] { 3, 0 }, 0, 2);
                }
                nCrc = ~nCrc;
                iDataEnd = zip.Position;
                zip.Position = nOffset;
                writer.Write(iHeader(false, nDosTime, nDosDate, nCrc, iDataEnd - nDataStart, nLength, name, 0));
                iDirectory.Add(iHeader(true, nDosTime, nDosDate, nCrc, iDataEnd - nDataStart, nLength, name, nOffset));
                zip.Position = iDataEnd;
                foreach (byte[] central in iDirectory)
                {
                    writer.Write(central);
                }
                long nDirectorySize = zip.Position - iDataEnd;
                writer.Write(0x06054b50);
                writer.Write(0);
                writer.Write((ushort)iDirectory.Count);
                writer.Write((ushort)iDirectory.Count);
                writer.Write((uint)nDirectorySize);
                writer.Write((uint)iDataEnd);
                writer.Write((short)0);
                writer.Flush();
                zip.SetLength(zip.Position);
            }
        }

        private static readonly uint[] sCrcTable = iMakeCrcTable();

        /// <summary>
        /// The central directory records of the entries written, and where their data ends.
        /// </summary>
        private List<byte[]> iDirectory;
        private long iDataEnd;

        /// <summary>
        /// The local header, or with bCentral the central directory record, of a deflated entry
        /// whose name is UTF-8.
        /// </summary>
        private static byte[] iHeader(bool bCentral, int nDosTime, int nDosDate, uint nCrc, long nCompressed, long nLength, byte[] name, long nOffset)
        {
            MemoryStream header = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(header);
            writer.Write(bCentral ? 0x02014b50 : 0x04034b50);
            if (bCentral)
            {
                writer.Write((short)20);
            }
            writer.Write((short)20);
            writer.Write((short)0x0800);
            writer.Write((short)8);
            writer.Write((ushort)nDosTime);
            writer.Write((ushort)nDosDate);
            writer.Write(nCrc);
            writer.Write((uint)nCompressed);
            writer.Write((uint)nLength);
            writer.Write((ushort)name.Length);
            writer.Write((short)0);
            if (bCentral)
            {
                writer.Write((short)0);
                writer.Write((short)0);
                writer.Write((short)0);
                writer.Write(0);
                writer.Write((uint)nOffset);
            }
            writer.Write(name);
            return header.ToArray();
        }

        private static uint[] iMakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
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
        /// Copies the file into the folder under its own name. The program copies each file once
        /// into a new archive, so there is never an entry to replace.
        /// </summary>
        public void CopyTo(AbstractFolder destinationFolder, bool bReplaceExistingFiles)
        {
            destinationFolder.iArchive.AddFile(iFullName, destinationFolder.iFullName + Path.GetFileName(iFullName));
        }
    }
}
