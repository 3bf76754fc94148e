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
    public static class NumberUtil
    {
        public static object ConverToDouble(string p0) { throw new System.NotImplementedException(); }
    }

    public class ConfigItemNameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) { throw new System.NotImplementedException(); }
        public ConfigItemNameValidationRule(DataTable p0) { }
    }

    public class ConfigItemNumberValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) { throw new System.NotImplementedException(); }
        public ConfigItemNumberValidationRule(DataTable p0) { }
    }

    public class ConfigValueListValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) { throw new System.NotImplementedException(); }
        public ConfigValueListValidationRule() { }
    }

    public class createPartsForSelectedFolder : Window
    {
        public createPartsForSelectedFolder(ToolboxItemBase p0, string p1) { }
    }

    public class CustLabel : Label
    {
    }

    public class duplicateConfigNameError_c : Window
    {
        public duplicateConfigNameError_c(ToolboxFile p0, SolveErrors p1) { }
    }

    public class duplicateConfigPartnameErrorWindow_c : Window
    {
        public duplicateConfigPartnameErrorWindow_c(SolveErrors p0, ToolboxFile p1) { }
    }

    public class FlatTextBox : TextBox
    {
    }

    public class FlatTextBoxWithToolTip : FlatTextBox
    {
    }

    public class GridCellDataTemplate : DataTemplate
    {
        public GridCellDataTemplate(string p0, Type p1, bool bForeground, string p3, bool bIsFastenerCustomProperty = false, bool p5 = false) { }
    }

    public class MultiCheckBox : CheckBox
    {
    }

    public class RowCustLabel : Label
    {
    }

    public class WindowApplyExpression : Window
    {
        public WindowApplyExpression(CfgUpdater p0) { }
    }

    public class WindowCreateConfigs : Window
    {
        public WindowCreateConfigs(ToolboxFile p0) { }
    }
}
