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

namespace sldtoolboxdata
{
    public class ToolboxItemBase
    {
        public List<ToolboxItemBase> Children { get; }
        public IEnumerable ConfigurableItems { get; }
        public ObservableCollection<CustomPropertyApplication> CustomProperties { get; }
        public CustomPropertyApplications CustomPropertyApplications { get; }
        public ToolboxDirtyFlags Dirty { get; set; }
        public void Dump(TextWriter p0) { throw new System.NotImplementedException(); }
        public bool Enabled { get; }
        public string Evaluate(string p0) { throw new System.NotImplementedException(); }
        public string GetExpressionStringValue(string p0) { throw new System.NotImplementedException(); }
        public CfgItemStandardProperty getStandardPropertyInstance(StandardPropertyType p0) { throw new System.NotImplementedException(); }
        public bool HasAnyMoveItems() { throw new System.NotImplementedException(); }
        public bool HasChild(ToolboxItemBase p0) { throw new System.NotImplementedException(); }
        public bool IsCut { get; set; }
        public bool IsGettingRemoved { get; set; }
        public bool IsLocked(ref string p0, bool p1) { throw new System.NotImplementedException(); }
        public ToolboxDirectory Parent { get; set; }
        public void PasteItem(ToolboxItemBase p0, string p1, bool p2) { throw new System.NotImplementedException(); }
        public void RefreshCustomProperties() { throw new System.NotImplementedException(); }
        public void RefreshCustomPropertiesDataSet() { throw new System.NotImplementedException(); }
        public string RelativePath { get; }
        public void resetExpression() { throw new System.NotImplementedException(); }
        public RootToolboxDirectory Root { get; }
        public string Title { get; set; }
        public void UpdateCustomProperty(CustomPropertyDefinition p0, bool p1) { throw new System.NotImplementedException(); }
    }

    public class ToolboxFile : ToolboxItemBase
    {
        public ToolboxFile() { }
        public bool? AllowCustomConfigName { get; set; }
        public bool? AllowCustomDesignation { get; set; }
        public bool ApplySpecialLengthUI { get; set; }
        public ErrorEnums checkForConfigNDesignTable(string p0) { throw new System.NotImplementedException(); }
        public bool checkPartNunmbers(SolveErrors p0) { throw new System.NotImplementedException(); }
        public void ClearSolveTable() { throw new System.NotImplementedException(); }
        public ToolboxComponentType ComponentType { get; }
        public static ToolboxFile CreateUserFile(string p0, ref ErrorEnums p1, ToolboxDirectory p2) { throw new System.NotImplementedException(); }
        public CustomConfigNames CustomConfigNames { get; }
        public CustomDesignations CustomDesignations { get; }
        public CustomPropertyDefinitions CustomPropertyDefinitions { get; }
        public string ErrorMessage { get; }
        public string Filename { get; }
        public bool GetConfigInfo(bool p0, StreamWriter p1, bool p2, List<string> p3) { throw new System.NotImplementedException(); }
        public bool getDesignationColumn() { throw new System.NotImplementedException(); }
        public void GetPartNumberID(ref string p0) { throw new System.NotImplementedException(); }
        public string GetProperty(ToolboxProperties p0) { throw new System.NotImplementedException(); }
        public bool HasRules { get; }
        public bool IsSmartFastener { get; }
        public bool IsUserPart { get; }
        public DataSet ItemDataSet { get; set; }
        public ErrorEnums Load(string p0) { throw new System.NotImplementedException(); }
        public void LoadMetaDataOnImport() { throw new System.NotImplementedException(); }
        public bool m_PRJ17317 { get; }
        public event ToolboxFile.ToolboxFileDataChangedHandler OnToolboxFileDataChanged;
        public string PartNumberID { get; }
        public PartNumbers PartNumbers { get; }
        public void PurgeToolboxData(StreamWriter p0, bool p1) { throw new System.NotImplementedException(); }
        public void resetConfiurableItems() { throw new System.NotImplementedException(); }
        public void ResetSolver() { throw new System.NotImplementedException(); }
        public void SaveCurrentPartNumbers() { throw new System.NotImplementedException(); }
        public void setDocManagerFromRooot() { throw new System.NotImplementedException(); }
        public void SetIsToolboxFileProperty(string p0, string p1) { throw new System.NotImplementedException(); }
        public string ShortFilename { get; }
        public bool ShowAllowCustomConfigName { get; }
        public bool ShowAllowCustomDesignation { get; }
        public bool ShowEditToolBoxDataButton { get; set; }
        public ToolboxSolver Solver { get; }
        public void UpdateuserPart() { throw new System.NotImplementedException(); }
        public delegate void ToolboxFileDataChangedHandler(bool bRegenRules);
    }

    public class ToolboxDirectory : ToolboxItemBase
    {
        public ToolboxDirectory(string p0, ToolboxDirectory p1) { }
        public void AddChild(ToolboxDirectory p0) { throw new System.NotImplementedException(); }
        public ToolboxFile FindToolboxFileByFilename(string p0, bool p1) { throw new System.NotImplementedException(); }
        public string FullPath { get; }
        public ErrorEnums GetLatestFiles() { throw new System.NotImplementedException(); }
        public bool HasEnabledFiles { get; }
        public bool HasSmartFastenersFiles { get; }
        public void RemoveChild(ToolboxItemBase p0) { throw new System.NotImplementedException(); }
    }

    public class RootToolboxDirectory : ToolboxDirectory
    {
        public RootToolboxDirectory() : base(null, null) { }
        public void AddDeletedToolboxItem(ToolboxItemBase p0) { throw new System.NotImplementedException(); }
        public void AddUnappliedCustomProperty(object p0, CustomPropertyDefinition p1) { throw new System.NotImplementedException(); }
        public void DeleteCustomProperty(CustomPropertyDefinition p0) { throw new System.NotImplementedException(); }
        public void UpdateUnappliedCustomProperty(CustomPropertyDefinition p0) { throw new System.NotImplementedException(); }
    }

    public interface IToolboxFile
    {
    }

    public class ToolboxLibrary
    {
        public ToolboxLibrary(DbDatabase db, string sPartsPath) { }
        public void CopyFileTo(string p0, string p1, string p2, ref string p3) { throw new System.NotImplementedException(); }
        public int DirtyFileCount { get; }
        public string ErrorMessages { get; }
        public ToolboxDirectory GetDirectory(string p0) { throw new System.NotImplementedException(); }
        public IToolboxFile LoadByPartNumberID(string p0) { throw new System.NotImplementedException(); }
        public static PDMWEToolBoxUtils PDMUtils { get; }
        public ErrorEnums Save(BackgroundWorker p0) { throw new System.NotImplementedException(); }
        public ToolboxDirectory ToolboxDirectory { get; }
    }

    public class ToolboxSolver
    {
        public bool checkConfigName(ToolboxFile p0, SolveErrors p1) { throw new System.NotImplementedException(); }
        public ErrorEnums checkNewDataConfigs(object p0, object p1) { throw new System.NotImplementedException(); }
        public void DisposeSolveTable() { throw new System.NotImplementedException(); }
        public string ErrorMessage { get; }
        public RulesList RulesList { get; }
        public ErrorEnums SolveAllConfigs(BackgroundWorker p0, ToolboxSolver.SolveAddedDelegate p1) { throw new System.NotImplementedException(); }
        public void SolveConfigurationNames(bool p0) { throw new System.NotImplementedException(); }
        public void SolveDesignations(bool p0) { throw new System.NotImplementedException(); }
        public DataTable SolveTable { get; }
        public int SolveTableCount { get; }
        public delegate void SolveAddedDelegate(ToolboxSolve theSolve);
    }

    public class ToolboxSolve
    {
        public string Comment { get; }
        public ConfigElements ConfigElements { get; }
        public string GridValues { get; }
        public IPartNumber PartNumber { get; }
    }

    public class CfgItemDataTable : ConfigurableItemBase
    {
        public ToolboxFile DataOwner { get; }
        public DataTable DataTable { get; }
        public DataTableType_e DataTableType { get; }
        public List<string> HiddenFields { get; }
        public bool IsDirty { get; set; }
        public bool ReadOnly { get; }
        public void RefreshRelationData() { throw new System.NotImplementedException(); }
        public void RestoreNotifications() { throw new System.NotImplementedException(); }
        public void SuspendNotifications() { throw new System.NotImplementedException(); }
    }

    public class CfgItemColor : ConfigurableItemBase
    {
    }

    public class CfgItemComment : ConfigurableItemBase
    {
    }

    public class CfgItemDescription : ConfigurableItemBase
    {
    }

    public class CfgItemDirectoryProperties : ConfigurableItemBase
    {
    }

    public class CfgItemFastenerProperties : ConfigurableItemBase
    {
    }

    public class CfgItemGraphicDataset : ConfigurableItemBase
    {
    }

    public class CfgItemPartNumber : ConfigurableItemBase
    {
    }

    public class CfgUpdater
    {
        public CfgUpdater(ToolboxItemBase p0, string p1, bool p2, StandardPropertyType p3) { }
    }

    public class CustomPropertyApplication
    {
        public CustomPropertyDefinition Definition { get; }
        public void DefinitionChanged() { throw new System.NotImplementedException(); }
        public bool IsMaterial { get; }
        public string Name { get; }
        public bool? TriStateApplied { get; }
    }

    public class CustomPropertyDefinition
    {
        public CustomPropertyDefinition() { }
        public bool AddAsCfgProperty { get; }
        public bool AddEmptyValue { get; set; }
        public CustomPropertyDefinition Clone() { throw new System.NotImplementedException(); }
        public int CompareTo(CustomPropertyDefinition p0) { throw new System.NotImplementedException(); }
        public bool IsMaterial { get; }
        public ErrorEnums IsValid() { throw new System.NotImplementedException(); }
        public string Name { get; }
        public bool New { get; }
        public bool NewCfgPerValue { get; }
        public void RemoveCustomPropertyValue(CustomPropertyValue p0) { throw new System.NotImplementedException(); }
        public bool ShowInPropMgr { get; }
        public CustomPropertyType Type { get; }
        public CustomPropertyValues Values { get; }
    }

    public class CustomPropertyValue
    {
        public bool CanDisable { get; }
        public bool Deleted { get; }
        public SwMaterialsCollection Materials { get; set; }
        public bool PopupOpen { get; set; }
    }

    public class GraphicDatasetItem
    {
        public bool CanDisable() { throw new System.NotImplementedException(); }
        public string ConfigItemName { get; }
        public string DisplayText { get; }
        public ToolboxFile ToolboxFile { get; }
    }

    public class RuleDefBase
    {
        public RuleDisplayTypeEnum DisplayType { get; }
        public int RuleId { get; }
    }

    public class RuleDefCustomProperty : RuleDefBase
    {
        public int ColumnNumber { get; }
        public CustomPropertyDefinition CustomPropertyDefinition { get; }
    }

    public class RuleDependencies : IEnumerable<RuleDependency>
    {
        public IEnumerator<RuleDependency> GetEnumerator() { throw new System.NotImplementedException(); }
        IEnumerator IEnumerable.GetEnumerator() { throw new System.NotImplementedException(); }
        public RuleDependencies(string p0) { }
    }

    public class RuleDependency
    {
        public string FieldName { get; }
    }

    public class SolveErrors
    {
        public SolveErrors(ToolboxFile p0) { }
        public SolveErrorList DataError { get; }
        public int errorCount() { throw new System.NotImplementedException(); }
        public SolveError getError(int p0) { throw new System.NotImplementedException(); }
    }

    public class SwMaterialsCollection
    {
        public SwMaterialsCollection(string p0, CustomPropertyValue p1) { }
    }

    public interface IConfigElement
    {
        bool ConvertUnit { get; }
        string FeatureName { get; }
        ModelFeatureType FeatureType { get; }
        string FeatureValue { get; }
    }

    public interface IPartNumber
    {
        object Comment { get; }
        string Description { get; }
        string PartNumberValue { get; }
    }

    public enum CustomPropertyType
    {
        Type_Text,
        Type_Double,
        cpNote,
        MEASUREMENT_UNITS,
    }

    public enum DataErrorType_e
    {
        DuplicateConfig,
        DuplicatePartName,
        InvalidConfig,
        EmptyConfigName,
    }

    public enum DataTableType_e
    {
        Table_Conduit,
        Table_Hole,
        Size,
        Description,
    }

    public enum ErrorEnums
    {
        errBlankCustomPropertyValuePath,
        errDuplicateCustomPropertySuffixPath,
        errDuplicateCustomPropertyValuePath,
        errEmptyCustomPropertyNamePath,
        errNoCustomPropertyValuesPath,
        errNoMaterialCustomPropertyValuePath,
        errInvalidCustomPropertyName,
        errTooManyConfigs,
        errPartHasDesignTable,
        errSldToolboxDataInitFail,
        NoError,
        SOLVE_NO_ERROR,
        NO_ERROR,
        Enum_None,
        Enum_Failed_GetRootFolder,
        Enum_Failed_InteropFileCheck,
        Enum_Failed_InitNoConnection,
        Enum_Failed_RootFolder,
        Enum_Failed_InitRootFolderEmpty,
        Enum_Failed_InitNoConnectionName,
        Enum_Failed_GetVaultName,
        Enum_Failed_LoginNoConnection,
        Enum_Failed_Login,
        Enum_Failed_GetLatestFolderNoVault,
        Enum_Failed_GetLatestFolderNoFind,
        Enum_Failed_GetLatestFolderNoBatch,
        Enum_Failed_GetLatestFolder,
        Enum_Failed_GetLatestFileNoVault,
        Enum_Failed_GetLatestFileNoFind,
        Enum_Failed_GetLatestFileNoBatch,
        Enum_Failed_GetLatestFile,
        Enum_Failed_CheckInNoVault,
        Enum_Failed_CheckInFileNoFind,
        Enum_Failed_CheckInFile,
        Enum_Failed_FileStatusNoVault,
        Enum_Failed_FileStatusFileNoFind,
        Enum_Failed_FileStatus,
        Enum_Failed_AddFolderFileNoVault,
        Enum_Failed_AddFileListNoVault,
        Enum_Failed_AddFileListNoBatch,
        Enum_Failed_AddFileList,
        Success,
        eOK,
        eSaveCouldNotWriteIndexFile,
    }

    public enum ModelFeatureType
    {
        Feature,
        Property,
        Dimension,
        MaterialProperty,
    }

    public enum RuleConfigureType
    {
        eCheckBox,
        eComboBox,
        eFreeValue,
    }

    public enum RuleDisplayTypeEnum
    {
        EditableText,
        RuleDisplayTypeHidden,
        eRuleDisplayDefine,
        eRuleDisplayInterface,
    }

    public enum StandardPropertyType
    {
        Description,
        Comment,
        PartNumber,
    }

    public enum ToolboxComponentType
    {
        eSM_COMPONENT_WASHERS,
        eSM_COMPONENT_PINS,
        eSM_COMPONENT_BOLTS_AND_SCREWS,
        eSM_COMPONENT_BURRS,
    }

    [System.Flags]
    public enum ToolboxDirtyFlags
    {
        TBDirtyFlagRules = 1,
        FileMoved = 2,
        MoveChildren = 4,
        NeedsSave = 8,
        Definition = 16,
        DataTable = 32,
        Property = 64,
        Dataset = 128,
        EnabledNone = 256,
        None = 512,
    }

    public enum ToolboxProperties
    {
        StandardProperty,
        FamilyType,
        PinType,
        eShortDescr,
        eDescr,
        HardwareName,
        Standard,
        PartNumberIDStr,
    }

    public class CustomPropertyValues
    {
        public int Count { get; }
    }

    public class SolveErrorList
    {
        public int Count { get; }
    }

    public class SolveError
    {
        public DataErrorType_e DataErrorType { get; }
        public void setErrorStr(string p0) { throw new System.NotImplementedException(); }
    }

    public class CustomConfigNames
    {
        public bool Dirty { get; set; }
    }

    public class CustomDesignations
    {
        public bool Dirty { get; set; }
    }

    public class CustomPropertyDefinitions
    {
    }

    public class PartNumbers
    {
        public int Count { get; }
        public bool Dirty { get; set; }
        public object GetPartNumberByConfigName(string p0) { throw new System.NotImplementedException(); }
    }

    public class CustomPropertyApplications
    {
        public void Release() { throw new System.NotImplementedException(); }
    }

    public class CfgItemStandardProperty : ConfigurableItemBase
    {
        public bool? CfgTriStateEnabled { get; }
        public void DisableUpdateDirExpr() { throw new System.NotImplementedException(); }
        public void RefreshCfgTriStateEnabled() { throw new System.NotImplementedException(); }
        public void UpdateDirExpr() { throw new System.NotImplementedException(); }
    }

    public class ConfigElements
    {
        public string ConfigName { get; }
        public int ElementCount { get; }
        public IConfigElement GetElement(int p0) { throw new System.NotImplementedException(); }
    }

    public class RulesList : System.Collections.Generic.List<RuleDefBase>
    {
        public RuleDefBase FindByName(string p0) { throw new System.NotImplementedException(); }
        public List<string> GetSpecialLengthUIList { get; }
    }

}
