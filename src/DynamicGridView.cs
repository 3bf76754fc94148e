/*
 * A ListView that builds its GridView columns from whatever DataView is bound as ItemsSource, and
 * picks each cell's control type from the column's data type, its name and the kind of object in
 * DataContext. Two name lists steer the build: hidden fields are skipped, and edit fields get text
 * boxes when a ToolboxFile is shown. When ItemsSource changes, OnItemsSourceChanged refills the
 * hidden list first, then moves the ColumnChanged subscription to the new table, and only then
 * rebuilds the columns. Table_ColumnChanged spreads an Enabled change across the selection or a
 * Shift range, and fills in part data after a Configuration Name edit. Deleting a row and editing
 * a field both raise GridDataChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using sldtoolboxdata;

namespace ToolboxConfiguration;

public class DynamicGridView : ListView
{
    /// <summary>
    /// Loaded in the constructor; it supplies the row style and the header style of the row-number
    /// column, so it must hold both keys.
    /// </summary>
    public ResourceDictionary resourceDictionary;

    /// <summary>
    /// Read from the Toolbox Browser settings in the constructor. It only matters when DataContext
    /// is not a ToolboxFile: then a column named "enabled" gets a MultiCheckBox even if its data
    /// type is not Boolean.
    /// </summary>
    private bool m_useSQLiteDB;

    /// <summary>
    /// Column names that get text boxes when a ToolboxFile is shown. GetColumnControlType matches
    /// them to ColumnName ignoring case. The list stays null until the first add.
    /// </summary>
    private List<string> _edit_fields;

    /// <summary>
    /// Column names that GenerateGridViewColumns skips, matched to ColumnName ignoring case. For a
    /// CfgItemDataTable the list is rebuilt on each ItemsSource change; otherwise its entries carry
    /// over from one source to the next.
    /// </summary>
    private List<string> _hidden_fields;

    /// <summary>
    /// Set when a Shift key goes down and cleared when any key comes up. It switches
    /// Table_ColumnChanged and CanDisable from selection behaviour to range behaviour.
    /// </summary>
    private bool _shift_is_down;

    /// <summary>
    /// Guard against re-entry: each Enabled write in the Shift-range loop raises ColumnChanged
    /// again, and this flag makes those nested calls return at once.
    /// </summary>
    private bool _processing_multi_rows;

    public DynamicGridView()
    {
        // Relative URI into this assembly; the dictionary must contain RowHL_ListViewItemStyle and
        // the header style used later.
        resourceDictionary = Application.LoadComponent(new Uri("ToolBoxResourceDictionary.xaml", UriKind.Relative)) as ResourceDictionary;
        ItemContainerStyle = resourceDictionary["RowHL_ListViewItemStyle"] as Style;
        // Cycle keeps Tab focus inside the list, wrapping from the last cell back to the first.
        KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Cycle);
        // Extended selection allows Shift and Ctrl multi-select, which the range handling in
        // Table_ColumnChanged and CanDisable works with.
        SelectionMode = SelectionMode.Extended;
        TbReg tbReg = new TbReg("Solidworks Toolbox Browser");
        // True is set first so it is the value passed by reference. If the read succeeds, that
        // value is written back; otherwise true is stored, so the setting exists afterwards either
        // way.
        m_useSQLiteDB = true;
        if (tbReg.GetBoolValue("UseSQLITEDB", ref m_useSQLiteDB))
        {
            tbReg.SetValue("UseSQLITEDB", m_useSQLiteDB);
        }
        else
        {
            tbReg.SetValue("UseSQLITEDB", true);
        }
    }

    /// <summary>
    /// Creates the list on first use. Duplicates are checked case-sensitively, even though lookups
    /// ignore case.
    /// </summary>
    public void AddEditFieldName(string sFieldName)
    {
        if (_edit_fields == null)
        {
            _edit_fields = new List<string>();
        }
        if (!_edit_fields.Contains(sFieldName))
        {
            _edit_fields.Add(sFieldName);
        }
    }

    /// <summary>
    /// Does nothing if no edit field was ever added; removes the first exact match only.
    /// </summary>
    public void RemoveEditFieldName(string sFieldName)
    {
        if (_edit_fields != null)
        {
            _edit_fields.Remove(sFieldName);
        }
    }

    /// <summary>
    /// Same lazy creation and exact-match duplicate check as AddEditFieldName, but for columns to
    /// leave out of the grid.
    /// </summary>
    public void AddHiddenFieldName(string sFieldName)
    {
        if (_hidden_fields == null)
        {
            _hidden_fields = new List<string>();
        }
        if (!_hidden_fields.Contains(sFieldName))
        {
            _hidden_fields.Add(sFieldName);
        }
    }

    /// <summary>
    /// Does nothing while the hidden list is null, which is its state after a CfgItemDataTable with
    /// no hidden fields.
    /// </summary>
    public void RemoveHiddenFieldName(string sFieldName)
    {
        if (_hidden_fields != null)
        {
            _hidden_fields.Remove(sFieldName);
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.RightShift || e.Key == Key.LeftShift)
        {
            _shift_is_down = true;
        }
        if (e.Key == Key.Delete)
        {
            // Runs before base.OnKeyDown, so the row is removed whatever the base ListView then
            // does with the key.
            DeleteRow();
        }
        base.OnKeyDown(e);
        if (e.Key != Key.RightShift && e.Key != Key.LeftShift && e.Key != Key.RightAlt && e.Key != Key.LeftCtrl && e.Key != Key.RightCtrl && e.Key != Key.Tab && e.Key != Key.Capital && e.Key != Key.System && e.Key != Key.F12 && e.Key != Key.F1 && e.Key != Key.F2 && e.Key != Key.F3 && e.Key != Key.F4 && e.Key != Key.F5 && e.Key != Key.F6 && e.Key != Key.F7 && e.Key != Key.F8 && e.Key != Key.F9 && e.Key != Key.F10 && e.Key != Key.F11 && DataContext is CfgItemDataTable)
        {
            CfgItemDataTable cfgItemDataTable = DataContext as CfgItemDataTable;
            if (cfgItemDataTable == null || cfgItemDataTable.DataOwner == null)
            {
                return;
            }
            _ = cfgItemDataTable.DataOwner;
        }
    }

    /// <summary>
    /// Deletes a row only when exactly one item is selected and the table is not read-only. For a
    /// CfgItemDataTable it also needs the UiAllowEditContent permission; the hole wizard branch
    /// does not check it. Any other DataContext leaves the key with no effect.
    /// </summary>
    private void DeleteRow()
    {
        if (DataContext is CfgItemDataTable)
        {
            CfgItemDataTable cfgItemDataTable = DataContext as CfgItemDataTable;
            if (cfgItemDataTable.ReadOnly || !App.ToolboxAccessControl.UiAllowEditContent || SelectedIndex == -1 || SelectedItems.Count != 1)
            {
                return;
            }
            if (SelectedItem is DataRowView dataRowView)
            {
                // DataRow.Delete removes a newly added row at once and marks any other row
                // Deleted, which hides it from a DataView with the default row-state filter.
                dataRowView.Row.Delete();
                cfgItemDataTable.IsDirty = true;
                if (GridDataChanged != null)
                {
                    GridDataChanged();
                }
            }
        }
        else
        {
            if (!(DataContext is CfgItemHoleWizDataTable))
            {
                return;
            }
            CfgItemHoleWizDataTable cfgItemHoleWizDataTable = DataContext as CfgItemHoleWizDataTable;
            if (cfgItemHoleWizDataTable.ReadOnly || SelectedIndex == -1 || SelectedItems.Count != 1)
            {
                return;
            }
            if (SelectedItem is DataRowView dataRowView2)
            {
                dataRowView2.Row.Delete();
                cfgItemHoleWizDataTable.IsDirty = true;
                // The owning hole item is flagged as well, so it knows its data changed along with
                // the table.
                cfgItemHoleWizDataTable.Holeitem.IsDirty = true;
                if (GridDataChanged != null)
                {
                    GridDataChanged();
                }
            }
        }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        // Cleared on the release of any key, not just Shift, so releasing another key while Shift
        // is held ends range mode.
        _shift_is_down = false;
        if (e.Key == Key.Return && DataContext is CfgItemDataTable)
        {
            // For a CfgItemDataTable, Enter moves keyboard focus to the ListView itself, away from
            // whichever cell control had it.
            Focus();
        }
        base.OnKeyUp(e);
    }

    /// <summary>
    /// Public hook that cell controls can call to raise GridDataChanged; it does nothing when there
    /// are no subscribers.
    /// </summary>
    public void OnFieldEdit()
    {
        if (GridDataChanged != null)
        {
            GridDataChanged();
        }
    }

    public bool Visible
    {
        get
        {
            return Visibility == Visibility.Visible;
        }
        set
        {
            // False maps to Hidden, not Collapsed, so a hidden grid still takes up its layout
            // space.
            Visibility = (value ? Visibility.Visible : Visibility.Hidden);
        }
    }

    public bool ShiftIsDown
    {
        get
        {
            return _shift_is_down;
        }
        set
        {
            // Assigning any value, true included, clears the flag.
            _shift_is_down = false;
        }
    }

    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        CfgItemDataTable cfgItemDataTable = null;
        if (DataContext is CfgItemDataTable)
        {
            cfgItemDataTable = (DataContext as CfgItemDataTable);
            // Reset so that hidden names from the previous table do not leak into this one, then
            // refilled from the table's own list.
            _hidden_fields = null;
            foreach (string hiddenField in cfgItemDataTable.HiddenFields)
            {
                AddHiddenFieldName(hiddenField);
            }
        }
        if (DataContext is CfgItemHoleWizDataTable)
        {
            CfgItemHoleWizDataTable cfgItemHoleWizDataTable = DataContext as CfgItemHoleWizDataTable;
            // In hole wizard tables, enabled is hidden when HideEnabledColumn is set, except in
            // the table named "Sizes". If the flag is clear, any leftover enabled entry is removed
            // so the column shows.
            if (cfgItemHoleWizDataTable.HideEnabledColumn)
            {
                if (!cfgItemHoleWizDataTable.Name.Equals("Sizes"))
                {
                    AddHiddenFieldName("enabled");
                }
                else
                {
                    RemoveHiddenFieldName("enabled");
                }
            }
            else if (_hidden_fields != null && _hidden_fields.Contains("enabled"))
            {
                RemoveHiddenFieldName("enabled");
            }
            AddHiddenFieldName("key");
            AddHiddenFieldName("sort_specification_Size");
            AddHiddenFieldName("enabled1");
            string sOnFeature = "On feature";
            string sOnFeatureCaption = sOnFeature;
            App.StringTranslator.TranslateString(sOnFeature, ref sOnFeatureCaption);
            // Hidden by its translated text, because hidden names are matched to ColumnName and
            // this column is expected to carry the caption in the current language.
            string sOffFeature = "Off feature";
            string sOffFeatureCaption = sOffFeature;
            App.StringTranslator.TranslateString(sOffFeature, ref sOffFeatureCaption);
            AddHiddenFieldName(sOffFeatureCaption);
            AddHiddenFieldName("Sort");
        }
        if (oldValue != null && oldValue is DataView)
        {
            // Unsubscribes from the old table, so edits there no longer run this view's selection
            // and part-number logic.
            DataView dataView = oldValue as DataView;
            dataView.Table.ColumnChanged -= Table_ColumnChanged;
        }
        if (newValue is DataView)
        {
            if (cfgItemDataTable != null)
            {
                // Relation data is refreshed before the columns are built from the new view.
                cfgItemDataTable.RefreshRelationData();
            }
            DataView dataView2 = newValue as DataView;
            dataView2.Table.ColumnChanged += Table_ColumnChanged;
            ToolboxFile toolboxFile = null;
            bool bSpecialLengthUI = false;
            if (DataContext is ToolboxFile)
            {
                toolboxFile = (DataContext as ToolboxFile);
                bSpecialLengthUI = toolboxFile.ApplySpecialLengthUI;
                if (bSpecialLengthUI)
                {
                    SetupFastenerSpecialHiddenDataFields(toolboxFile, bSpecialLengthUI);
                }
            }
            GenerateGridViewColumns(newValue as DataView);
            if (toolboxFile != null && bSpecialLengthUI)
            {
                SetupFastenerSpecialHiddenDataFields(toolboxFile, bHideFields: false);
            }
        }
        // The base handler runs last, after the columns have been rebuilt.
        base.OnItemsSourceChanged(oldValue, newValue);
    }

    private void Table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
    {
        if (_processing_multi_rows)
        {
            return;
        }
        // Enabled change without Shift: if nothing is selected, the edited row is just selected.
        // Otherwise every selected container is deselected, and the edited row, if it was
        // selected, gets the proposed value. Notifications are suspended around the loop.
        if (string.Compare(e.Column.Caption, "Enabled", ignoreCase: true) == 0)
        {
            if (!_shift_is_down)
            {
                if (SelectedItems.Count == 0)
                {
                    foreach (DataRowView item in Items)
                    {
                        if (!(ItemContainerGenerator.ContainerFromItem(item) is ListViewItem listViewItem))
                        {
                            continue;
                        }
                        if (item.Row == e.Row)
                        {
                            listViewItem.IsSelected = true;
                            return;
                        }
                    }
                    return;
                }
                CfgItemDataTable cfgItemDataTable = DataContext as CfgItemDataTable;
                if (cfgItemDataTable != null)
                {
                    cfgItemDataTable.SuspendNotifications();
                }
                foreach (DataRowView item2 in Items)
                {
                    if (!(ItemContainerGenerator.ContainerFromItem(item2) is ListViewItem listViewItem2))
                    {
                        continue;
                    }
                    if (listViewItem2.IsSelected)
                    {
                        listViewItem2.IsSelected = false;
                        if (item2.Row == e.Row)
                        {
                            item2.Row["enabled"] = (bool)e.ProposedValue;
                        }
                    }
                }
                if (cfgItemDataTable != null)
                {
                    cfgItemDataTable.RestoreNotifications();
                }
                return;
            }
            // Shift range: the anchor is SelectedItem. The walk starts at whichever comes first in
            // Items, the anchor or the edited row, and stops at the other one without writing it.
            // Example: rows 0 to 5, anchor 1, edited 4: rows 1, 2 and 3 are written here, and row
            // 4 takes the value from the edit itself.
            bool bEnabled = (bool)e.ProposedValue;
            if (SelectedItem is not DataRowView dataRowView)
            {
                return;
            }
            CfgItemDataTable cfgItemDataTable2 = DataContext as CfgItemDataTable;
            if (cfgItemDataTable2 != null)
            {
                cfgItemDataTable2.SuspendNotifications();
            }
            ListViewItem listViewItem3 = ItemContainerGenerator.ContainerFromItem(dataRowView) as ListViewItem;
            if (listViewItem3 != null)
            {
                listViewItem3.IsSelected = false;
            }
            bool bInRange = false;
            // Set before the loop so that the Enabled writes below do not re-enter this handler.
            // It is cleared on both exit paths, together with restoring notifications.
            _processing_multi_rows = true;
            foreach (DataRowView item3 in Items)
            {
                if (item3.Row == e.Row || dataRowView == item3)
                {
                    if (!bInRange)
                    {
                        bInRange = true;
                    }
                    else
                    {
                        _processing_multi_rows = false;
                        if (cfgItemDataTable2 != null)
                        {
                            cfgItemDataTable2.RestoreNotifications();
                        }
                        return;
                    }
                }
                if (bInRange)
                {
                    item3.Row["Enabled"] = bEnabled;
                }
            }
            _processing_multi_rows = false;
            if (cfgItemDataTable2 != null)
            {
                cfgItemDataTable2.RestoreNotifications();
            }
        }
        // Applies only to a ToolboxFile on a foreground thread. The proposed configuration name is
        // looked up in the part numbers; on a match the row gets its part number, description and
        // comment, otherwise all three are cleared to empty strings.
        if (string.Compare(e.Column.Caption, "Configuration Name", ignoreCase: true) == 0 && !Thread.CurrentThread.IsBackground && DataContext is ToolboxFile)
        {
            ToolboxFile toolboxFile = DataContext as ToolboxFile;
            if (toolboxFile == null)
            {
                return;
            }
            DataRow row = e.Row;
            DataTable table = e.Row.Table;
            if (table != null)
            {
                int nRow = table.Rows.IndexOf(row);
                string sConfigName = e.ProposedValue.ToString();
                if (toolboxFile.PartNumbers.GetPartNumberByConfigName(sConfigName) is IPartNumber partNumber)
                {
                    table.Rows[nRow]["Part Number"] = partNumber.PartNumberValue;
                    table.Rows[nRow]["Description"] = partNumber.Description;
                    table.Rows[nRow]["Comment"] = partNumber.Comment;
                }
                else
                {
                    table.Rows[nRow]["Part Number"] = "";
                    table.Rows[nRow]["Description"] = "";
                    table.Rows[nRow]["Comment"] = "";
                }
            }
        }
    }

    /// <summary>
    /// Depth-first search of the visual tree below parent; it returns the first element of type T
    /// with the given Name in pre-order, or null if there is none.
    /// </summary>
    private T FindChildFromName<T>(DependencyObject parent, string name) where T : FrameworkElement
    {
        T val = null;
        int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
        for (int i = 0; i < childrenCount; i++)
        {
            FrameworkElement frameworkElement = (FrameworkElement)VisualTreeHelper.GetChild(parent, i);
            if (frameworkElement is T child && child.Name == name)
            {
                val = child;
                break;
            }
            val = FindChildFromName<T>(frameworkElement, name);
            if (val != null)
            {
                break;
            }
        }
        return val;
    }

    /// <summary>
    /// True only for a ToolboxFile whose rule, found by the column caption, is a custom property
    /// shown as editable text.
    /// </summary>
    private bool GetIsUserCustomproperty(DataColumn dc)
    {
        bool result = false;
        if (DataContext is ToolboxFile)
        {
            ToolboxFile toolboxFile = DataContext as ToolboxFile;
            RuleDefBase ruleDefBase = toolboxFile.Solver.RulesList.FindByName(dc.Caption);
            if (ruleDefBase != null && ruleDefBase is RuleDefCustomProperty && ruleDefBase.DisplayType == RuleDisplayTypeEnum.EditableText)
            {
                return true;
            }
        }
        return result;
    }

    /// <summary>
    /// Only System.Double counts; Decimal and Single columns return false.
    /// </summary>
    private bool isDecimalType(DataColumn dc)
    {
        if (dc.DataType.FullName == "System.Double")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Defaults to CustLabel, a read-only label. For a ToolboxFile, edit fields get text boxes, and
    /// rule id 999 gets the tooltip variant when custom configuration names are allowed. Elsewhere,
    /// Boolean columns get check boxes, with "enabled" getting a MultiCheckBox, and other columns
    /// get a FlatTextBox only if the item is not read-only. Example: an Int32 column named
    /// "Enabled" gets a MultiCheckBox with m_useSQLiteDB set, but a FlatTextBox or a label without
    /// it.
    /// </summary>
    private Type GetColumnControlType(DataColumn dc)
    {
        Type type = typeof(CustLabel);
        if (DataContext is ToolboxFile)
        {
            if (_edit_fields != null && _edit_fields.Find((string sCompare) => sCompare.Equals(dc.ColumnName, StringComparison.CurrentCultureIgnoreCase)) != null)
            {
                ToolboxFile toolboxFile = DataContext as ToolboxFile;
                RuleDefBase ruleDefBase = toolboxFile.Solver.RulesList.FindByName(dc.Caption);
                if (ruleDefBase != null && ruleDefBase.RuleId == 999 && toolboxFile.AllowCustomConfigName.GetValueOrDefault())
                {
                    type = typeof(FlatTextBoxWithToolTip);
                }
                else
                {
                    type = typeof(FlatTextBox);
                }
            }
            else
            {
                ToolboxFile toolboxFile2 = DataContext as ToolboxFile;
                RuleDefBase ruleDefBase2 = toolboxFile2.Solver.RulesList.FindByName(dc.Caption);
                // Part Name, Specification and Standard stay labels even if their rule says
                // editable text; both the name and the caption must match.
                if (dc.ColumnName == "Part Name" && dc.Caption == "Part Name")
                {
                    return type;
                }
                if (dc.ColumnName == "Specification" && dc.Caption == "Specification")
                {
                    return type;
                }
                if (dc.ColumnName == "Standard" && dc.Caption == "Standard")
                {
                    return type;
                }
                if (ruleDefBase2 != null && ruleDefBase2 is RuleDefCustomProperty && ruleDefBase2.DisplayType == RuleDisplayTypeEnum.EditableText)
                {
                    type = typeof(FlatTextBox);
                }
            }
        }
        else if (m_useSQLiteDB)
        {
            if (dc.DataType.FullName == "System.Boolean" || string.Compare(dc.ColumnName, "enabled", ignoreCase: true) == 0)
            {
                if (string.Compare(dc.ColumnName, "enabled", ignoreCase: true) == 0)
                {
                    type = typeof(MultiCheckBox);
                }
                else
                {
                    type = typeof(CheckBox);
                }
            }
            else
            {
                ConfigurableItemBase configurableItemBase = DataContext as ConfigurableItemBase;
                if (configurableItemBase != null && !configurableItemBase.ReadOnly)
                {
                    type = typeof(FlatTextBox);
                }
            }
        }
        else if (dc.DataType.FullName == "System.Boolean")
        {
            if (string.Compare(dc.ColumnName, "enabled", ignoreCase: true) == 0)
            {
                type = typeof(MultiCheckBox);
            }
            else
            {
                type = typeof(CheckBox);
            }
        }
        else
        {
            ConfigurableItemBase configurableItemBase2 = DataContext as ConfigurableItemBase;
            if (configurableItemBase2 != null && !configurableItemBase2.ReadOnly)
            {
                type = typeof(FlatTextBox);
            }
        }
        return type;
    }

    /// <summary>
    /// Looks for the element named "MultiCheckBox" in the row container. An unchecked or
    /// indeterminate box gives false, and a row without such a box counts as enabled.
    /// </summary>
    private bool GetEnabledState(ListViewItem lviIn)
    {
        if (FindChildFromName<MultiCheckBox>(lviIn, "MultiCheckBox") is MultiCheckBox multiCheckBox)
        {
            return multiCheckBox.IsChecked ?? false;
        }
        return true;
    }

    /// <summary>
    /// Without Shift, returns true once more than one row has enabled true, so the last enabled row
    /// cannot be disabled; for example, with true, false, true the check passes at the third row.
    /// With Shift, returns true if any enabled row lies before the first selected row or after
    /// lviIn.
    /// </summary>
    public bool CanDisable(ListViewItem lviIn)
    {
        if (ShiftIsDown)
        {
            bool bInSelection = false;
            bool enabledState = false;
            foreach (DataRowView item in Items)
            {
                if (ItemContainerGenerator.ContainerFromItem(item) is not ListViewItem listViewItem)
                {
                    continue;
                }
                enabledState = GetEnabledState(listViewItem);
                if (listViewItem.IsSelected)
                {
                    bInSelection = true;
                }
                if (!bInSelection && enabledState)
                {
                    return true;
                }
                if (listViewItem == lviIn)
                {
                    bInSelection = false;
                }
            }
            return false;
        }
        int nEnabled = 0;
        foreach (DataRowView item2 in Items)
        {
            if (Convert.ToBoolean(item2["enabled"]))
            {
                nEnabled++;
            }
            if (nEnabled > 1)
            {
                return true;
            }
        }
        return false;
    }

    public void GenerateGridViewColumns(DataView dView)
    {
        // An empty view returns early and keeps the existing View, so a table with no rows shows
        // no new columns.
        if (dView == null || dView.Count == 0)
        {
            return;
        }
        GridView gridView = new GridView();
        string sHeader = "";
        bool bHoleWizard = false;
        string sPermission = "UiAllowEditContent";
        if (DataContext is ConfigurableItemBase)
        {
            ConfigurableItemBase vClass = DataContext as ConfigurableItemBase;
            if (vClass is CfgItemHoleWizDataTable)
            {
                bHoleWizard = true;
            }
            if (bHoleWizard)
            {
                sPermission = "UiAllowEditContentHoleWizard";
            }
            // Editable configurable items get a leading column with per-row delete buttons and an
            // add-row header.
            if (!vClass.ReadOnly)
            {
                GridViewColumn item = new GridViewColumn
                {
                    CellTemplate = (FindResource("DeleteRowCellTemplate") as DataTemplate),
                    HeaderTemplate = (FindResource("AddRowHeaderTemplate") as DataTemplate)
                };
                gridView.Columns.Add(item);
            }
        }
        if (DataContext is ToolboxFile)
        {
            GridViewColumn gridViewColumn = new GridViewColumn();
            Type type = typeof(RowCustLabel);
            gridViewColumn.CellTemplate = new GridCellDataTemplate("hidden_RowNo", type, bForeground: false, sPermission);
            gridViewColumn.HeaderTemplate = (FindResource("AddToolboxConfigRowHeaderTemplate") as DataTemplate);
            // The row-number column uses the same width on both branches of the row-count test.
            int count = dView.Table.Rows.Count;
            if (count < 10000)
            {
                gridViewColumn.Width = 54.0;
            }
            else
            {
                gridViewColumn.Width = 54.0;
            }
            Style headerStyle = resourceDictionary["ToolboxTable_GridViewColumnHeaderNOGripperStyle"] as Style;
            gridViewColumn.HeaderContainerStyle = headerStyle;
            gridView.Columns.Add(gridViewColumn);
        }
        foreach (DataColumn column in dView.Table.Columns)
        {
            // Hidden names are matched ignoring case; computed columns whose expression begins
            // with CONVERT are never shown.
            if (_hidden_fields != null && _hidden_fields.Find((string sCompare) => sCompare.Equals(column.ColumnName, StringComparison.CurrentCultureIgnoreCase)) != null)
            {
                continue;
            }
            if (!string.IsNullOrEmpty(column.Expression) && column.Expression.StartsWith("CONVERT"))
            {
                continue;
            }
            GridViewColumn gridViewColumn2 = new GridViewColumn();
            sHeader = column.Caption;
            // Translation is keyed by ColumnName; the caption stays as the header when no
            // translation changes it.
            App.StringTranslator.TranslateString(column.ColumnName, ref sHeader);
            gridViewColumn2.Header = sHeader;
            sPermission = "UiAllowEditContent";
            if (bHoleWizard)
            {
                sPermission = "UiAllowEditContentHoleWizard";
            }
            // These expression and helper columns are always left out, whatever the hidden list
            // says; "sort" is matched in any case.
            if (column.ColumnName == "User Description" || column.ColumnName == "Description Expression" || column.ColumnName == "User PartNum" || column.ColumnName == "PartNum Expression" || column.ColumnName == "User Comment" || column.ColumnName == "Comment Expression" || column.ColumnName == "OnFeatures" || column.ColumnName == "OffFeatures" || column.ColumnName.ToLower().Equals("sort"))
            {
                continue;
            }
            if (column.ColumnName == "Part Number")
            {
                // Part Number is checked against the favorites permission instead of the content
                // permission.
                sPermission = "UiAllowEditFavorites";
            }
            if (DataContext is ToolboxFile)
            {
                ToolboxFile toolboxFile = DataContext as ToolboxFile;
                RuleDefBase ruleDefBase = toolboxFile.Solver.RulesList.FindByName(column.Caption);
                if (ruleDefBase != null && ruleDefBase is RuleDefCustomProperty && ruleDefBase.DisplayType == RuleDisplayTypeEnum.EditableText && sHeader.Length < 10)
                {
                    // Short editable custom-property columns get a fixed width of 90, so their
                    // editor is not sized to a narrow header.
                    gridViewColumn2.Width = 90.0;
                }
                if (ruleDefBase != null)
                {
                    // Rule ids 999 and 1001 add or remove the column from the edit fields
                    // according to the file's flags, before GetColumnControlType reads that list
                    // for this same column.
                    if (ruleDefBase.RuleId == 999 && (_hidden_fields == null || !_hidden_fields.Contains(column.Caption)))
                    {
                        if (toolboxFile.AllowCustomConfigName.GetValueOrDefault())
                        {
                            AddEditFieldName(column.Caption);
                        }
                        else
                        {
                            RemoveEditFieldName(column.Caption);
                        }
                    }
                    if (ruleDefBase.RuleId == 1001 && (_hidden_fields == null || !_hidden_fields.Contains(column.Caption)))
                    {
                        if (toolboxFile.AllowCustomDesignation.GetValueOrDefault())
                        {
                            AddEditFieldName(column.Caption);
                        }
                        else
                        {
                            RemoveEditFieldName(column.Caption);
                        }
                    }
                }
            }
            if (DataContext is ToolboxFile)
            {
                ToolboxFile toolboxFile2 = DataContext as ToolboxFile;
                // When expression properties are shown as labels, Description, Comment and Part
                // Number turn into plain labels if their standard property is tri-state enabled.
                if (toolboxFile2.ShowExpressionPropertiesAsLabels)
                {
                    if (toolboxFile2.getStandardPropertyInstance(StandardPropertyType.Description).CfgTriStateEnabled.GetValueOrDefault() && column.ColumnName == "Description")
                    {
                        Type labelType = typeof(CustLabel);
                        gridViewColumn2.CellTemplate = new GridCellDataTemplate(column.ColumnName, labelType, DataContext is ToolboxFile, sPermission);
                    }
                    else if (toolboxFile2.getStandardPropertyInstance(StandardPropertyType.Comment).CfgTriStateEnabled.GetValueOrDefault() && column.ColumnName == "Comment")
                    {
                        Type labelType = typeof(CustLabel);
                        gridViewColumn2.CellTemplate = new GridCellDataTemplate(column.ColumnName, labelType, DataContext is ToolboxFile, sPermission);
                    }
                    else if (toolboxFile2.getStandardPropertyInstance(StandardPropertyType.PartNumber).CfgTriStateEnabled.GetValueOrDefault() && column.ColumnName == "Part Number")
                    {
                        Type labelType = typeof(CustLabel);
                        gridViewColumn2.CellTemplate = new GridCellDataTemplate(column.ColumnName, labelType, DataContext is ToolboxFile, sPermission);
                    }
                }
                // Only columns that did not get a label template above reach the general path.
                if (gridViewColumn2.CellTemplate == null)
                {
                    if (column.ColumnName == "Part Number" || column.ColumnName == "Comment" || column.ColumnName == "Description")
                    {
                        gridViewColumn2.Width = 90.0;
                    }
                    bool sIsUserCustProperty = false;
                    sIsUserCustProperty = GetIsUserCustomproperty(column);
                    if (column.ColumnName == "Part Name" && column.Caption == "Part Name")
                    {
                        sIsUserCustProperty = false;
                    }
                    if (column.ColumnName == "Specification" && column.Caption == "Specification")
                    {
                        sIsUserCustProperty = false;
                    }
                    if (column.ColumnName == "Standard" && column.Caption == "Standard")
                    {
                        sIsUserCustProperty = false;
                    }
                    gridViewColumn2.CellTemplate = new GridCellDataTemplate(column.ColumnName, GetColumnControlType(column), DataContext is ToolboxFile, sPermission, sIsUserCustProperty);
                }
            }
            else
            {
                bool bDecimal = isDecimalType(column);
                // Outside a ToolboxFile, the template is told whether the column holds doubles,
                // and the fastener custom-property flag is always false.
                gridViewColumn2.CellTemplate = new GridCellDataTemplate(column.ColumnName, GetColumnControlType(column), DataContext is ToolboxFile, sPermission, bIsFastenerCustomProperty: false, bDecimal);
            }
            gridView.Columns.Add(gridViewColumn2);
        }
        View = gridView;
    }

    /// <summary>
    /// Adds the rule list's special-length names to the hidden list, or removes them from it.
    /// Returns how many names were processed, not how many entries changed, and 0 when the fastener
    /// or the list is null.
    /// </summary>
    public int SetupFastenerSpecialHiddenDataFields(ToolboxFile theFastener, bool bHideFields)
    {
        if (theFastener == null)
        {
            return 0;
        }
        List<string> specialLengthUIList = theFastener.Solver.RulesList.GetSpecialLengthUIList;
        if (specialLengthUIList == null)
        {
            return 0;
        }
        int nFields = 0;
        foreach (string item in specialLengthUIList)
        {
            if (bHideFields)
            {
                AddHiddenFieldName(item);
            }
            else
            {
                RemoveHiddenFieldName(item);
            }
            nFields++;
        }
        return nFields;
    }

    private tbConfigureApp App
    {
        get
        {
            // Null when the running application is not a tbConfigureApp.
            return Application.Current as tbConfigureApp;
        }
    }

    /// <summary>
    /// Raised after a row deletion and through OnFieldEdit; handlers get no arguments and must
    /// query the grid for details.
    /// </summary>
    public event GridDataChangedHandler GridDataChanged;

    public delegate void GridDataChangedHandler();
}
