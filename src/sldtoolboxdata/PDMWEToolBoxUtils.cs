using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using EdmLib;
using ToolboxConfiguration;

namespace sldtoolboxdata
{
    /// <summary>
    /// The library's link to the vault that may hold the toolbox folders. The derived class's
    /// construction finds the vault whose local folder holds the toolbox path, logs in and records
    /// its root folder through the init steps here; IsValid tells whether that all worked. Every file and folder call needs a valid link and
    /// answers with false and a ...NoVault code without one, as for a path outside any vault.
    /// </summary>
    public abstract class PDMWEToolBoxUtils
    {
        private IEdmVault7 m_pVault;
        private string m_sFilePath;
        private string m_sVaultName;
        private IEdmFolder5 m_pRootFolder;
        private bool m_bFolderHasAddRight;
        private ErrorEnums m_enumInValidError;

        public IEdmVault7 Vault
        {
            get { return m_pVault; }
            set { m_pVault = value; }
        }

        /// <summary>
        /// The local folder the vault is looked up for.
        /// </summary>
        public string FilePath
        {
            get { return m_sFilePath; }
            set { m_sFilePath = value; }
        }

        /// <summary>
        /// The error of the last init step (vault name, login, root folder); Enum_None when it
        /// worked.
        /// </summary>
        public ErrorEnums EnumInValidError
        {
            get { return m_enumInValidError; }
        }

        /// <summary>
        /// Whether files may be added to the folder last given to SetupFolderAndFileRights.
        /// </summary>
        public bool FolderHasAddRight
        {
            get { return m_bFolderHasAddRight; }
        }

        public bool IsValid()
        {
            return m_pVault != null && m_pRootFolder != null;
        }

        #region construction

        public virtual void iCommonInit()
        {
            m_pVault = null;
            m_sFilePath = string.Empty;
            iClearAll();
            m_enumInValidError = ErrorEnums.Enum_None;
        }

        /// <summary>
        /// Links to the vault that holds the folder of the database file.
        /// </summary>
        public abstract void iCommonConstruction(string sDatabaseName);

        /// <summary>
        /// Drops the link, so the object supports nothing; EnumInValidError is kept.
        /// </summary>
        public void iClearAll()
        {
            m_pVault = null;
            m_sVaultName = null;
            m_pRootFolder = null;
            m_bFolderHasAddRight = false;
        }

        /// <summary>
        /// Finds the vault whose local folder holds the path. Returns 1 when one does, 0 for an
        /// empty path or a path in no vault (no error), and -1 on failure with EnumInValidError
        /// set.
        /// </summary>
        protected virtual int iInitToolboxVaultName(string sToolboxPath)
        {
            m_enumInValidError = ErrorEnums.Enum_None;
            if (m_pVault == null)
            {
                m_enumInValidError = ErrorEnums.Enum_Failed_InitNoConnection;
                return -1;
            }
            if (String.IsNullOrEmpty(sToolboxPath))
            {
                return 0;
            }
            try
            {
                m_sVaultName = m_pVault.GetVaultName(sToolboxPath);
            }
            catch (Exception)
            {
                m_enumInValidError = ErrorEnums.Enum_Failed_GetVaultName;
                return -1;
            }
            return String.IsNullOrEmpty(m_sVaultName) ? 0 : 1;
        }

        protected virtual bool iLoginToToolboxVault()
        {
            m_enumInValidError = ErrorEnums.Enum_None;
            if (m_pVault == null || String.IsNullOrEmpty(m_sVaultName))
            {
                m_enumInValidError = ErrorEnums.Enum_Failed_InitNoConnectionName;
                return false;
            }
            try
            {
                m_pVault.Login(m_sVaultName);
            }
            catch (Exception)
            {
                m_enumInValidError = ErrorEnums.Enum_Failed_LoginNoConnection;
                return false;
            }
            if (!m_pVault.IsLoggedIn)
            {
                m_enumInValidError = ErrorEnums.Enum_Failed_Login;
                return false;
            }
            return true;
        }

        protected virtual bool iInitRootFolderPath()
        {
            m_enumInValidError = ErrorEnums.Enum_None;
            if (m_pVault == null || !m_pVault.IsLoggedIn)
            {
                m_enumInValidError = ErrorEnums.Enum_Failed_RootFolder;
                return false;
            }
            try
            {
                m_pRootFolder = m_pVault.RootFolder;
            }
            catch (Exception)
            {
                m_pRootFolder = null;
            }
            if (m_pRootFolder == null)
            {
                m_enumInValidError = ErrorEnums.Enum_Failed_GetRootFolder;
                return false;
            }
            if (String.IsNullOrEmpty(m_pRootFolder.LocalPath))
            {
                m_pRootFolder = null;
                m_enumInValidError = ErrorEnums.Enum_Failed_InitRootFolderEmpty;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the rights on a folder, or on the folder of a file; an empty path stands for
        /// FilePath.
        /// </summary>
        public void SetupFolderAndFileRights(string sPath)
        {
            string sFolder = sPath;
            if (String.IsNullOrEmpty(sFolder))
            {
                sFolder = m_sFilePath;
            }
            else if (!Directory.Exists(sFolder))
            {
                sFolder = Path.GetDirectoryName(sFolder);
            }
            IEdmFolder5 folder = GetVaultFolder(sFolder);
            m_bFolderHasAddRight = (folder != null && folder.HasAddRight);
        }

        #endregion

        #region folders and files

        /// <summary>
        /// Makes a path fit for the vault: "\" separators, none doubled.
        /// </summary>
        public static string CleanUpPathForPDMWE(string sPath)
        {
            return StringUtil.RemoveSequentialSlashes(sPath.Replace('/', '\\'));
        }

        public IEdmFolder5 GetVaultFolder(string sFolderPath)
        {
            return GetVaultFolder(sFolderPath, false);
        }

        /// <summary>
        /// The vault folder kept at a local folder; null without a link or when the vault has
        /// none there, unless bCreate makes it (and its missing parents) in the vault.
        /// </summary>
        public IEdmFolder5 GetVaultFolder(string sFolderPath, bool bCreate)
        {
            if (!IsValid() || String.IsNullOrEmpty(sFolderPath))
            {
                return null;
            }
            string sFolder = sFolderPath.TrimEnd('\\', '/');
            IEdmFolder5 folder = m_pVault.GetFolder(sFolder);
            if (folder == null && bCreate)
            {
                IEdmFolder5 parent = GetVaultFolder(Path.GetDirectoryName(sFolder), true);
                if (parent != null)
                {
                    folder = parent.AddFolder(Path.GetFileName(sFolder));
                }
            }
            return folder;
        }

        public bool GetLatestFolder(string sFolderName, long parentWnd, long nGetOptions, ref ErrorEnums enumError)
        {
            return iFolderCall(sFolderName, ErrorEnums.Enum_Failed_GetLatestFolderNoVault, ErrorEnums.Enum_Failed_GetLatestFolderNoFind, ErrorEnums.Enum_Failed_GetLatestFolder, ref enumError,
                               f => f.GetLatest(null));
        }

        public bool GetLatestFile(string sFileName, long parentWnd, long nGetOptions, ref ErrorEnums enumError)
        {
            return iFolderCall(Path.GetDirectoryName(sFileName), ErrorEnums.Enum_Failed_GetLatestFileNoVault, ErrorEnums.Enum_Failed_GetLatestFileNoFind, ErrorEnums.Enum_Failed_GetLatestFile, ref enumError,
                               f => f.GetLatest(Path.GetFileName(sFileName)));
        }

        /// <summary>
        /// Checks the file in; bSaveChanges false undoes its check-out instead. With bCallback the
        /// worker hears of the step done.
        /// </summary>
        public bool CheckInFile(string sFileName, bool bSaveChanges, long parentWnd, bool bCallback, BackgroundWorker workerThread, ref ErrorEnums enumError)
        {
            if (!iFolderCall(Path.GetDirectoryName(sFileName), ErrorEnums.Enum_Failed_CheckInNoVault, ErrorEnums.Enum_Failed_CheckInFileNoFind, ErrorEnums.Enum_Failed_CheckInFile, ref enumError,
                             f => f.CheckIn(Path.GetFileName(sFileName), bSaveChanges)))
            {
                return false;
            }
            if (bCallback && workerThread != null && workerThread.WorkerReportsProgress)
            {
                workerThread.ReportProgress(100);
            }
            return true;
        }

        public bool CheckInFileList(ref List<string> fileList, ref ErrorEnums enumError, BackgroundWorker workerThread)
        {
            if (!IsValid())
            {
                enumError = ErrorEnums.Enum_Failed_AddFileListNoVault;
                return false;
            }
            foreach (string sFileName in fileList)
            {
                ErrorEnums enumFileError = ErrorEnums.Enum_None;
                if (!CheckInFile(sFileName, true, 0, workerThread != null, workerThread, ref enumFileError))
                {
                    enumError = ErrorEnums.Enum_Failed_AddFileList;
                    return false;
                }
            }
            enumError = ErrorEnums.Enum_None;
            return true;
        }

        /// <summary>
        /// Tells whether the vault has the file and whether it is checked out.
        /// </summary>
        public bool GetFileStatus(string sFileName, long parentWnd, ref bool bExists, ref bool bIsLocked, ref ErrorEnums enumError)
        {
            bool bFound = false;
            bool bLocked = false;
            bool bRetVal = iFolderCall(Path.GetDirectoryName(sFileName), ErrorEnums.Enum_Failed_FileStatusNoVault, ErrorEnums.Enum_Failed_FileStatusFileNoFind, ErrorEnums.Enum_Failed_FileStatus, ref enumError,
                                       f => bFound = f.GetFileStatus(Path.GetFileName(sFileName), out bLocked));
            bExists = bFound;
            bIsLocked = bLocked;
            return bRetVal;
        }

        /// <summary>
        /// Adds a local file to the vault folder kept at its folder, making that folder when
        /// missing.
        /// </summary>
        public void AddAFile(string sFileName)
        {
            IEdmFolder5 folder = GetVaultFolder(Path.GetDirectoryName(sFileName), true);
            if (folder != null)
            {
                folder.AddFile(sFileName);
            }
        }

        /// <summary>
        /// Copies the master part to sCopyPartName in the folder at sCopyPartRelativeVaultPath
        /// under pRootFolder (the vault's root when null) and adds the copy to the vault.
        /// </summary>
        public bool AddRelativeFolderAndFile(ref IEdmFolder5 pRootFolder, string sMasterPartPathAndFile, string sCopyPartRelativeVaultPath, string sCopyPartName,
                                             ref string sCopiedPartPathAndName, ref ErrorEnums enumError)
        {
            if (!IsValid())
            {
                enumError = ErrorEnums.Enum_Failed_AddFolderFileNoVault;
                return false;
            }
            if (pRootFolder == null)
            {
                pRootFolder = m_pRootFolder;
            }
            string sFolder = CleanUpPathForPDMWE(pRootFolder.LocalPath + "\\" + sCopyPartRelativeVaultPath);
            try
            {
                IEdmFolder5 folder = GetVaultFolder(sFolder, true);
                if (folder == null)
                {
                    enumError = ErrorEnums.Enum_Failed_AddFolderFileNoVault;
                    return false;
                }
                sCopiedPartPathAndName = CleanUpPathForPDMWE(sFolder + "\\" + sCopyPartName);
                File.Copy(sMasterPartPathAndFile, sCopiedPartPathAndName, true);
                folder.AddFile(sCopiedPartPathAndName);
            }
            catch (Exception)
            {
                enumError = ErrorEnums.Enum_Failed_AddFolderFileNoVault;
                return false;
            }
            enumError = ErrorEnums.Enum_None;
            return true;
        }

        /// <summary>
        /// Lists every file the vault keeps under its root folder: local path to vault folder.
        /// </summary>
        public bool AddFileListFromVault(ref SortedList pdmList, ref ErrorEnums enumError)
        {
            SortedList list = pdmList;
            return iFolderCall(null, ErrorEnums.Enum_Failed_AddFileListNoVault, ErrorEnums.Enum_Failed_AddFileList, ErrorEnums.Enum_Failed_AddFileList, ref enumError,
                               f => iAddFolderFiles(f, list));
        }

        /// <summary>
        /// Lists every file under FilePath that lies in a vault folder: local path to vault folder.
        /// </summary>
        public bool AddFileListFromPath(ref SortedList pdmList, ref ErrorEnums enumError)
        {
            SortedList list = pdmList;
            return iFolderCall(null, ErrorEnums.Enum_Failed_AddFileListNoVault, ErrorEnums.Enum_Failed_AddFileList, ErrorEnums.Enum_Failed_AddFileList, ref enumError,
                               f =>
                               {
                                   foreach (string sFileName in Directory.GetFiles(m_sFilePath, "*", SearchOption.AllDirectories))
                                   {
                                       IEdmFolder5 folder = GetVaultFolder(Path.GetDirectoryName(sFileName));
                                       if (folder != null)
                                       {
                                           list[sFileName] = folder;
                                       }
                                   }
                               });
        }

        public bool DeleteFile(string sFileName, ref ErrorEnums enumError)
        {
            return iFolderCall(Path.GetDirectoryName(sFileName), ErrorEnums.Enum_Failed_FileStatusNoVault, ErrorEnums.Enum_Failed_FileStatusFileNoFind, ErrorEnums.Enum_Failed_FileStatus, ref enumError,
                               f => f.DeleteFile(Path.GetFileName(sFileName)));
        }

        /// <summary>
        /// Renames a vault file within its folder.
        /// </summary>
        public bool RenameFile(string sFromFilename, string sToFilename)
        {
            IEdmFolder5 folder = GetVaultFolder(Path.GetDirectoryName(sFromFilename));
            if (folder == null)
            {
                return false;
            }
            try
            {
                folder.RenameFile(Path.GetFileName(sFromFilename), Path.GetFileName(sToFilename));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool MakeCopyOfFile(string sFromFilename, string sToFilename)
        {
            return iCopyOrMoveFile(sFromFilename, sToFilename, false);
        }

        public bool MoveFile(string sFromFilename, string sToFilename)
        {
            return iCopyOrMoveFile(sFromFilename, sToFilename, true);
        }

        #endregion

        /// <summary>
        /// Runs action on the vault folder kept at sFolder (null: the vault's root folder). False
        /// with eNoVault without a link, eNoFind when the vault has no such folder and eFailed
        /// when the action throws.
        /// </summary>
        private bool iFolderCall(string sFolder, ErrorEnums eNoVault, ErrorEnums eNoFind, ErrorEnums eFailed, ref ErrorEnums enumError, Action<IEdmFolder5> action)
        {
            if (!IsValid())
            {
                enumError = eNoVault;
                return false;
            }
            IEdmFolder5 folder = sFolder != null ? GetVaultFolder(sFolder) : m_pRootFolder;
            if (folder == null)
            {
                enumError = eNoFind;
                return false;
            }
            try
            {
                action(folder);
            }
            catch (Exception)
            {
                enumError = eFailed;
                return false;
            }
            enumError = ErrorEnums.Enum_None;
            return true;
        }

        private bool iCopyOrMoveFile(string sFromFilename, string sToFilename, bool bMove)
        {
            IEdmFolder5 fromFolder = GetVaultFolder(Path.GetDirectoryName(sFromFilename));
            IEdmFolder5 toFolder = GetVaultFolder(Path.GetDirectoryName(sToFilename), true);
            if (fromFolder == null || toFolder == null)
            {
                return false;
            }
            try
            {
                if (bMove)
                {
                    fromFolder.MoveFile(Path.GetFileName(sFromFilename), toFolder, Path.GetFileName(sToFilename));
                }
                else
                {
                    fromFolder.CopyFile(Path.GetFileName(sFromFilename), toFolder, Path.GetFileName(sToFilename));
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private void iAddFolderFiles(IEdmFolder5 folder, SortedList pdmList)
        {
            foreach (string sName in folder.FileNames)
            {
                pdmList[CleanUpPathForPDMWE(folder.LocalPath + "\\" + sName)] = folder;
            }
            foreach (IEdmFolder5 subFolder in folder.SubFolders)
            {
                iAddFolderFiles(subFolder, pdmList);
            }
        }
    }
}
