// TEMPORARY: the members of issue 8 until they are written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;

namespace sldtoolboxdata
{
    public abstract partial class ToolboxItemBase
    {
        public IEnumerable ConfigurableItems { get { throw new NotImplementedException(); } }
        public ObservableCollection<CustomPropertyApplication> CustomProperties { get { throw new NotImplementedException(); } }
        public CustomPropertyApplications CustomPropertyApplications { get { throw new NotImplementedException(); } }
        public string Evaluate(string p0) { throw new System.NotImplementedException(); }
        public string GetExpressionStringValue(string p0) { throw new System.NotImplementedException(); }
        public CfgItemStandardProperty getStandardPropertyInstance(StandardPropertyType p0) { throw new System.NotImplementedException(); }
        public void RefreshCustomProperties() { throw new System.NotImplementedException(); }
        public void RefreshCustomPropertiesDataSet() { throw new System.NotImplementedException(); }
        public void resetExpression() { throw new System.NotImplementedException(); }
        public void UpdateCustomProperty(CustomPropertyDefinition p0, bool p1) { throw new System.NotImplementedException(); }
    }

    public partial class RootToolboxDirectory
    {
        public void AddUnappliedCustomProperty(object p0, CustomPropertyDefinition p1) { throw new System.NotImplementedException(); }
        public void DeleteCustomProperty(CustomPropertyDefinition p0) { throw new System.NotImplementedException(); }
        public void UpdateUnappliedCustomProperty(CustomPropertyDefinition p0) { throw new System.NotImplementedException(); }
    }

    public partial class ToolboxFile
    {
        public bool? AllowCustomConfigName { get; set; }
        public bool? AllowCustomDesignation { get; set; }
        public bool ApplySpecialLengthUI { get; set; }
        public ErrorEnums checkForConfigNDesignTable(string p0) { throw new System.NotImplementedException(); }
        public bool checkPartNunmbers(SolveErrors p0) { throw new System.NotImplementedException(); }
        public void ClearSolveTable() { throw new System.NotImplementedException(); }
        public CustomConfigNames CustomConfigNames { get; }
        public CustomDesignations CustomDesignations { get; }
        public CustomPropertyDefinitions CustomPropertyDefinitions { get; }
        public string ErrorMessage { get; }
        public bool GetConfigInfo(bool p0, StreamWriter p1, bool p2, List<string> p3) { throw new System.NotImplementedException(); }
        public bool getDesignationColumn() { throw new System.NotImplementedException(); }
        public bool HasRules { get; }
        public void LoadMetaDataOnImport() { SetPartRow(PartID, GetPropertyValue("TBOX_PartNumberID")); }
        public bool m_PRJ17317 { get; }
        public PartNumbers PartNumbers { get; }
        public void PurgeToolboxData(StreamWriter p0, bool p1) { throw new System.NotImplementedException(); }
        public void resetConfiurableItems() { throw new System.NotImplementedException(); }
        public void ResetSolver() { throw new System.NotImplementedException(); }
        public void SaveCurrentPartNumbers() { throw new System.NotImplementedException(); }
        public void setDocManagerFromRooot() { throw new System.NotImplementedException(); }
        public void SetIsToolboxFileProperty(string p0, string p1) { throw new System.NotImplementedException(); }
        public bool ShowAllowCustomConfigName { get; }
        public bool ShowAllowCustomDesignation { get; }
        public bool ShowEditToolBoxDataButton { get; set; }
        public ToolboxSolver Solver { get; }
        internal void CopyCustomPropertiesFrom(ToolboxFile p0) { }
        internal void SaveData()
        {
            if (PartID == 0 && (!IsDataLoaded || ItemDataSet.Tables.Count == 0))
            {
                return;
            }
            if (IsDataLoaded && ItemDataSet.Tables["properties"] != null && GetPropertyValue("TBOX_PartNumberID") != PartNumberID)
            {
                SetPropertyValue("TBOX_PartNumberID", PartNumberID);
            }
            PartID = Library.Store.SavePart(PartID, RelativePath, PartNumberID, IsDataLoaded ? ItemDataSet : null);
        }
    }
}
