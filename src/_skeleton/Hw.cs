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
    public class HwBase
    {
        public HwBase(DbDatabase p0, HwBase p1) { }
        public void AddConfigurableItem(ConfigurableItemBase item) { throw new System.NotImplementedException(); }
        public tbConfigureApp App { get; }
        public ObservableCollection<HwBase> Children { get; }
        public ObservableCollection<ConfigurableItemBase> ConfigurableItems { get; }
        public DbDatabase Database { get; }
        public bool Enabled { get; set; }
        public bool iEnabled { get; set; }
        public virtual void InitConfigurableItems() { throw new System.NotImplementedException(); }
        public bool IsDirty { get; set; }
        public virtual bool IsStandard { get; }
        public string Name { get; set; }
        public virtual bool NeedsSave { get; set; }
        public void OnPropertyChanged(string p0) { throw new System.NotImplementedException(); }
        public HwBase Parent { get; }
        public bool Protected { get; set; }
        public virtual bool Save(ref string p0) { throw new System.NotImplementedException(); }
    }

    public class ConfigurableItemBase
    {
        public ConfigurableItemBase() { }
        public ConfigurableItemBase(string p0) { }
        public ConfigurableItemBase(string p0, bool p1) { }
        public bool? CfgTriStateEnabled { get; }
        public string CfgUserExpression { get; set; }
        public string CfgUserExprSample { get; set; }
        public bool IsDirty { get; set; }
        public virtual bool IsGlobal { get; }
        public string Name { get; }
        public void OnPropertyChanged(string p0) { throw new System.NotImplementedException(); }
        public bool ReadOnly { get; }
        public void setToolBoxFile(ToolboxItemBase p0) { throw new System.NotImplementedException(); }
    }

}

namespace sldtoolboxdata
{
    public class SFGenericSetting
    {
        public SFGenericSetting(string p0, string p1) { }
        public SFGenericSetting(ToolboxFile p0) { }
        public string DelimitedString { get; }
        public string PartNumberID { get; set; }
        public string Standard { get; set; }
    }

}

namespace sw_toolbox_base.Util
{
    public static class GlobalStrings
    {
    }

}
