using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SqlTable;
using ESDatabase;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security.Cryptography;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Wraps the base PDM toolbox utilities and turns each ErrorEnums failure into a localized
    /// message from the App resource strings. The public wrappers return the base result unchanged.
    /// They fill their ref error string only when the base call fails with a code other than
    /// Enum_None.
    /// </summary>
    public class PDMWEUtils : sldtoolboxdata.PDMWEToolBoxUtils
    {
        /// <summary>
        /// returns true if copies of the master parts are to be added to the vault
        /// </summary>
        private bool m_bCopiedPartsInVault;
        /// <summary>
        /// Gathers messages from the init overrides during construction. Each message is appended,
        /// so several failures in one construction all stay visible through InValidError.
        /// iCommonInit resets it.
        /// </summary>
        private string m_sInvalidError;
        /// <summary>
        /// Set only by the CopiedPartsInVault getter. Once true, it stays true for the life of this
        /// object.
        /// </summary>
        private bool m_bInitSettings;
        /// <summary>
        /// constructor that creates the pdm class from the database 
        /// </summary>
        /// <param name="sDatabaseName"></param>
        public PDMWEUtils(string sDatabaseName)
        {
            iCommonConstruction(sDatabaseName);
        }
        public PDMWEUtils()
        {
            // An empty name means the folder is taken from App.ToolboxPartsPath rather than from a
            // database path.
            iCommonConstruction("");
        }
        /// <summary>
        /// Common init (no vault name)
        /// </summary>
        

        override public void iCommonInit()
        {
            // Base state is reset first, then the derived fields, so a new construction starts
            // with no copied-parts flag and no leftover error text.
            base.iCommonInit();
            m_bCopiedPartsInVault = false;
            m_sInvalidError = string.Empty;
        }
        /// <summary>
        /// Constructor method, for default and passing in database file to use 
        /// </summary>
        /// <param name="sDatabaseName"></param>
        override public void iCommonConstruction(string sDatabaseName)
        {
            //- Init local settings
            iCommonInit();
            //- Get a connection to the PDM Vault and record in base class
            try
            {
                // If the vault COM class cannot be created, Vault stays null and construction
                // stops here. No login is tried and no message is recorded.
                Vault = (EdmLib.IEdmVault7)new EdmLib.EdmVault5Class();
            }
            catch (Exception )
            {
                // dll not found or something
                Vault = null;
                return;
            }
            // Any exception from the path, login, root folder or rights steps ends in the catch
            // below. The object then supports nothing, and no extra message is added for that
            // exception.
            try
            {
                // Result of iInitToolboxVaultName. A positive value means a vault was found, 0
                // means canceled or empty path, and a negative value means failure.
                int iInvalid;

                // always use the 32/64 bit version of the db if the path (dir)
                // is empty. That means they haven't entered one yet.
                if (String.IsNullOrEmpty(sDatabaseName))
                {
                    //- Record database path, assume PartTypes path for now.
                    FilePath = App.ToolboxPartsPath;
                    char[] pathChars = new char[] { '\\', '/' };
                    FilePath.TrimEnd(pathChars);
                }
                else
                {
                    // With a database name given, only its directory is used as the vault lookup
                    // path.
                    FilePath = StringUtil.GetDirectory(sDatabaseName);
                }
                FilePath = StringUtil.RemoveSequentialSlashes(FilePath);

                //- Get the vault path and name the vault uses locally to record
                iInvalid = iInitToolboxVaultName(FilePath);
                // Zero and negative results both clear all state. Only zero also empties the
                // message, so a cancel reports nothing while a negative result keeps the text the
                // override appended.
                if (iInvalid <= 0)
                {
                    iClearAll();
                    if (iInvalid == 0)
                    {
                        // user canceled like empty path
                        m_sInvalidError = string.Empty;
                    }
                }
                else
                {
                    //- Login user to pdm, which also does lots of init and checks
                    iLoginToToolboxVault();
                    //- find root of parts folder and record it
                    iInitRootFolderPath();
                    //- Init file and folder rights
                    SetupFolderAndFileRights(sDatabaseName); //- Access what's avail

                    //- check valid
                    if (!IsValid())
                    {
                        // Login, root folder and rights are set up in that order before validity
                        // is tested. A failure in any of them leaves the object cleared, and
                        // InValidError keeps whatever messages the overrides gathered.
                        iClearAll();
                    }
                }
            }
            catch (Exception )
            {
                //- On any exception, make sure we support nothing
                iClearAll();
            }
        }
        //- Use derived class to record for multiline detail messages
        override protected bool iInitRootFolderPath()
        {
            // On base failure, appends the localized message for EnumInValidError. The return
            // value passes through unchanged.
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            bRetVal = base.iInitRootFolderPath();
            if (bRetVal)
            {
                return true;
            }
            enumError = EnumInValidError;
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                m_sInvalidError += App.GetResourceString(erToAdd);
                // A failed root folder lookup also stops the user with a modal box during
                // construction, on top of being recorded in InValidError.
                if (enumError == ErrorEnums.Enum_Failed_GetRootFolder)
                {
                    MessageBox.Show(string.Format(App.GetResourceString(ResourceStrings.errPDMWEFailedGetRootFolder)), App.GetResourceString(ResourceStrings.msgBoxTitle));
                }
            }
            return false;
        }
        //- Use derived class to record for multiline detail messages
        //- Uses this->m_sInvalidError
        override protected int iInitToolboxVaultName(string sToolboxPath)
        {
            // Returns the base value unchanged, including 0 and negative values. A message is
            // appended only when the base left an error code other than Enum_None.
            int iRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            iRetVal = base.iInitToolboxVaultName(sToolboxPath);
            if (iRetVal > 0)
            {
                return iRetVal;
            }
            enumError = EnumInValidError;
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                m_sInvalidError += App.GetResourceString(erToAdd);
            }
            return iRetVal;
        }
        //- Use derived class to record for multiline detail messages
        //- Uses this->m_sInvalidError
        override protected bool iLoginToToolboxVault()
        {
            // Same pattern as the other init overrides: a failed login adds its localized message
            // to m_sInvalidError.
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            bRetVal = base.iLoginToToolboxVault();
            if (bRetVal)
            {
                return true;
            }
            enumError = EnumInValidError;
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                m_sInvalidError += App.GetResourceString(erToAdd);
            }
            return false;
        }
        /// <summary>
        /// gets the latest files in the folder
        /// </summary>
        /// <param name="sFolderName"></param>
        /// <param name="nGetOptions"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool GetLatestFolder(string sFolderName, long parentWnd, long nGetOptions,
                                ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            // The base sets this by ref. If it fails with Enum_None, sError keeps whatever the
            // caller passed in.
            enumError = 0;
            bRetVal = base.GetLatestFolder(sFolderName, parentWnd, nGetOptions, ref enumError);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                // The resource text takes the folder name as its {0} argument.
                sError = string.Format(App.GetResourceString(erToAdd), sFolderName);
            }
            return false;
        }
        /// <summary>
        /// gets the latest file from the vault, downloads it to the local disk
        /// </summary>
        /// <param name="sFileName">complete path to new local file</param>
        /// <param name="nGetOptions"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool GetLatestFile(string sFileName, long parentWnd, long nGetOptions,
                                ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            string sPrintFileName;
            enumError = 0;
            bRetVal = base.GetLatestFile(sFileName, parentWnd, nGetOptions, ref enumError);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                // The path is cleaned up for display only. The base call used the raw sFileName.
                sPrintFileName = PDMWEToolBoxUtils.CleanUpPathForPDMWE(sFileName);
                sError = string.Format(App.GetResourceString(erToAdd), sPrintFileName);
            }
            return false;
        }
        /// <summary>
        /// checks the file into the vault
        /// </summary>
        /// <param name="sFileName">complete path to checked out local file</param>
        /// <param name="bSaveChanges"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool CheckInFile(string sFileName, bool bSaveChanges, long parentWnd, bool bCallback,
                                BackgroundWorker workerThread,
                                ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            enumError = 0;
            bRetVal = base.CheckInFile(sFileName, bSaveChanges, parentWnd, bCallback, workerThread, ref enumError);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                // Unlike GetLatestFile, the message shows the raw path passed in.
                sError = string.Format(App.GetResourceString(erToAdd), sFileName);
            }
            return false;
        }
        /// <summary>
        /// deletes the file from the vault
        /// </summary>
        /// <param name="sFileName"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool DeleteFile(string sFileName, ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            enumError = 0;
            bRetVal = base.DeleteFile(sFileName, ref enumError);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                sError = string.Format(App.GetResourceString(erToAdd), sFileName);
            }
            return false;
        }

        /// <summary>
        /// renames a file in the vault
        /// </summary>
        /// <param name="sFromFilename"></param>
        /// <param name="sToFilename"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool RenameFile(string sFromFilename, string sToFilename, ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            enumError = 0;
            bRetVal = base.RenameFile(sFromFilename, sToFilename);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                sError = string.Format(App.GetResourceString(erToAdd), sFromFilename);
            }
            return false;
        }

        /// <summary>
        /// copies a file in the vault
        /// </summary>
        /// <param name="sFromFilename"></param>
        /// <param name="sToFilename"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool CopyFile(string sFromFilename, string sToFilename, ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            enumError = 0;
            bRetVal = base.MakeCopyOfFile(sFromFilename, sToFilename);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                sError = string.Format(App.GetResourceString(erToAdd), sFromFilename);
            }
            return false;
        }

        /// <summary>
        /// moves a file in the vault
        /// </summary>
        /// <param name="sFromFilename"></param>
        /// <param name="sToFilename"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool MoveFile(string sFromFilename, string sToFilename, ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            enumError = 0;
            bRetVal = base.MoveFile(sFromFilename, sToFilename);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                sError = string.Format(App.GetResourceString(erToAdd), sFromFilename);
            }
            return false;
        }
        /// <summary>
        /// gets the vault status of the file
        /// </summary>
        /// <param name="sFileName"></param>
        /// <param name="bExists"></param>
        /// <param name="bIsLocked"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool GetFileStatus(string sFileName, long parentWnd,
                                    ref bool bExists, ref bool bIsLocked,
                                    ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            // Outputs are cleared first, so a failed call never hands back the caller's earlier
            // values.
            bExists = false;
            bIsLocked = false;
            enumError = 0;
            bRetVal = base.GetFileStatus(sFileName, parentWnd, ref bExists, ref bIsLocked, ref enumError);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                sError = string.Format(App.GetResourceString(erToAdd), sFileName);
            }
            return false;
        }

        /// <summary>
        /// adds a copied part and its relative folder to the vault
        /// </summary>
        /// <param name="pRootFolder"></param>
        /// <param name="sMasterPartPathAndFile"></param>
        /// <param name="sCopyPartRelativeVaultPath"></param>
        /// <param name="sCopyPartName"></param>
        /// <param name="sCopiedPartPathAndName"></param>
        /// <param name="sErrorBuf"></param>
        /// <returns></returns>
        public bool AddRelativeFolderAndFile(ref EdmLib.IEdmFolder5 pRootFolder,
                string sMasterPartPathAndFile,
                string sCopyPartRelativeVaultPath,
                string sCopyPartName,
                ref string sCopiedPartPathAndName,
                ref string sErrorBuf)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            enumError = 0;
            bRetVal = base.AddRelativeFolderAndFile(ref pRootFolder, sMasterPartPathAndFile, sCopyPartRelativeVaultPath, sCopyPartName, ref sCopiedPartPathAndName, ref enumError);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                // The message names the copy's part name, not the master part path.
                sErrorBuf = string.Format(App.GetResourceString(erToAdd), sCopyPartName);
            }
            return false;
        }
        /// <summary>
        /// adds a list of files from the vault
        /// </summary>
        /// <param name="pdmList"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool AddFileListFromVault(ref SortedList pdmList,
                                        ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            enumError = 0;
            bRetVal = base.AddFileListFromVault(ref pdmList, ref enumError);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                // List-level errors have no placeholder argument, so the resource text is used as
                // is.
                sError = App.GetResourceString(erToAdd);
            }
            return false;
        }


        /// <summary>
        /// adds a list of files from the local path
        /// </summary>
        /// <param name="pdmList"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool AddFileListFromPath(ref SortedList pdmList,
                                        ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            enumError = 0;
            bRetVal = base.AddFileListFromPath(ref pdmList, ref enumError);
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                sError = App.GetResourceString(erToAdd);
            }
            return false;
        }
        /// <summary>
        /// Used by UI to add checked out files to the vault that that a copy operation added to the directory
        /// </summary>
        /// <param name="fileList"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool CheckInFileList(ref List<string> fileList, ref string sError)
        {
            bool bRetVal;
            ResourceStrings erToAdd;
            ErrorEnums enumError;
            enumError = 0;
            // A null worker means the base reports no progress for this call.
            bRetVal = base.CheckInFileList(ref fileList, ref enumError, null); // don't need background worker progress messages in this scenario
            if (bRetVal)
            {
                return true;
            }
            if (enumError != ErrorEnums.Enum_None)
            {
                erToAdd = convErrToResourceString(ref enumError);
                sError = App.GetResourceString(erToAdd);
            }
            return false;
        }
        public String InValidError
        {
            get { return m_sInvalidError; }
        }

        public bool CopiedPartsInVault
        {
            get
            {
                // Evaluated lazily on first read and then cached. Later changes to
                // App.Settings.CreateParts or copyPartFolder are not seen by this object. If parts
                // creation is off or no folder is set, the value stays false from iCommonInit.
                if (m_bInitSettings == false)
                {
                    //- init cache and known good name to value
                    if (App.Settings.CreateParts && !String.IsNullOrEmpty(App.Settings.copyPartFolder))
                    {
                        EdmLib.IEdmFolder5 objFolder = GetVaultFolder(App.Settings.copyPartFolder);
                        // The copied parts count as in the vault only when the copy folder
                        // resolves to a vault folder.
                        m_bCopiedPartsInVault = (objFolder != null);
                    }
                    //- Init once
                    m_bInitSettings = true;
                }
                return m_bCopiedPartsInVault;
            }
        }

        //---------------------------- Private members ------------------------------

        //-------------------
        // convert PDM ErrorEnums  to Resource strings
        private ResourceStrings convErrToResourceString(ref ErrorEnums enumError)
        {
            ResourceStrings erToAdd;
            erToAdd = ResourceStrings.msgPDMWECheckOutDB;
            // Maps each base error code to its resource string. Any code not listed, including one
            // added later, falls to the default and shows the "unable to init, no connection"
            // text.
            switch (enumError)
            {
                case ErrorEnums.Enum_Failed_InteropFileCheck:
                    erToAdd = ResourceStrings.errPDMWEInteropFileCheckFail;
                    break;
                case ErrorEnums.Enum_Failed_InitNoConnection:
                    erToAdd = ResourceStrings.errPDMWEUnableToInitNoConnection;
                    break;
                case ErrorEnums.Enum_Failed_RootFolder:
                    erToAdd = ResourceStrings.errPDMWEUnableToInitNoRootFolder;
                    break;
                case ErrorEnums.Enum_Failed_InitRootFolderEmpty:
                    erToAdd = ResourceStrings.errPDMWEUnableToInitRootFolderEmpty;
                    break;
                case ErrorEnums.Enum_Failed_InitNoConnectionName:
                    erToAdd = ResourceStrings.errPDMWEUnableToInitNoConnectionName;
                    break;
                case ErrorEnums.Enum_Failed_GetRootFolder:
                    erToAdd = ResourceStrings.errPDMWEFailedGetRootFolder;
                    break;
                case ErrorEnums.Enum_Failed_GetVaultName:
                    erToAdd = ResourceStrings.errPDMWEFailedGetVaultName;
                    break;
                case ErrorEnums.Enum_Failed_LoginNoConnection:
                    erToAdd = ResourceStrings.errPDMWEFailLoginNoConnection;
                    break;
                case ErrorEnums.Enum_Failed_Login:
                    erToAdd = ResourceStrings.errPDMWEFailedLogin;
                    break;
                case ErrorEnums.Enum_Failed_GetLatestFolderNoVault:
                    erToAdd = ResourceStrings.errPDMWEGetLatestFolderNoVault;
                    break;
                case ErrorEnums.Enum_Failed_GetLatestFolderNoFind:
                    erToAdd = ResourceStrings.errPDMWEGetLatestFolderNoFind;
                    break;
                case ErrorEnums.Enum_Failed_GetLatestFolderNoBatch:
                    erToAdd = ResourceStrings.errPDMWEGetLatestFolderNoBatch;
                    break;
                case ErrorEnums.Enum_Failed_GetLatestFolder:
                    erToAdd = ResourceStrings.errPDMWEGetLatestFolderFailed;
                    break;
                case ErrorEnums.Enum_Failed_GetLatestFileNoVault:
                    erToAdd = ResourceStrings.errPDMWEGetLatestFileNoVault;
                    break;
                case ErrorEnums.Enum_Failed_GetLatestFileNoFind:
                    erToAdd = ResourceStrings.errPDMWEGetLatestFileNoFind;
                    break;
                case ErrorEnums.Enum_Failed_GetLatestFileNoBatch:
                    erToAdd = ResourceStrings.errPDMWEGetLatestFileNoBatch;
                    break;
                case ErrorEnums.Enum_Failed_GetLatestFile:
                    erToAdd = ResourceStrings.errPDMWEGetLatestFileFailed;
                    break;
                case ErrorEnums.Enum_Failed_CheckInNoVault:
                    erToAdd = ResourceStrings.errPDMWECheckInNoVault;
                    break;
                case ErrorEnums.Enum_Failed_CheckInFileNoFind:
                    erToAdd = ResourceStrings.errPDMWECheckInFileNoFind;
                    break;
                case ErrorEnums.Enum_Failed_CheckInFile:
                    erToAdd = ResourceStrings.errPDMWECheckInFileFailed;
                    break;
                case ErrorEnums.Enum_Failed_FileStatusNoVault:
                    erToAdd = ResourceStrings.errPDMWEFileStatusNoVault;
                    break;
                case ErrorEnums.Enum_Failed_FileStatusFileNoFind:
                    erToAdd = ResourceStrings.errPDMWEFileStatusFileNoFind;
                    break;
                case ErrorEnums.Enum_Failed_FileStatus:
                    erToAdd = ResourceStrings.errPDMWEFileStatusFailed;
                    break;
                case ErrorEnums.Enum_Failed_AddFolderFileNoVault:
                    erToAdd = ResourceStrings.errPDMWEAddFolderFileNoVault;
                    break;
                case ErrorEnums.Enum_Failed_AddFileListNoVault:
                    erToAdd = ResourceStrings.errPDMWEAddFileListNoVault;
                    break;
                case ErrorEnums.Enum_Failed_AddFileListNoBatch:
                    erToAdd = ResourceStrings.errPDMWEAddFileListNoBatch;
                    break;
                case ErrorEnums.Enum_Failed_AddFileList:
                    erToAdd = ResourceStrings.errPDMWEAddFileListFailed;
                    break;
                default:
                    erToAdd = ResourceStrings.errPDMWEUnableToInitNoConnection;
                    break;
            }
            return erToAdd;
        }
        // shortcut using app as tbConfigureApp
        private tbConfigureApp App
        {
            // Every message lookup in this class goes through this property. It depends on the
            // running Application being a tbConfigureApp.
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }
    }
}
