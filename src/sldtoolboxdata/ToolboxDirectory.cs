using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using ToolboxConfiguration;

namespace sldtoolboxdata
{
    /// <summary>
    /// A folder of the library. Its title is its name on disk, so renaming it moves the folder
    /// when the library is saved.
    /// </summary>
    public partial class ToolboxDirectory : ToolboxItemBase
    {
        private string iName;

        /// <summary>
        /// A new folder named by the last part of sPath; it is created on disk when the library
        /// is saved.
        /// </summary>
        public ToolboxDirectory(string sPath, ToolboxDirectory parent)
        {
            iName = Path.GetFileName(sPath.TrimEnd('\\', '/', Path.DirectorySeparatorChar));
            iParent = parent;
            iChildren = new ObservableCollection<ToolboxItemBase>();
        }

        public override string Title
        {
            get { return iName; }
            set { DiskName = value; }
        }

        internal override string DiskName
        {
            get { return iName; }
            set
            {
                if (iName != value)
                {
                    iName = value;
                    Dirty = ToolboxDirtyFlags.FileMoved | ToolboxDirtyFlags.NeedsSave;
                    if (Parent != null)
                    {
                        Parent.Dirty = ToolboxDirtyFlags.MoveChildren | ToolboxDirtyFlags.NeedsSave;
                    }
                    OnPropertyChanged("Title");
                }
            }
        }

        internal override string DiskPath
        {
            get { return Path.Combine(Parent.DiskPath, iName); }
        }

        /// <summary>
        /// The folder's path, ending in a path separator.
        /// </summary>
        public string FullPath
        {
            get { return DiskPath + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// A folder counts as enabled while it holds an enabled part.
        /// </summary>
        public override bool Enabled
        {
            get { return HasEnabledFiles; }
        }

        public bool HasEnabledFiles
        {
            get { return Files().Exists(f => f.Enabled); }
        }

        /// <summary>
        /// True when a smart fastener of the library's own (not a user part) lies below.
        /// </summary>
        public bool HasSmartFastenersFiles
        {
            get { return Files().Exists(f => f.IsSmartFastener && !f.IsUserPart); }
        }

        /// <summary>
        /// The part files of this folder and of those below it.
        /// </summary>
        internal List<ToolboxFile> Files()
        {
            List<ToolboxFile> files = new List<ToolboxFile>();
            foreach (ToolboxItemBase item in AllItems())
            {
                if (item is ToolboxFile)
                {
                    files.Add((ToolboxFile)item);
                }
            }
            return files;
        }

        public void AddChild(ToolboxDirectory dir)
        {
            AddItem(dir);
        }

        /// <summary>
        /// Puts item into this folder, numbering its name when the folder (or, for a part file,
        /// the library) already uses it.
        /// </summary>
        internal void AddItem(ToolboxItemBase item)
        {
            string sName = item.DiskName;
            string sExt = item is ToolboxFile ? Path.GetExtension(sName) : "";
            string sBase = sName.Substring(0, sName.Length - sExt.Length);
            for (int n = 2; NameTaken(item, sName); n++)
            {
                sName = sBase + " (" + n + ")" + sExt;
            }
            if (sName != item.DiskName)
            {
                item.DiskName = sName;
            }
            item.Parent = this;
            if (item.iSavedPath == null)
            {
                item.Dirty = ToolboxDirtyFlags.NeedsSave;
            }
            Children.Add(item);
            Dirty = ToolboxDirtyFlags.MoveChildren | ToolboxDirtyFlags.NeedsSave;
        }

        private bool NameTaken(ToolboxItemBase item, string sName)
        {
            foreach (ToolboxItemBase child in Children)
            {
                if (child != item && string.Compare(child.DiskName, sName, true) == 0)
                {
                    return true;
                }
            }
            return item is ToolboxFile && Root != null && Root.FindToolboxFileByFilename(sName, true) != null;
        }

        public void RemoveChild(ToolboxItemBase item)
        {
            Children.Remove(item);
            Dirty = ToolboxDirtyFlags.NeedsSave;
        }

        /// <summary>
        /// The first part file named sFilename (no folder) in this folder, or also below it when
        /// bRecursive is set.
        /// </summary>
        public ToolboxFile FindToolboxFileByFilename(string sFilename, bool bRecursive)
        {
            foreach (ToolboxItemBase child in Children)
            {
                ToolboxFile file = child as ToolboxFile;
                if (file != null && string.Compare(file.ShortFilename, sFilename, true) == 0)
                {
                    return file;
                }
            }
            if (bRecursive)
            {
                foreach (ToolboxItemBase child in Children)
                {
                    ToolboxDirectory dir = child as ToolboxDirectory;
                    ToolboxFile file = dir != null ? dir.FindToolboxFileByFilename(sFilename, true) : null;
                    if (file != null)
                    {
                        return file;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches the folder's latest files from the vault the library lies in; with no vault
        /// there is nothing to fetch.
        /// </summary>
        public ErrorEnums GetLatestFiles()
        {
            ErrorEnums error = ErrorEnums.NoError;
            PDMWEToolBoxUtils pdm = ToolboxLibrary.PDMUtils;
            if (pdm != null && pdm.IsValid())
            {
                pdm.GetLatestFolder(FullPath, 0, 0, ref error);
            }
            return error;
        }

        internal override List<ConfigurableItemBase> MakeConfigurableItems()
        {
            return new List<ConfigurableItemBase> { new CfgItemDirectoryProperties(this), new CfgItemPartNumber(this), new CfgItemDescription(this), new CfgItemComment(this) };
        }

        internal override ToolboxItemBase CopyItem()
        {
            ToolboxDirectory copy = new ToolboxDirectory(iName, null);
            foreach (ToolboxItemBase child in Children)
            {
                ToolboxItemBase childCopy = child.CopyItem();
                childCopy.Parent = copy;
                childCopy.Dirty = ToolboxDirtyFlags.NeedsSave;
                copy.Children.Add(childCopy);
            }
            return copy;
        }

        /// <summary>
        /// Builds the folders and part files below this folder from the disk; parts lists the
        /// part rows of the database by their path below the parts folder.
        /// </summary>
        internal void LoadChildren(Dictionary<string, LibraryStore.PartRow> parts)
        {
            string[] dirs = Directory.GetDirectories(DiskPath);
            Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
            foreach (string sDir in dirs)
            {
                ToolboxDirectory dir = new ToolboxDirectory(sDir, this);
                dir.iSavedPath = sDir;
                Children.Add(dir);
                dir.LoadChildren(parts);
            }
            string[] files = Directory.GetFiles(DiskPath, "*.sldprt");
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string sFile in files)
            {
                ToolboxFile file = new ToolboxFile();
                file.SetLoaded(this, sFile);
                LibraryStore.PartRow row;
                if (parts.TryGetValue(file.RelativePath.ToLowerInvariant(), out row))
                {
                    file.SetPartRow(row.PartID, row.PartNumberID);
                }
                Children.Add(file);
            }
        }
    }

    /// <summary>
    /// The parts folder itself, at the top of the tree. It keeps the items deleted since the
    /// last save, which the save removes from disk and database.
    /// </summary>
    public partial class RootToolboxDirectory : ToolboxDirectory
    {
        private string iRootPath;
        private ToolboxLibrary iLibrary;
        internal List<ToolboxItemBase> iDeletedItems = new List<ToolboxItemBase>();

        internal RootToolboxDirectory(ToolboxLibrary library, string sPath) : base(sPath, null)
        {
            iLibrary = library;
            iRootPath = sPath.TrimEnd('\\', '/', Path.DirectorySeparatorChar);
            iSavedPath = iRootPath;
        }

        internal new ToolboxLibrary Library
        {
            get { return iLibrary; }
        }

        internal override string DiskPath
        {
            get { return iRootPath; }
        }

        public void AddDeletedToolboxItem(ToolboxItemBase item)
        {
            iDeletedItems.Add(item);
            Dirty = ToolboxDirtyFlags.NeedsSave;
        }

        #region Custom property definitions

        private List<CustomPropertyDefinition> iDefinitions;
        private List<string> iDeletedDefinitions = new List<string>();
        private Dictionary<string, string> iRenamedDefinitions = new Dictionary<string, string>();
        /// <summary>
        /// Set from a change of the definitions until they are saved, also where the root's Dirty
        /// is cleared before (as a purge does).
        /// </summary>
        internal bool iDefinitionsChanged;

        /// <summary>
        /// The custom properties of the library, read from the database on first use.
        /// </summary>
        internal List<CustomPropertyDefinition> Definitions
        {
            get
            {
                if (iDefinitions == null)
                {
                    iDefinitions = iLibrary.Store.LoadCustomProperties();
                    iDefinitions.ForEach(d => d.iRoot = this);
                }
                return iDefinitions;
            }
        }

        /// <summary>
        /// Adds a new custom property, applied to no part yet; its callers pass no item.
        /// </summary>
        public void AddUnappliedCustomProperty(object item, CustomPropertyDefinition definition)
        {
            Definitions.Add(definition);
            definition.iRoot = this;
            DefinitionsChanged();
        }

        /// <summary>
        /// The library's definition that definition was cloned from takes over its changes; a
        /// new name carries the parts it applies to along.
        /// </summary>
        public void UpdateUnappliedCustomProperty(CustomPropertyDefinition definition)
        {
            CustomPropertyDefinition original = definition.iOriginal ?? definition;
            if (original.Name != definition.Name)
            {
                string sFirst;
                if (!iRenamedDefinitions.TryGetValue(original.Name, out sFirst))
                {
                    sFirst = original.Name;
                }
                iRenamedDefinitions.Remove(original.Name);
                iRenamedDefinitions[definition.Name] = sFirst;
                foreach (ToolboxFile file in Files())
                {
                    file.RenameApplied(original.Name, definition.Name);
                }
            }
            original.CopyFrom(definition);
            DefinitionsChanged();
        }

        /// <summary>
        /// Removes the custom property from the library and from every part.
        /// </summary>
        public void DeleteCustomProperty(CustomPropertyDefinition definition)
        {
            CustomPropertyDefinition original = definition.iOriginal ?? definition;
            Definitions.Remove(original);
            iDeletedDefinitions.Add(original.Name);
            foreach (ToolboxFile file in Files())
            {
                file.RenameApplied(original.Name, null);
            }
            DefinitionsChanged();
        }

        /// <summary>
        /// A value of definition was turned on or off: the parts it applies to are solved again.
        /// </summary>
        internal void DefinitionValueChanged(CustomPropertyDefinition definition)
        {
            DefinitionsChanged();
            foreach (ToolboxFile file in Files())
            {
                file.RenameApplied(definition.Name, definition.Name);
            }
        }

        private void DefinitionsChanged()
        {
            iDefinitionsChanged = true;
            Dirty = ToolboxDirtyFlags.Definition | ToolboxDirtyFlags.NeedsSave;
        }

        internal void SaveDefinitions()
        {
            iDefinitionsChanged = false;
            if (iDefinitions != null)
            {
                iLibrary.Store.SaveCustomProperties(iDefinitions, iDeletedDefinitions, iRenamedDefinitions);
                iDefinitions.ForEach(d => d.New = false);
                iDeletedDefinitions.Clear();
                iRenamedDefinitions.Clear();
            }
        }

        #endregion
    }
}
