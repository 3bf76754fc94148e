// STAND-IN for the vault's client interfaces (namespace EdmLib): only what the program and its
// vault wrapper (sldtoolboxdata.PDMWEToolBoxUtils) call. No vault can be reached here: no local
// folder belongs to a vault, and a login fails, so the callers take their no-vault path.
using System;
using System.Runtime.InteropServices;

namespace EdmLib
{
    public interface IEdmVault7
    {
        /// <summary>
        /// Name of the vault whose local folder holds the path; null when no vault does.
        /// </summary>
        string GetVaultName(string sLocalPath);
        void Login(string sVaultName);
        bool IsLoggedIn { get; }
        IEdmFolder5 RootFolder { get; }
        /// <summary>
        /// The vault folder kept at a local folder path; null when the vault has none there.
        /// </summary>
        IEdmFolder5 GetFolder(string sLocalPath);
    }

    /// <summary>
    /// A vault folder; files are named without their folder.
    /// </summary>
    public interface IEdmFolder5
    {
        string LocalPath { get; }
        bool HasAddRight { get; }
        string[] FileNames { get; }
        IEdmFolder5[] SubFolders { get; }
        IEdmFolder5 AddFolder(string sName);
        /// <summary>
        /// A null name gets the latest version of every file in the folder.
        /// </summary>
        void GetLatest(string sFileName);
        void CheckIn(string sFileName, bool bKeepChanges);
        bool GetFileStatus(string sFileName, out bool bIsLocked);
        void AddFile(string sLocalFile);
        void DeleteFile(string sFileName);
        void RenameFile(string sFileName, string sNewName);
        void CopyFile(string sFileName, IEdmFolder5 toFolder, string sNewName);
        void MoveFile(string sFileName, IEdmFolder5 toFolder, string sNewName);
    }

    /// <summary>
    /// The vault client. No vault is registered on this machine, so no path lies in a vault,
    /// and a login finds no server.
    /// </summary>
    public class EdmVault5Class : IEdmVault7
    {
        public string GetVaultName(string sLocalPath)
        {
            return null;
        }

        public void Login(string sVaultName)
        {
            throw new COMException("No vault server can be reached for '" + sVaultName + "'.");
        }

        public bool IsLoggedIn
        {
            get { return false; }
        }

        public IEdmFolder5 RootFolder
        {
            get { return null; }
        }

        public IEdmFolder5 GetFolder(string sLocalPath)
        {
            return null;
        }
    }
}
