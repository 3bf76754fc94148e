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
        internal static DataTable NewTable() { DataTable t = new DataTable("partnumbers"); foreach (string c in new string[] { "ConfigKey", "ConfigName", "PartNumber", "Description", "Comment", "Designation" }) t.Columns.Add(c, typeof(string)); return t; }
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
