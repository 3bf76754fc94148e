// TEMPORARY SKELETON: declarations implied by the call sites, to be replaced by the real types.
// Each type is removed from here when its real implementation is written.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using sldtoolboxdata;
using ToolboxConfiguration;
using EdmLib;

namespace ToolboxConfiguration
{
    public static class PDMWEInit
    {
        public static PDMWEUtils InitToPDMWE(string p0) { throw new System.NotImplementedException(); }
    }

}

namespace sldtoolboxdata
{
    public class PDMWEToolBoxUtils
    {
        public void AddAFile(string p0) { throw new System.NotImplementedException(); }
        public bool AddFileListFromPath(ref SortedList p0, ref ErrorEnums p1) { throw new System.NotImplementedException(); }
        public bool AddFileListFromVault(ref SortedList p0, ref ErrorEnums p1) { throw new System.NotImplementedException(); }
        public bool AddRelativeFolderAndFile(ref IEdmFolder5 p0, string p1, string p2, string p3, ref string p4, ref ErrorEnums p5) { throw new System.NotImplementedException(); }
        public bool CheckInFile(string p0, bool p1, long p2, bool p3, BackgroundWorker p4, ref ErrorEnums p5) { throw new System.NotImplementedException(); }
        public bool CheckInFileList(ref List<string> p0, ref ErrorEnums p1, object p2) { throw new System.NotImplementedException(); }
        public static string CleanUpPathForPDMWE(string p0) { throw new System.NotImplementedException(); }
        public bool DeleteFile(string p0, ref ErrorEnums p1) { throw new System.NotImplementedException(); }
        public ErrorEnums EnumInValidError { get; }
        public string FilePath { get; set; }
        public bool FolderHasAddRight { get; }
        public bool GetFileStatus(string p0, long p1, ref bool p2, ref bool p3, ref ErrorEnums p4) { throw new System.NotImplementedException(); }
        public bool GetLatestFile(string p0, long p1, long p2, ref ErrorEnums p3) { throw new System.NotImplementedException(); }
        public bool GetLatestFolder(string p0, long p1, long p2, ref ErrorEnums p3) { throw new System.NotImplementedException(); }
        public IEdmFolder5 GetVaultFolder(string p0, bool p1) { throw new System.NotImplementedException(); }
        public IEdmFolder5 GetVaultFolder(string p0) { throw new System.NotImplementedException(); }
        public void iClearAll() { throw new System.NotImplementedException(); }
        public virtual void iCommonConstruction(string p0) { throw new System.NotImplementedException(); }
        public virtual void iCommonInit() { throw new System.NotImplementedException(); }
        protected virtual bool iInitRootFolderPath() { throw new System.NotImplementedException(); }
        protected virtual int iInitToolboxVaultName(string p0) { throw new System.NotImplementedException(); }
        protected virtual bool iLoginToToolboxVault() { throw new System.NotImplementedException(); }
        public bool IsValid() { throw new System.NotImplementedException(); }
        public bool MakeCopyOfFile(string p0, string p1) { throw new System.NotImplementedException(); }
        public bool MoveFile(string p0, string p1) { throw new System.NotImplementedException(); }
        public bool RenameFile(string p0, string p1) { throw new System.NotImplementedException(); }
        public void SetupFolderAndFileRights(string p0) { throw new System.NotImplementedException(); }
        public IEdmVault7 Vault { get; set; }
    }

}
