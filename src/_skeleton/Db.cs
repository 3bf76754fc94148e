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
    public class RsStandards : DbRecordset
    {
        public RsStandards(DbDatabase p0, string p1, bool p2) : base(p0) { }
        public RsStandards(DbDatabase p0, string p1) : base(p0) { }
        public string CategoryID { get; set; }
        public string DefaultUnits { get; set; }
        public bool Enabled { get; set; }
        public bool HasHoles { get; set; }
        public bool HasStackComponents { get; set; }
        public bool Installed { get; set; }
        public bool IsToolbox { get; set; }
        public string Name { get; set; }
        public bool Protected { get; set; }
        public string ScrewClearancesExcludedTable { get; set; }
        public string ScrewClearancesTable { get; set; }
        public string SmartFastenerComponentTables { get; set; }
        public int SwConstEnumValue { get; set; }
        public string TableNamePrefix { get; set; }
        public string TypeConvertTable { get; set; }
        public string TypeID { get; set; }
    }

    public class RsType : DbRecordset
    {
        public RsType(DbDatabase p0, string p1, bool p2) : base(p0) { }
        public RsType(DbDatabase p0, string p1) : base(p0) { }
        public string ConfigurationTable { get; }
        public string DataTable { get; }
        public string DataTableSortField { get; }
        public bool Enabled { get; }
        public string Filename { get; set; }
        public bool HasHoles { get; }
        public string ID { get; set; }
        public string PartNumberID { get; set; }
        public bool Protected { get; set; }
        public bool StackComponent { get; }
        public int SWConst_Enum_Value { get; }
        public string Title { get; }
    }

    public class RsTypes : DbRecordset
    {
        public RsTypes(DbDatabase p0, string p1, bool p2) : base(p0) { }
        public RsTypes(DbDatabase p0, string p1) : base(p0) { }
        public string CategoryID { get; set; }
        public string ID { get; set; }
        public bool Protected { get; set; }
    }

    public class RsCategories : DbRecordset
    {
        public RsCategories(DbDatabase p0, string p1) : base(p0) { }
        public bool Protected { get; set; }
        public string TypeID { get; set; }
    }

    public class ToolboxSettingRS : DbRecordset
    {
        public ToolboxSettingRS(DbDatabase p0) : base(p0) { }
        public bool m_lAllowDuplicatePN { get; set; }
        public string m_lShowAsCompNameInFeatMgr { get; set; }
        public string m_lShowAsDescInBOM { get; set; }
        public string m_lShowAsPartNumInBOM { get; set; }
        public bool m_lWritingReadOnlyDocStatus { get; set; }
        public string m_szCopyPartFolder { get; set; }
        public int m_szCreatePartMode { get; set; }
        public bool Save(ref string p0) { throw new System.NotImplementedException(); }
    }

    public class SFSettingsRS : DbRecordset
    {
        public SFSettingsRS(DbDatabase p0) : base(p0) { }
        public string BeyondNutLength { get; set; }
        public string IntoTappedHoleLength { get; set; }
        public int LengthChange { get; set; }
        public bool Save(ref string p0) { throw new System.NotImplementedException(); }
        public int ShowWasherSizes { get; set; }
        public int StackChange { get; set; }
        public string WasherTolerance { get; set; }
    }

    public class SFGenericsRS : DbRecordset
    {
        public SFGenericsRS(DbDatabase p0) : base(p0) { }
        public void ClearAll() { throw new System.NotImplementedException(); }
        public string GenericSettings { get; set; }
        public string Standard { get; set; }
    }

}
