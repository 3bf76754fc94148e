using System;

namespace sldtoolboxdata
{
    /// <summary>
    /// Result codes of the library and of the vault wrapper. The callers spell "no error" in six
    /// ways; all of them are the one value 0.
    /// </summary>
    public enum ErrorEnums
    {
        NoError = 0,
        NO_ERROR = 0,
        SOLVE_NO_ERROR = 0,
        Success = 0,
        eOK = 0,
        Enum_None = 0,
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
        eSaveCouldNotWriteIndexFile,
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
        eSaveFailed,
    }

    /// <summary>
    /// What changed on a tree item since it was loaded or saved. Setting Dirty adds the flags
    /// given; setting None clears them all.
    /// </summary>
    [Flags]
    public enum ToolboxDirtyFlags
    {
        None = 0,
        NeedsSave = 1,
        FileMoved = 2,
        MoveChildren = 4,
        Definition = 8,
        DataTable = 16,
        Property = 32,
        Dataset = 64,
        TBDirtyFlagRules = 128,
        EnabledNone = 256,
    }

    /// <summary>
    /// Properties read with ToolboxFile.GetProperty; each is a TBOX_ row of the part's properties
    /// table.
    /// </summary>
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

    /// <summary>
    /// Kind of part, from its TBOX_ComponentType property.
    /// </summary>
    public enum ToolboxComponentType
    {
        eSM_COMPONENT_OTHER,
        eSM_COMPONENT_WASHERS,
        eSM_COMPONENT_PINS,
        eSM_COMPONENT_BOLTS_AND_SCREWS,
        eSM_COMPONENT_BURRS,
    }

    public enum DataTableType_e
    {
        Size,
        Description,
        Table_Conduit,
        Table_Hole,
    }

    /// <summary>
    /// The three per-configuration properties that an expression can fill.
    /// </summary>
    public enum StandardPropertyType
    {
        PartNumber,
        Description,
        Comment,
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

    /// <summary>
    /// Kind of one element of a solved configuration; the value is passed on to the CAD host.
    /// </summary>
    public enum ModelFeatureType
    {
        Feature,
        Property,
        Dimension,
        MaterialProperty,
    }

    public enum RuleConfigureType
    {
        eFreeValue,
        eCheckBox,
        eComboBox,
    }

    /// <summary>
    /// How a rule's column is shown: from the config row's Grid_Item_Type (Hidden, Edit, the
    /// combo types) or, for a custom property, from its definition.
    /// </summary>
    public enum RuleDisplayTypeEnum
    {
        eRuleDisplayDefine,
        eRuleDisplayInterface,
        EditableText,
        RuleDisplayTypeHidden,
    }
}
