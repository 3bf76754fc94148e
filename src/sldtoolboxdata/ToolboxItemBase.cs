using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ToolboxConfiguration;

namespace sldtoolboxdata
{
    /// <summary>
    /// A node of the library tree: a folder or a part file below the parts folder. Changes to the
    /// tree are kept in memory and reach the disk and the database when the library is saved: an
    /// item remembers where it lay on disk when it was loaded or last saved (null for a new item),
    /// and Save moves, creates or copies it to where the tree now puts it.
    /// </summary>
    public abstract partial class ToolboxItemBase : INotifyPropertyChanged
    {
        protected ToolboxDirectory iParent;
        protected ObservableCollection<ToolboxItemBase> iChildren;
        private ToolboxDirtyFlags iDirty;
        private bool iIsCut;
        internal string iSavedPath;
        private List<ConfigurableItemBase> iConfigurableItems;
        internal ObservableCollection<CustomPropertyApplication> iCustomProperties;
        private string iWorkingExpression;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string sName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sName));
            }
        }

        /// <summary>
        /// The sub-folders and part files of a folder; null for a part file.
        /// </summary>
        public ObservableCollection<ToolboxItemBase> Children
        {
            get { return iChildren; }
        }

        public ToolboxDirectory Parent
        {
            get { return iParent; }
            set { iParent = value; }
        }

        public RootToolboxDirectory Root
        {
            get
            {
                ToolboxItemBase item = this;
                while (item.Parent != null)
                {
                    item = item.Parent;
                }
                return item as RootToolboxDirectory;
            }
        }

        /// <summary>
        /// The library this item belongs to; an item not yet in the tree uses the library opened
        /// last.
        /// </summary>
        internal ToolboxLibrary Library
        {
            get { return Root != null ? Root.Library : ToolboxLibrary.Current; }
        }

        public abstract string Title { get; set; }

        public abstract bool Enabled { get; }

        /// <summary>
        /// Where the tree puts the item on disk now.
        /// </summary>
        internal abstract string DiskPath { get; }

        /// <summary>
        /// The item's name on disk: the folder name or the file name.
        /// </summary>
        internal abstract string DiskName { get; set; }

        /// <summary>
        /// The path below the parts folder, e.g. ansi\bolts; empty for the root.
        /// </summary>
        public string RelativePath
        {
            get
            {
                string sRoot = Root != null ? Root.DiskPath : "";
                string sPath = DiskPath;
                if (sRoot.Length > 0 && sPath.StartsWith(sRoot, StringComparison.OrdinalIgnoreCase))
                {
                    sPath = sPath.Substring(sRoot.Length).TrimStart(Path.DirectorySeparatorChar);
                }
                return sPath.Replace(Path.DirectorySeparatorChar, '\\');
            }
        }

        /// <summary>
        /// Setting adds the flags given to those already set; setting None clears them.
        /// </summary>
        public ToolboxDirtyFlags Dirty
        {
            get { return iDirty; }
            set
            {
                iDirty = value == ToolboxDirtyFlags.None ? value : iDirty | value;
                OnPropertyChanged("Dirty");
            }
        }

        /// <summary>
        /// Marked by a cut until it is pasted.
        /// </summary>
        public bool IsCut
        {
            get { return iIsCut; }
            set { iIsCut = value; }
        }

        public bool IsGettingRemoved { get; set; }

        /// <summary>
        /// True when this item or one below it was moved, or had items moved in or out, since
        /// the last save.
        /// </summary>
        public bool HasAnyMoveItems()
        {
            foreach (ToolboxItemBase item in AllItems())
            {
                if ((item.Dirty & (ToolboxDirtyFlags.FileMoved | ToolboxDirtyFlags.MoveChildren)) != ToolboxDirtyFlags.None)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when item lies anywhere below this one.
        /// </summary>
        public bool HasChild(ToolboxItemBase item)
        {
            for (ToolboxItemBase p = item != null ? item.Parent : null; p != null; p = p.Parent)
            {
                if (p == this)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a part file of this item or below it is open in another program; their
        /// paths are listed in sLockedFiles. bFirstOnly stops at the first one found.
        /// </summary>
        public bool IsLocked(ref string sLockedFiles, bool bFirstOnly)
        {
            bool bLocked = false;
            foreach (ToolboxItemBase item in AllItems())
            {
                if (item is ToolboxFile && item.iSavedPath != null && File.Exists(item.iSavedPath))
                {
                    try
                    {
                        using (File.Open(item.iSavedPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                        {
                        }
                    }
                    catch (IOException)
                    {
                        sLockedFiles += (bLocked ? ", " : "") + item.iSavedPath;
                        bLocked = true;
                        if (bFirstOnly)
                        {
                            break;
                        }
                    }
                }
            }
            return bLocked;
        }

        /// <summary>
        /// Pastes item into this folder (or, for a part file, into its folder). A cut moves the
        /// item; a copy adds a copy of it with its files and data, each copied part under a new
        /// part number ID. sNewName, when given, is the pasted item's name on disk. A name
        /// already used in the folder gets a number appended.
        /// </summary>
        public void PasteItem(ToolboxItemBase item, string sNewName, bool bCut)
        {
            ToolboxDirectory dest = this as ToolboxDirectory ?? Parent;
            ToolboxItemBase pasted = item;
            if (bCut)
            {
                item.IsCut = false;
                item.Parent.Children.Remove(item);
                item.Parent.Dirty = ToolboxDirtyFlags.MoveChildren | ToolboxDirtyFlags.NeedsSave;
                item.Dirty = ToolboxDirtyFlags.FileMoved | ToolboxDirtyFlags.NeedsSave;
            }
            else
            {
                pasted = item.CopyItem();
            }
            if (!string.IsNullOrEmpty(sNewName))
            {
                pasted.DiskName = sNewName;
            }
            dest.AddItem(pasted);
        }

        /// <summary>
        /// A new item, not yet saved, holding a copy of this one.
        /// </summary>
        internal abstract ToolboxItemBase CopyItem();

        /// <summary>
        /// This item and every item below it.
        /// </summary>
        internal IEnumerable<ToolboxItemBase> AllItems()
        {
            yield return this;
            if (Children != null)
            {
                foreach (ToolboxItemBase child in Children)
                {
                    foreach (ToolboxItemBase item in child.AllItems())
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// The part files this item stands for: itself, or those below the folder.
        /// </summary>
        internal List<ToolboxFile> FilesBelow()
        {
            return this is ToolboxFile ? new List<ToolboxFile> { (ToolboxFile)this } : ((ToolboxDirectory)this).Files();
        }

        #region Configurable items and expressions

        /// <summary>
        /// What the parts page offers to configure on this item.
        /// </summary>
        public IEnumerable ConfigurableItems
        {
            get
            {
                if (iConfigurableItems == null)
                {
                    iConfigurableItems = MakeConfigurableItems();
                }
                return iConfigurableItems;
            }
        }

        internal abstract List<ConfigurableItemBase> MakeConfigurableItems();

        internal void ResetConfigurableItems()
        {
            iConfigurableItems = null;
            OnPropertyChanged("ConfigurableItems");
        }

        /// <summary>
        /// The configurable item of the expression that fills eType.
        /// </summary>
        public CfgItemStandardProperty getStandardPropertyInstance(StandardPropertyType eType)
        {
            foreach (object item in ConfigurableItems)
            {
                if ((eType == StandardPropertyType.PartNumber && item is CfgItemPartNumber) ||
                    (eType == StandardPropertyType.Description && item is CfgItemDescription) ||
                    (eType == StandardPropertyType.Comment && item is CfgItemComment))
                {
                    return (CfgItemStandardProperty)item;
                }
            }
            return null;
        }

        /// <summary>
        /// The fields an expression can name: the solved configuration's columns, and the item's
        /// standard, folder and name, which the parts page's Insert menu offers too.
        /// </summary>
        internal virtual List<string> ExpressionFields()
        {
            return new List<string> { ToolboxSolver.ConfigNameColumn, ToolboxSolver.DesignationColumn, StandardField, FolderField, PartNameField };
        }

        internal const string StandardField = "Standard";
        internal const string FolderField = "Folder";
        internal const string PartNameField = "Part Name";

        /// <summary>
        /// The value of a field given by the item's place in the tree: its standard (the folder
        /// below the parts folder it lies in), its folder or its own name; else null.
        /// </summary>
        internal string TreeValue(string sField)
        {
            if (sField == StandardField)
            {
                ToolboxItemBase standard = this;
                while (standard.Parent != null && standard.Parent.Parent != null)
                {
                    standard = standard.Parent;
                }
                return standard.Parent != null ? standard.Title : null;
            }
            if (sField == FolderField)
            {
                return Parent != null ? Parent.Title : null;
            }
            return sField == PartNameField ? Title : null;
        }

        /// <summary>
        /// The value of field in a sample configuration of the item, or null.
        /// </summary>
        internal virtual string SampleValue(string sField)
        {
            return null;
        }

        /// <summary>
        /// Starts the expression being built anew.
        /// </summary>
        public void resetExpression()
        {
            iWorkingExpression = null;
        }

        /// <summary>
        /// Adds sInput to the expression being built and returns it: a field name (spaces aside,
        /// any case) as "[field]", any other text as it is. Null returns the expression unchanged.
        /// </summary>
        public string GetExpressionStringValue(string sInput)
        {
            if (sInput != null)
            {
                string sField = ExpressionFields().Find(f => string.Compare(f.Replace(" ", ""), sInput.Replace(" ", ""), true) == 0);
                iWorkingExpression = (iWorkingExpression ?? "") + (sField != null ? "[" + sField + "]" : sInput);
            }
            return iWorkingExpression ?? "";
        }

        /// <summary>
        /// The expression with each field replaced by its value in a sample configuration; a
        /// field with no sample value keeps its name.
        /// </summary>
        public string Evaluate(string sExpression)
        {
            return ToolboxSolver.Resolve(sExpression ?? "", f => SampleValue(f) ?? TreeValue(f) ?? f);
        }

        #endregion

        #region Custom properties

        /// <summary>
        /// Each custom property of the library as it applies to this item.
        /// </summary>
        public ObservableCollection<CustomPropertyApplication> CustomProperties
        {
            get
            {
                if (iCustomProperties == null && Root != null)
                {
                    iCustomProperties = new ObservableCollection<CustomPropertyApplication>(Root.Definitions.Select(d => new CustomPropertyApplication(d, this)));
                }
                return iCustomProperties;
            }
        }

        public CustomPropertyApplications CustomPropertyApplications
        {
            get { return new CustomPropertyApplications(this); }
        }

        public void RefreshCustomProperties()
        {
            iCustomProperties = null;
            OnPropertyChanged("CustomProperties");
        }

        /// <summary>
        /// The configurations of the parts change with their custom properties: they are solved
        /// again.
        /// </summary>
        public void RefreshCustomPropertiesDataSet()
        {
            foreach (ToolboxFile file in FilesBelow())
            {
                file.ResetSolver();
                file.RaiseDataChanged(true);
            }
        }

        /// <summary>
        /// The library's definition that definition was cloned from takes over its changes; its
        /// one caller passes bChanged true.
        /// </summary>
        public void UpdateCustomProperty(CustomPropertyDefinition definition, bool bChanged)
        {
            Root.UpdateUnappliedCustomProperty(definition);
        }

        #endregion

        /// <summary>
        /// Writes one line per item, this one and those below it, indented two spaces a level:
        /// a folder as its title and a separator, a part file as title, file name, part number
        /// ID and enabled state separated by tabs.
        /// </summary>
        public void Dump(TextWriter writer)
        {
            iDump(writer, "");
        }

        private void iDump(TextWriter writer, string sIndent)
        {
            ToolboxFile file = this as ToolboxFile;
            if (file != null)
            {
                writer.WriteLine(sIndent + Title + "\t" + file.ShortFilename + "\t" + file.PartNumberID + "\t" + (Enabled ? "enabled" : "disabled"));
            }
            else
            {
                writer.WriteLine(sIndent + Title + "\\");
            }
            if (Children != null)
            {
                foreach (ToolboxItemBase child in Children)
                {
                    child.iDump(writer, sIndent + "  ");
                }
            }
        }
    }
}
