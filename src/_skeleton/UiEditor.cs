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
    public class dataTableError
    {
        public dataTableError() { }
        public void AddError(string p0, string p1, string p2, string p3, string p4) { throw new System.NotImplementedException(); }
        public void AddError(string p0, string p1, string p2, string p3) { throw new System.NotImplementedException(); }
        public List<importDataTableErrorItems> ErrorEntries { get; }
    }

    public class dataTableErrorWindow_c : Window
    {
        public dataTableErrorWindow_c(dataTableError p0, ToolboxFile p1) { }
    }

    public class dataTableSaveWindow_c : Window
    {
        public dataTableSaveWindow_c() { }
    }

    public class dataTableSheetSelection_c : Window
    {
        public dataTableSheetSelection_c(ToolboxFile p0, List<string> p1, List<bool> p2, bool p3) { }
    }
}
