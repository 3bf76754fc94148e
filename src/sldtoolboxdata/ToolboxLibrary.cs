using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using ToolboxConfiguration;

namespace sldtoolboxdata
{
    /// <summary>
    /// The library of parts: the tree of folders and part files below the parts folder, with
    /// the parts' data in the database. Changes stay in memory until Save.
    /// </summary>
    public class ToolboxLibrary
    {
        private static ToolboxLibrary iCurrent;
        private static PDMWEToolBoxUtils iPDMUtils;
        private RootToolboxDirectory iRoot;
        private LibraryStore iStore;
        private string iErrorMessages = "";

        /// <summary>
        /// Loads the tree below sPartsPath. pdmUtils is the vault the library lies in, or null.
        /// </summary>
        public ToolboxLibrary(DbDatabase db, string sPartsPath, PDMWEToolBoxUtils pdmUtils)
        {
            iCurrent = this;
            iPDMUtils = pdmUtils;
            iStore = new LibraryStore(db);
            iRoot = new RootToolboxDirectory(this, sPartsPath);
            iRoot.LoadChildren(iStore.ReadParts());
        }

        /// <summary>
        /// The library opened last; a part file not yet in the tree works with it.
        /// </summary>
        internal static ToolboxLibrary Current
        {
            get { return iCurrent; }
        }

        /// <summary>
        /// The vault of the library opened last, or null when it lies in none. Static because
        /// the program has one library, which the save window reads it through.
        /// </summary>
        public static PDMWEToolBoxUtils PDMUtils
        {
            get { return iPDMUtils; }
        }

        internal LibraryStore Store
        {
            get { return iStore; }
        }

        /// <summary>
        /// The root of the tree, the parts folder.
        /// </summary>
        public ToolboxDirectory ToolboxDirectory
        {
            get { return iRoot; }
        }

        /// <summary>
        /// How many steps Save takes: one per item to save and one per deleted item.
        /// </summary>
        public int DirtyFileCount
        {
            get
            {
                return iRoot.iDeletedItems.Count + new List<ToolboxItemBase>(iRoot.AllItems()).FindAll(iNeedsSave).Count;
            }
        }

        /// <summary>
        /// What went wrong in the last Save, one line per failure.
        /// </summary>
        public string ErrorMessages
        {
            get { return iErrorMessages; }
        }

        /// <summary>
        /// The folder at sPath, with or without a closing separator, or null.
        /// </summary>
        public ToolboxDirectory GetDirectory(string sPath)
        {
            string sFind = sPath.TrimEnd('\\', '/', Path.DirectorySeparatorChar);
            foreach (ToolboxItemBase item in iRoot.AllItems())
            {
                if (item is ToolboxDirectory && string.Compare(item.DiskPath, sFind, true) == 0)
                {
                    return (ToolboxDirectory)item;
                }
            }
            return null;
        }

        public IToolboxFile LoadByPartNumberID(string sPartNumberID)
        {
            foreach (ToolboxFile file in iRoot.Files())
            {
                if (file.PartNumberID.Length > 0 && file.PartNumberID == sPartNumberID)
                {
                    return file;
                }
            }
            return null;
        }

        /// <summary>
        /// The part of the tree whose file lies at sPath on disk, or null.
        /// </summary>
        internal ToolboxFile FindFile(string sPath)
        {
            return iRoot.Files().Find(f => f.iSavedPath != null && string.Compare(f.iSavedPath, sPath, true) == 0);
        }

        /// <summary>
        /// sBase, or sBase with "_2", "_3", ... appended, whichever no part uses yet.
        /// </summary>
        internal string NewPartNumberID(string sBase)
        {
            HashSet<string> used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ToolboxFile file in iRoot.Files())
            {
                used.Add(file.PartNumberID);
            }
            string sID = sBase;
            for (int n = 2; used.Contains(sID); n++)
            {
                sID = sBase + "_" + n;
            }
            return sID;
        }

        /// <summary>
        /// Copies the part sOldPartNumberID of the standard folder sOldStandard into the standard
        /// folder sNewStandard, in the same sub-folders, made when missing. The copy's file name
        /// has the new standard's name for the old one (or is numbered when it has none), its
        /// TBOX_Standard is the new standard, and sNewPartNumberID returns its new part number ID,
        /// or "" when there is no such part. The copy is written on Save.
        /// </summary>
        public void CopyFileTo(string sOldPartNumberID, string sOldStandard, string sNewStandard, ref string sNewPartNumberID)
        {
            sNewPartNumberID = "";
            ToolboxFile source = LoadByPartNumberID(sOldPartNumberID) as ToolboxFile;
            ToolboxDirectory oldStd = GetDirectory(Path.Combine(iRoot.DiskPath, sOldStandard));
            if (source == null || oldStd == null || !oldStd.HasChild(source))
            {
                return;
            }
            List<string> folders = new List<string>();
            for (ToolboxDirectory dir = source.Parent; dir != oldStd; dir = dir.Parent)
            {
                folders.Insert(0, dir.Title);
            }
            folders.Insert(0, sNewStandard);
            ToolboxDirectory dest = iRoot;
            foreach (string sFolder in folders)
            {
                ToolboxDirectory next = GetDirectory(Path.Combine(dest.DiskPath, sFolder));
                if (next == null)
                {
                    next = new ToolboxDirectory(sFolder, dest);
                    dest.AddChild(next);
                }
                dest = next;
            }
            ToolboxFile copy = (ToolboxFile)source.CopyItem();
            int nAt = source.ShortFilename.IndexOf(sOldStandard, StringComparison.OrdinalIgnoreCase);
            if (nAt >= 0)
            {
                copy.DiskName = source.ShortFilename.Remove(nAt, sOldStandard.Length).Insert(nAt, sNewStandard);
            }
            copy.SetPropertyValue("TBOX_Standard", sNewStandard);
            dest.AddItem(copy);
            sNewPartNumberID = copy.PartNumberID;
        }

        /// <summary>
        /// Writes every change since the last save: removes the deleted items from disk and
        /// database, then walks the tree making each folder and part file lie where the tree puts
        /// it (new ones created or copied, moved and renamed ones moved) and writing the data of
        /// the changed parts. One progress report per step counted by DirtyFileCount; a cancel
        /// stops after the current step. eSaveFailed when a step failed or the save was
        /// cancelled, with ErrorMessages telling which.
        /// </summary>
        public ErrorEnums Save(BackgroundWorker worker)
        {
            iErrorMessages = "";
            List<ToolboxItemBase> steps = new List<ToolboxItemBase>(iRoot.iDeletedItems);
            steps.AddRange(new List<ToolboxItemBase>(iRoot.AllItems()).FindAll(iNeedsSave));
            using (SQLiteTransaction transaction = iStore.BeginTransaction())
            {
                foreach (ToolboxItemBase item in steps)
                {
                    if (worker != null && worker.CancellationPending)
                    {
                        iErrorMessages += "The save was cancelled." + Environment.NewLine;
                        break;
                    }
                    try
                    {
                        if (iRoot.iDeletedItems.Contains(item))
                        {
                            iDelete(item);
                            iRoot.iDeletedItems.Remove(item);
                        }
                        else
                        {
                            iSaveItem(item);
                        }
                    }
                    catch (Exception e)
                    {
                        iErrorMessages += item.Title + ": " + e.Message + Environment.NewLine;
                    }
                    if (worker != null)
                    {
                        worker.ReportProgress(0);
                    }
                }
                transaction.Commit();
            }
            return iErrorMessages.Length == 0 ? ErrorEnums.eOK : ErrorEnums.eSaveFailed;
        }

        /// <summary>
        /// True for an item changed, new, or no longer where it lay on disk (as below a moved
        /// folder, whose parts' rows must follow), and for the root while its custom property
        /// definitions are unsaved.
        /// </summary>
        private static bool iNeedsSave(ToolboxItemBase item)
        {
            return item.Dirty != ToolboxDirtyFlags.None || item.iSavedPath == null || string.Compare(item.iSavedPath, item.DiskPath, true) != 0
                || (item is RootToolboxDirectory && ((RootToolboxDirectory)item).iDefinitionsChanged);
        }

        private void iDelete(ToolboxItemBase item)
        {
            foreach (ToolboxItemBase one in item.AllItems())
            {
                ToolboxFile file = one as ToolboxFile;
                if (file != null && file.PartID > 0)
                {
                    iStore.DeletePart(file.PartID);
                    file.PartID = 0;
                }
            }
            if (item.iSavedPath != null)
            {
                if (item is ToolboxFile)
                {
                    File.Delete(item.iSavedPath);
                }
                else if (Directory.Exists(item.iSavedPath))
                {
                    Directory.Delete(item.iSavedPath, true);
                }
            }
        }

        /// <summary>
        /// Puts one item where the tree says; the items below a folder are saved as steps of
        /// their own.
        /// </summary>
        private void iSaveItem(ToolboxItemBase item)
        {
            string sPath = item.DiskPath;
            ToolboxFile file = item as ToolboxFile;
            if (item.iSavedPath == null)
            {
                if (file != null)
                {
                    File.Copy(file.iSourcePath, sPath);
                }
                else
                {
                    Directory.CreateDirectory(sPath);
                }
            }
            else if (string.Compare(item.iSavedPath, sPath, true) != 0)
            {
                if (file != null)
                {
                    File.Move(item.iSavedPath, sPath);
                }
                else
                {
                    Directory.Move(item.iSavedPath, sPath);
                    iRebase(item.iSavedPath, sPath);
                }
            }
            item.iSavedPath = sPath;
            if (item is RootToolboxDirectory)
            {
                ((RootToolboxDirectory)item).SaveDefinitions();
            }
            if (file != null)
            {
                file.iSourcePath = null;
                file.SaveData();
            }
            item.Dirty = ToolboxDirtyFlags.None;
        }

        /// <summary>
        /// After a folder moved from sOld to sNew, the items that lay below it, and the files that
        /// new copies are to be made from, lie below sNew.
        /// </summary>
        private void iRebase(string sOld, string sNew)
        {
            string sOldPrefix = sOld + Path.DirectorySeparatorChar;
            List<ToolboxItemBase> items = new List<ToolboxItemBase>(iRoot.AllItems());
            items.AddRange(iRoot.iDeletedItems);
            foreach (ToolboxItemBase item in items)
            {
                item.iSavedPath = iRebasePath(item.iSavedPath, sOldPrefix, sNew);
                if (item is ToolboxFile)
                {
                    ((ToolboxFile)item).iSourcePath = iRebasePath(((ToolboxFile)item).iSourcePath, sOldPrefix, sNew);
                }
            }
        }

        private static string iRebasePath(string sPath, string sOldPrefix, string sNew)
        {
            if (sPath != null && sPath.StartsWith(sOldPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return sNew + sPath.Substring(sOldPrefix.Length - 1);
            }
            return sPath;
        }
    }
}
