using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace sldtoolboxdata
{
    /// <summary>
    /// What ToolboxLibrary.LoadByPartNumberID finds: a part file of the library.
    /// </summary>
    public interface IToolboxFile
    {
        string PartNumberID { get; }
    }

    /// <summary>
    /// A part file (.sldprt) of the library with its data, the ItemDataSet: the tables
    /// "properties" (name/value rows, the TBOX_ names), "config" (one row per rule),
    /// "partnumbers" (the part number, description and comment of each configuration) and the
    /// data tables the rules read their values from (a user part's is "Userlib_data"). The data
    /// lives in the database and is read when first needed.
    /// </summary>
    public partial class ToolboxFile : ToolboxItemBase, IToolboxFile
    {
        public delegate void ToolboxFileDataChangedHandler(bool bRegenRules);

        /// <summary>
        /// Raised when the part's data changed so that its configurations must be solved again;
        /// bRegenRules asks for the rules to be read again too.
        /// </summary>
        public event ToolboxFileDataChangedHandler OnToolboxFileDataChanged;

        private string iFileName = "";
        private long iPartID;
        private string iPartNumberID = "";
        private DataSet iDataSet;
        /// <summary>
        /// For a part not yet saved: the file its part file is copied from on save.
        /// </summary>
        internal string iSourcePath;

        public ToolboxFile()
        {
        }

        internal void SetLoaded(ToolboxDirectory parent, string sPath)
        {
            iParent = parent;
            iFileName = Path.GetFileName(sPath);
            iSavedPath = sPath;
        }

        internal void SetPartRow(long lPartID, string sPartNumberID)
        {
            iPartID = lPartID;
            iPartNumberID = sPartNumberID;
        }

        internal long PartID
        {
            get { return iPartID; }
            set { iPartID = value; }
        }

        internal void RaiseDataChanged(bool bRegenRules)
        {
            if (OnToolboxFileDataChanged != null)
            {
                OnToolboxFileDataChanged(bRegenRules);
            }
        }

        /// <summary>
        /// The full path of the part file.
        /// </summary>
        public string Filename
        {
            get { return DiskPath; }
        }

        public string ShortFilename
        {
            get { return iFileName; }
        }

        internal override string DiskPath
        {
            get { return Parent != null ? Path.Combine(Parent.DiskPath, iFileName) : iSourcePath; }
        }

        internal override string DiskName
        {
            get { return iFileName; }
            set
            {
                iFileName = Path.HasExtension(value) ? value : value + ".sldprt";
                Dirty = ToolboxDirtyFlags.FileMoved | ToolboxDirtyFlags.NeedsSave;
            }
        }

        /// <summary>
        /// The part's TBOX_Title, or its file name without extension when it has none.
        /// </summary>
        public override string Title
        {
            get
            {
                string sTitle = GetPropertyValue("TBOX_Title");
                return sTitle.Length > 0 ? sTitle : Path.GetFileNameWithoutExtension(iFileName);
            }
            set
            {
                SetPropertyValue("TBOX_Title", value);
                OnPropertyChanged("Title");
            }
        }

        public string PartNumberID
        {
            get { return iPartNumberID; }
        }

        public void GetPartNumberID(ref string sPartNumberID)
        {
            sPartNumberID = iPartNumberID;
        }

        /// <summary>
        /// TBOX_Enabled; a part without it is enabled.
        /// </summary>
        public override bool Enabled
        {
            get { return GetPropertyValue("TBOX_Enabled").Length == 0 || IsTrue(GetPropertyValue("TBOX_Enabled")); }
        }

        internal void SetEnabled(bool bEnabled)
        {
            SetPropertyValue("TBOX_Enabled", bEnabled.ToString());
        }

        public bool IsUserPart
        {
            get { return IsTrue(GetPropertyValue("TBOX_IsUserPart")); }
        }

        public bool IsSmartFastener
        {
            get { return IsTrue(GetPropertyValue("TBOX_IsSmartFastener")); }
        }

        /// <summary>
        /// From TBOX_ComponentType: Washer, Pin, Bolt and CountersunkBolt have their own kind,
        /// every other type is eSM_COMPONENT_OTHER.
        /// </summary>
        public ToolboxComponentType ComponentType
        {
            get
            {
                switch (GetPropertyValue("TBOX_ComponentType").ToUpperInvariant())
                {
                    case "WASHER":
                        return ToolboxComponentType.eSM_COMPONENT_WASHERS;
                    case "PIN":
                        return ToolboxComponentType.eSM_COMPONENT_PINS;
                    case "BOLT":
                    case "COUNTERSUNKBOLT":
                        return ToolboxComponentType.eSM_COMPONENT_BOLTS_AND_SCREWS;
                    case "BURR":
                        return ToolboxComponentType.eSM_COMPONENT_BURRS;
                }
                return ToolboxComponentType.eSM_COMPONENT_OTHER;
            }
        }

        public string GetProperty(ToolboxProperties eProperty)
        {
            switch (eProperty)
            {
                case ToolboxProperties.StandardProperty:
                    return GetPropertyValue("TBOX_BaseStandard");
                case ToolboxProperties.FamilyType:
                    return GetPropertyValue("TBOX_FamilyType");
                case ToolboxProperties.PinType:
                    return GetPropertyValue("TBOX_PinType");
                case ToolboxProperties.eShortDescr:
                    return GetPropertyValue("TBOX_ShortDescr");
                case ToolboxProperties.eDescr:
                    return GetPropertyValue("TBOX_Descr");
                case ToolboxProperties.HardwareName:
                    return GetPropertyValue("TBOX_HardwareName");
                case ToolboxProperties.Standard:
                    return GetPropertyValue("TBOX_Standard");
            }
            return iPartNumberID;
        }

        internal static bool IsTrue(string sValue)
        {
            return string.Compare(sValue, "true", true) == 0 || sValue == "1" || string.Compare(sValue, "yes", true) == 0;
        }

        /// <summary>
        /// The part's tables; read from the database on first use.
        /// </summary>
        public DataSet ItemDataSet
        {
            get
            {
                if (iDataSet == null)
                {
                    iDataSet = iPartID > 0 && Library != null ? Library.Store.LoadDataSet(iPartID) : new DataSet();
                }
                return iDataSet;
            }
            set
            {
                iDataSet = value;
            }
        }

        internal bool IsDataLoaded
        {
            get { return iDataSet != null; }
        }

        /// <summary>
        /// The value of the properties row named sName, or "" when there is none.
        /// </summary>
        internal string GetPropertyValue(string sName)
        {
            DataTable props = ItemDataSet.Tables["properties"];
            if (props != null)
            {
                foreach (DataRow row in props.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && sName.Equals(row["name"] as string))
                    {
                        return row["value"] as string ?? "";
                    }
                }
            }
            return "";
        }

        internal void SetPropertyValue(string sName, string sValue)
        {
            DataTable props = ItemDataSet.Tables["properties"];
            if (props == null)
            {
                props = ItemDataSet.Tables.Add("properties");
                props.Columns.Add("name", typeof(string));
                props.Columns.Add("value", typeof(string));
            }
            foreach (DataRow row in props.Rows)
            {
                if (row.RowState != DataRowState.Deleted && sName.Equals(row["name"] as string))
                {
                    row["value"] = sValue;
                    Dirty = ToolboxDirtyFlags.Property | ToolboxDirtyFlags.NeedsSave;
                    return;
                }
            }
            props.Rows.Add(sName, sValue);
            Dirty = ToolboxDirtyFlags.Property | ToolboxDirtyFlags.NeedsSave;
        }

        /// <summary>
        /// Takes the data of the library part at sFilename into this new, unsaved part, whose
        /// file is copied from there on save. A file that is not a part of the library has no
        /// toolbox data.
        /// </summary>
        public ErrorEnums Load(string sFilename)
        {
            ToolboxLibrary library = ToolboxLibrary.Current;
            ToolboxFile source = library != null ? library.FindFile(Path.GetFullPath(sFilename)) : null;
            if (source == null || source.PartID == 0)
            {
                return ErrorEnums.errSldToolboxDataInitFail;
            }
            iFileName = source.ShortFilename;
            iSourcePath = source.iSavedPath;
            iPartNumberID = source.PartNumberID;
            iDataSet = source.ItemDataSet.Copy();
            return ErrorEnums.NoError;
        }

        /// <summary>
        /// Makes the part taken in by Load a user part of its own, under a new part number ID.
        /// </summary>
        public void UpdateuserPart()
        {
            iPartNumberID = ToolboxLibrary.Current.NewPartNumberID(Path.GetFileNameWithoutExtension(iFileName));
            SetPropertyValue("TBOX_IsUserPart", "True");
        }

        /// <summary>
        /// A new user part for the part file sFilename, to be copied into destDir on save: one
        /// configuration, "Default", named by its Userlib_data row, and the config rows 1 (the
        /// controller), 998 (comment) and 999 (configuration name) the data editor expects of a
        /// part added without data.
        /// </summary>
        public static ToolboxFile CreateUserFile(string sFilename, ref ErrorEnums error, ToolboxDirectory destDir)
        {
            if (!File.Exists(sFilename))
            {
                error = ErrorEnums.errSldToolboxDataInitFail;
                return null;
            }
            ToolboxFile file = new ToolboxFile();
            file.iFileName = Path.GetFileName(sFilename);
            file.iSourcePath = sFilename;
            file.iParent = destDir;
            file.iPartNumberID = destDir.Library.NewPartNumberID(Path.GetFileNameWithoutExtension(sFilename));
            file.iDataSet = new DataSet();
            file.SetPropertyValue("TBOX_Title", Path.GetFileNameWithoutExtension(sFilename));
            file.SetPropertyValue("TBOX_Enabled", "True");
            file.SetPropertyValue("TBOX_IsUserPart", "True");
            file.SetPropertyValue("TBOX_ComponentSource", "UserAddedWithoutData");
            DataTable config = NewConfigTable();
            config.Rows.Add(1, "", "Hidden", true, false, "Userlib_data", "[ConfigName]", "", "", "", "", "", "");
            config.Rows.Add(998, "Comment", "Hidden", false, false, "", "", "", "", "", "", "", "");
            config.Rows.Add(999, "Configuration Name", "Edit", false, false, "Userlib_data", "[ConfigName]", "", "", "", "", "", "999");
            file.iDataSet.Tables.Add(config);
            DataTable data = file.iDataSet.Tables.Add("Userlib_data");
            data.Columns.Add("Enabled", typeof(bool));
            data.Columns.Add("ConfigName", typeof(string));
            data.Rows.Add(true, "Default");
            file.iDataSet.Tables.Add(PartNumbers.NewTable());
            file.Dirty = ToolboxDirtyFlags.FileMoved | ToolboxDirtyFlags.NeedsSave;
            return file;
        }

        /// <summary>
        /// An empty config table with the columns the data editor checks, in its order.
        /// </summary>
        internal static DataTable NewConfigTable()
        {
            DataTable config = new DataTable("config");
            config.Columns.Add("Grid_Item_Number", typeof(int));
            config.Columns.Add("Grid_Item_Name", typeof(string));
            config.Columns.Add("Grid_Item_Type", typeof(string));
            config.Columns.Add("Controller", typeof(bool));
            config.Columns.Add("NoUnitConversion", typeof(bool));
            foreach (string sColumn in new string[] { "AltDataSource", "ValueList", "Dimension", "RelationField", "OnFeatures", "OffFeatures", "OrderBy", "ParameterID" })
            {
                config.Columns.Add(sColumn, typeof(string));
            }
            return config;
        }

        internal override ToolboxItemBase CopyItem()
        {
            ToolboxFile copy = new ToolboxFile();
            copy.iFileName = iFileName;
            copy.iSourcePath = iSavedPath ?? iSourcePath;
            copy.iDataSet = ItemDataSet.Copy();
            copy.iPartNumberID = Library.NewPartNumberID(iPartNumberID.Length > 0 ? iPartNumberID : Path.GetFileNameWithoutExtension(iFileName));
            copy.CopyCustomPropertiesFrom(this);
            return copy;
        }
    }
}
