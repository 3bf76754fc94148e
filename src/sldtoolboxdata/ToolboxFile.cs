using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ToolboxConfiguration;

namespace sldtoolboxdata
{
    /// <summary>
    /// What ToolboxLibrary.LoadByPartNumberID finds: a part file of the library.
    /// </summary>
    public interface IToolboxFile
    {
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
        private ToolboxSolver iSolver;
        private PartNumbers iPartNumbers;
        private CustomConfigNames iCustomConfigNames = new CustomConfigNames();
        private CustomDesignations iCustomDesignations = new CustomDesignations();
        private HashSet<string> iApplied;
        private bool iShowEditToolBoxDataButton = true;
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
        /// From TBOX_ComponentType: Washer, Pin, Bolt, CountersunkBolt and Burr have their own
        /// kind, every other type is eSM_COMPONENT_OTHER.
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
                iLoadData();
                return iDataSet;
            }
            set
            {
                iDataSet = value;
            }
        }

        private void iLoadData()
        {
            if (iDataSet == null)
            {
                iDataSet = iPartID > 0 && Library != null ? Library.Store.LoadDataSet(iPartID) : new DataSet();
            }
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
            // config goes first: the data editor takes the first table for config.
            DataTable config = NewConfigTable();
            config.Rows.Add(1, "", "Hidden", true, false, "Userlib_data", "[ConfigName]", "", "", "", "", "", "");
            config.Rows.Add(998, "Comment", "Hidden", false, false, "", "", "", "", "", "", "", "");
            config.Rows.Add(999, "Configuration Name", "Edit", false, false, "Userlib_data", "[ConfigName]", "", "", "", "", "", "999");
            file.iDataSet.Tables.Add(config);
            file.SetPropertyValue("TBOX_Title", Path.GetFileNameWithoutExtension(sFilename));
            file.SetPropertyValue("TBOX_Enabled", "True");
            file.SetPropertyValue("TBOX_IsUserPart", "True");
            file.SetPropertyValue("TBOX_ComponentSource", "UserAddedWithoutData");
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

        /// <summary>
        /// Writes the part's row, its data when read and its custom properties when read, first
        /// taking the grid's edits (or a spreadsheet's import) into its part numbers. A file that never had data gets none.
        /// </summary>
        internal void SaveData()
        {
            if (iPartID == 0 && (iDataSet == null || iDataSet.Tables.Count == 0))
            {
                return;
            }
            KeepEdits();
            if (iPartNumberID.Length == 0)
            {
                iPartNumberID = Library.NewPartNumberID(Path.GetFileNameWithoutExtension(iFileName));
            }
            if (iDataSet != null && iDataSet.Tables["properties"] != null && GetPropertyValue("TBOX_PartNumberID") != iPartNumberID)
            {
                SetPropertyValue("TBOX_PartNumberID", iPartNumberID);
            }
            iPartID = Library.Store.SavePart(iPartID, RelativePath, iPartNumberID, iDataSet);
            if (iApplied != null)
            {
                Library.Store.SaveApplications(iPartID, iApplied);
            }
        }

        /// <summary>
        /// Takes the part number ID and the other TBOX_ properties in again after the data was
        /// replaced.
        /// </summary>
        public void LoadMetaDataOnImport()
        {
            if (GetPropertyValue("TBOX_PartNumberID").Length > 0)
            {
                iPartNumberID = GetPropertyValue("TBOX_PartNumberID");
            }
            OnPropertyChanged(null);
        }

        #region Solving

        public ToolboxSolver Solver
        {
            get
            {
                if (iSolver == null)
                {
                    iSolver = new ToolboxSolver(this);
                }
                return iSolver;
            }
        }

        /// <summary>
        /// The rules are read again at the next solve.
        /// </summary>
        public void ResetSolver()
        {
            KeepEdits();
            iSolver = null;
        }

        /// <summary>
        /// Takes the grid's edits (or a spreadsheet's import) into the part numbers, before the
        /// solved table they are in is let go or saved.
        /// </summary>
        internal void KeepEdits()
        {
            if ((iPartNumbers != null && iPartNumbers.Dirty) || iCustomConfigNames.Dirty || iCustomDesignations.Dirty || (Dirty & ToolboxDirtyFlags.TBDirtyFlagRules) != ToolboxDirtyFlags.None)
            {
                SaveCurrentPartNumbers();
            }
        }

        public void ClearSolveTable()
        {
            Solver.DisposeSolveTable();
        }

        public string ErrorMessage
        {
            get { return iSolver != null ? iSolver.ErrorMessage : ""; }
        }

        public bool HasRules
        {
            get { return Solver.RulesList.Count > 0; }
        }

        private bool HasRule(int nRuleId)
        {
            return Solver.RulesList.Exists(r => r.RuleId == nRuleId && !(r is RuleDefCustomProperty));
        }

        public bool ShowAllowCustomConfigName
        {
            get { return HasRule(999); }
        }

        public bool ShowAllowCustomDesignation
        {
            get { return HasRule(1001); }
        }

        public bool getDesignationColumn()
        {
            return HasRule(1001);
        }

        /// <summary>
        /// TBOX_CustomConfigName: configuration names typed in the grid are kept.
        /// </summary>
        public bool? AllowCustomConfigName
        {
            get { return IsTrue(GetPropertyValue("TBOX_CustomConfigName")); }
            set { SetPropertyValue("TBOX_CustomConfigName", (value == true).ToString()); }
        }

        public bool? AllowCustomDesignation
        {
            get { return IsTrue(GetPropertyValue("TBOX_CustomDesignation")); }
            set { SetPropertyValue("TBOX_CustomDesignation", (value == true).ToString()); }
        }

        public bool ApplySpecialLengthUI
        {
            get { return IsTrue(GetPropertyValue("TBOX_ApplySpecialLengthUI")); }
            set { SetPropertyValue("TBOX_ApplySpecialLengthUI", value.ToString()); }
        }

        /// <summary>
        /// Off: with it on, the configurations grid shows the part number, description and
        /// comment columns filled by an expression as plain labels.
        /// </summary>
        public bool ShowExpressionPropertiesAsLabels
        {
            get { return false; }
        }

        public bool ShowEditToolBoxDataButton
        {
            get { return iShowEditToolBoxDataButton; }
            set { iShowEditToolBoxDataButton = value; OnPropertyChanged("ShowEditToolBoxDataButton"); }
        }

        public PartNumbers PartNumbers
        {
            get
            {
                if (iPartNumbers == null)
                {
                    iPartNumbers = new PartNumbers(this);
                }
                return iPartNumbers;
            }
        }

        public CustomConfigNames CustomConfigNames
        {
            get { return iCustomConfigNames; }
        }

        public CustomDesignations CustomDesignations
        {
            get { return iCustomDesignations; }
        }

        /// <summary>
        /// Keeps what the grid shows for each solved configuration in the part numbers.
        /// </summary>
        public void SaveCurrentPartNumbers()
        {
            if (iSolver != null && iSolver.SolveTable != null)
            {
                List<string> typed = Solver.RulesList.FindAll(r => r.DisplayType == RuleDisplayTypeEnum.EditableText && r is RuleDefCustomProperty).ConvertAll(r => r.Name);
                PartNumbers.SetFromSolveTable(iSolver.SolveTable, typed.ToArray());
                iCustomConfigNames.Dirty = false;
                iCustomDesignations.Dirty = false;
                Dirty = ToolboxDirtyFlags.Dataset | ToolboxDirtyFlags.NeedsSave;
            }
        }

        /// <summary>
        /// Adds an error for each part number (not empty) that two configurations share.
        /// </summary>
        public bool checkPartNunmbers(SolveErrors errors)
        {
            int nBefore = errors.errorCount();
            HashSet<string> seen = new HashSet<string>();
            if (Solver.SolveTable != null)
            {
                foreach (DataRow row in Solver.SolveTable.Rows)
                {
                    string sPartNumber = Convert.ToString(row["Part Number"]);
                    if (sPartNumber.Length > 0 && !seen.Add(sPartNumber))
                    {
                        errors.DataError.Add(new SolveError(DataErrorType_e.DuplicatePartName, sPartNumber));
                    }
                }
            }
            return errors.errorCount() > nBefore;
        }

        /// <summary>
        /// The part's data can be edited while its part file is there.
        /// </summary>
        public ErrorEnums checkForConfigNDesignTable(string sFilename)
        {
            return File.Exists(sFilename) ? ErrorEnums.NoError : ErrorEnums.errSldToolboxDataInitFail;
        }

        /// <summary>
        /// The expression that fills eType in every configuration, "" when there is none.
        /// </summary>
        internal string GetExpression(StandardPropertyType eType)
        {
            return GetPropertyValue("TBOX_" + eType + "Expression");
        }

        internal void SetExpression(StandardPropertyType eType, string sExpression)
        {
            SetPropertyValue("TBOX_" + eType + "Expression", sExpression);
            ResetSolver();
        }

        internal override List<string> ExpressionFields()
        {
            List<string> fields = base.ExpressionFields();
            fields.AddRange(Solver.RulesList.ConvertAll(r => r.Name).FindAll(n => n.Length > 0));
            return fields;
        }

        internal override string SampleValue(string sField)
        {
            DataTable table = iSolver != null ? iSolver.SolveTable : null;
            return table != null && table.Rows.Count > 0 && table.Columns.Contains(sField) ? Convert.ToString(table.Rows[0][sField]) : null;
        }

        /// <summary>
        /// A data table of the part changed through the parts page: the part is solved again.
        /// </summary>
        internal void DataTableChanged()
        {
            Dirty = ToolboxDirtyFlags.DataTable | ToolboxDirtyFlags.NeedsSave;
            ResetSolver();
            RaiseDataChanged(true);
        }

        #endregion

        #region Configurable items, custom properties, purge

        /// <summary>
        /// The part's properties, its three expressions, a table item for each data table with
        /// an Enabled column (the controller's is the size table) and a value list for each rule
        /// that offers a choice from such a table.
        /// </summary>
        internal override List<ConfigurableItemBase> MakeConfigurableItems()
        {
            List<ConfigurableItemBase> items = new List<ConfigurableItemBase> { new CfgItemFastenerProperties(this), new CfgItemPartNumber(this), new CfgItemDescription(this), new CfgItemComment(this) };
            List<RuleDefBase> rules = Solver.RulesList.FindAll(r => !(r is RuleDefCustomProperty));
            foreach (DataTable table in ItemDataSet.Tables)
            {
                if (!IsItemTable(table.TableName))
                {
                    RuleDefBase controller = rules.Find(r => r.Controller && r.AltDataSource == table.TableName);
                    RuleDefBase ordered = rules.Find(r => r.AltDataSource == table.TableName && r.OrderBy.Length > 0);
                    CfgItemDataTable item = CfgItemDataTable.Create(this, table, controller != null ? DataTableType_e.Size : DataTableType_e.Description, ordered != null ? ordered.OrderBy : "");
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
            }
            foreach (RuleDefBase rule in rules)
            {
                DataTable table = rule.AltDataSource.Length > 0 ? ItemDataSet.Tables[rule.AltDataSource] : null;
                if (rule.DisplayType == RuleDisplayTypeEnum.eRuleDisplayDefine && table != null && table.Columns.Contains("Enabled") && table.Columns.Contains(rule.Name))
                {
                    items.Add(new CfgItemGraphicDataset(this, rule));
                }
            }
            return items;
        }

        public void resetConfiurableItems()
        {
            ResetConfigurableItems();
        }

        private static bool IsItemTable(string sName)
        {
            return sName == "properties" || sName == "config" || sName == "partnumbers";
        }

        /// <summary>
        /// The names of the custom properties applied to the part.
        /// </summary>
        internal HashSet<string> Applied
        {
            get
            {
                if (iApplied == null)
                {
                    iApplied = iPartID > 0 && Library != null ? Library.Store.LoadApplications(iPartID) : new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                }
                return iApplied;
            }
        }

        internal void SetApplied(string sName, bool bApplied)
        {
            if (bApplied ? Applied.Add(sName) : Applied.Remove(sName))
            {
                Dirty = ToolboxDirtyFlags.Property | ToolboxDirtyFlags.NeedsSave;
                ResetSolver();
                RaiseDataChanged(true);
            }
        }

        /// <summary>
        /// The custom property sOld is now called sNew (the same name when only its values
        /// changed); a null sNew removes it. A part it applies to is solved again.
        /// </summary>
        internal void RenameApplied(string sOld, string sNew)
        {
            bool bApplied = iApplied != null && iApplied.Remove(sOld);
            if (bApplied && sNew != null)
            {
                iApplied.Add(sNew);
            }
            ResetSolver();
            if (bApplied)
            {
                RaiseDataChanged(true);
            }
        }

        internal void CopyCustomPropertiesFrom(ToolboxFile file)
        {
            iApplied = new HashSet<string>(file.Applied, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The library's custom property definitions applied to the part.
        /// </summary>
        public List<CustomPropertyDefinition> CustomPropertyDefinitions
        {
            get
            {
                return Root != null ? Root.Definitions.FindAll(d => Applied.Contains(d.Name)) : new List<CustomPropertyDefinition>();
            }
        }

        /// <summary>
        /// Reads the part's data from the library's database.
        /// </summary>
        public void setDocManagerFromRooot()
        {
            iLoadData();
        }

        /// <summary>
        /// Marks the part file sFilename as made from the library (sValue); only the part's own
        /// file keeps the mark, as TBOX_IsToolbox, since the configurations built elsewhere are
        /// not parts of the library.
        /// </summary>
        public void SetIsToolboxFileProperty(string sValue, string sFilename)
        {
            if (string.Compare(Path.GetFullPath(sFilename), Filename, true) == 0)
            {
                SetPropertyValue("TBOX_IsToolbox", sValue);
            }
        }

        /// <summary>
        /// Removes the inactive data: the disabled rows of the data tables, and the part numbers
        /// of configurations no longer solved. The worker writes the report.
        /// </summary>
        public void PurgeToolboxData(StreamWriter writer, bool bReport)
        {
            bool bRemoved = false;
            foreach (DataTable table in ItemDataSet.Tables)
            {
                if (!IsItemTable(table.TableName) && table.Columns.Contains("Enabled"))
                {
                    foreach (DataRow row in table.Select())
                    {
                        if (!IsTrue(Convert.ToString(row["Enabled"])))
                        {
                            table.Rows.Remove(row);
                            bRemoved = true;
                        }
                    }
                }
            }
            ResetSolver();
            Solver.SolveAllConfigs(null, null);
            List<string> keys = iSolvedKeys();
            foreach (DataRow row in PartNumbers.Table.Select())
            {
                if (!keys.Contains(Convert.ToString(row["ConfigKey"])))
                {
                    PartNumbers.Table.Rows.Remove(row);
                    bRemoved = true;
                }
            }
            if (bRemoved)
            {
                Dirty = ToolboxDirtyFlags.DataTable | ToolboxDirtyFlags.NeedsSave;
                ResetConfigurableItems();
            }
        }

        private List<string> iSolvedKeys()
        {
            List<string> keys = new List<string>();
            foreach (DataRow row in Solver.SolveTable.Rows)
            {
                keys.Add(Convert.ToString(row[ToolboxSolver.KeyColumn]));
            }
            return keys;
        }

        /// <summary>
        /// Lists in notPurged the configurations whose part numbers are kept though they are no
        /// longer solved (solving first when bSolve is set or nothing is solved); true when there
        /// are any.
        /// </summary>
        public bool GetConfigInfo(bool bSolve, StreamWriter writer, bool bReport, List<string> notPurged)
        {
            if (bSolve || Solver.SolveTable == null)
            {
                Solver.SolveAllConfigs(null, null);
            }
            List<string> keys = iSolvedKeys();
            foreach (DataRow row in PartNumbers.Table.Rows)
            {
                if (!keys.Contains(Convert.ToString(row["ConfigKey"])))
                {
                    notPurged.Add(Convert.ToString(row["ConfigName"]));
                }
            }
            return notPurged.Count > 0;
        }

        #endregion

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
