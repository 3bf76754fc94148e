/*
 * Modal editor for one CustomPropertyDefinition, which is both the data context and the object the
 * bound controls change directly. Its values are shown through the cvsFilterOutDeleted collection
 * view, which hides values flagged Deleted, and the list's second column is stretched to fill
 * whatever width the other columns leave. OnOK validates in stages: first the definition's own
 * IsValid result, then a case-insensitive name clash against OtherCustomPropertyNames, then the
 * single-material rule. It closes with DialogResult true only if all of them pass. The caller sets
 * OtherCustomPropertyNames and MaterialPropertyAdded before showing the window; the last two
 * checks run only when the name list is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for WindowCustomPropertyDefinition.xaml
    /// </summary>
    public partial class WindowCustomPropertyDefinition : Window
    {
        private tbConfigureApp App { get { return Application.Current as tbConfigureApp; } }

        /// <summary>
        /// Names of the other properties already defined; when null, OnOK skips both the
        /// duplicate-name check and the one-material check.
        /// </summary>
        private List<string> iOtherCustomPropertyNames;
        /// <summary>
        /// True when another material property already exists; OnOK reads it together with
        /// IsMaterial.
        /// </summary>
        private bool _materialPropertyAdded = false;
        private CustomPropertyDefinition _custprop;
        /// <summary>
        /// Set when EditMaterial opens a material popup and cleared only by OnClosePopup.
        /// </summary>
        private bool _popup_open = false;
        /// <summary>
        /// Snapshot of NewCfgPerValue taken at construction, so OnOK can tell whether an existing
        /// property had this setting changed.
        /// </summary>
        private bool _orig_NewCfgPerValue;
        /// <summary>
        /// valueList_SizeChanged does nothing until the list's Loaded handler sets this.
        /// </summary>
        private bool _windowloaded = false;
        public WindowCustomPropertyDefinition(CustomPropertyDefinition customProperty)
        {
            Owner = App.MainWindow;
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, HelpExecuted));
            this.DataContext = _custprop = customProperty;
            _orig_NewCfgPerValue = customProperty.NewCfgPerValue;

            InitializeComponent();
        }

        /// <summary>
        /// When a measurement-units property has more than five values, the value list scrolls to
        /// its last row so the bottom of the list stays visible.
        /// </summary>
        public void OnValueSelectionChanged(object sender, RoutedEventArgs e)
        {
            ListViewItem lvItem = WindowCustomPropertyDefinition.GetAncestorByType(e.OriginalSource as DependencyObject, typeof(ListViewItem)) as ListViewItem;
            ListView valueList = WindowCustomPropertyDefinition.GetAncestorByType(e.OriginalSource as DependencyObject, typeof(ListView)) as ListView;
            TextBox value_textbox = sender as TextBox;
            CustomPropertyValue custprop_value = value_textbox.DataContext as CustomPropertyValue;
            CustomPropertyDefinition custprop = this.DataContext as CustomPropertyDefinition;

            if (custprop.Type == CustomPropertyType.MEASUREMENT_UNITS && custprop.Values.Count > 5)
            {
                if (valueList != null && valueList.Items[valueList.Items.Count - 1] != null)
                {
                    valueList.ScrollIntoView(valueList.Items[valueList.Items.Count - 1]);
                }
            }
        }

        private void OnListViewLoadWindow(object sender, RoutedEventArgs e)
        {
            _windowloaded = true;
        }

        /// <summary>
        /// Gives the second (value) column the width the list has left after the other columns and
        /// a 20-pixel margin. For example, a list 400 wide whose other columns total 250 sets the
        /// value column to 130; at 270 wide or less the column keeps its current width.
        /// </summary>
        public void valueList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ListView lv = sender as ListView;
            GridView gv = lv.View as GridView;
            double columnWidths = 0.0;

            if (_windowloaded == true)
            {
                for (int i = 0; i < gv.Columns.Count; i++)
                {
                    // skip the value which is the second column
                    if (i != 1)
                    {
                        columnWidths += gv.Columns[i].ActualWidth;
                    }
                }
                if (lv.ActualWidth > columnWidths + 20)
                {
                    gv.Columns[1].Width = lv.ActualWidth - columnWidths - 20;
                }
            }
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Pushes the typed name into the definition before validation, because the binding may
            // not yet have written the text back to the source.
            textName.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            ErrorEnums error = _custprop.IsValid();

            if (error != ErrorEnums.NO_ERROR)
            {
                // Default message key; GetResourceStringEnum may replace it through the ref
                // argument, and when it returns false the raw enum name is shown instead.
                ResourceStrings rs = ResourceStrings.errNoCustomPropertyValues;
                if (ErrorString.GetResourceStringEnum(error, ref rs) == false)
                {
                    TbMessageBox.Show(error.ToString());
                }
                else
                {
                    TbMessageBox.Show(App.GetResourceString(rs));
                }
                return;
            }

            if (iOtherCustomPropertyNames != null)
            {
                //check the parameter name
                foreach (string str in iOtherCustomPropertyNames)
                {
                    // The comparison ignores case, so "Length" and "length" count as duplicates.
                    int result = String.Compare(_custprop.Name, str, true);
                    if (result == 0)
                    {
                        TbMessageBox.ShowByKey(ResourceStrings.errDuplicateCustomPropertyName);
                        return;
                    }
                }

                // Only one property may be a material property; MaterialPropertyAdded reports that
                // one already exists elsewhere.
                if (_custprop.IsMaterial && MaterialPropertyAdded)
                {
                    TbMessageBox.ShowByKey(ResourceStrings.errOnlyOneMaterialProperty);
                    return;
                }
            }


            if ((_custprop.New == false) && (_custprop.NewCfgPerValue != _orig_NewCfgPerValue))
            {
                bool update_form_features_pros_dialog = false;
                using (new WaitCursor())
                {
                }
                if (update_form_features_pros_dialog)
                {
                    MessageBoxResult result = TbMessageBox.ShowByKey(ResourceStrings.msgModifyingCustomProperty, MessageBoxButton.YesNo, "HIDD_TOOLBOX_CUSTOMIZE_HARDWARE.html");
                    if (result != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }
            this.DialogResult = true;
            this.Close();
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            App.ShowHelp("HIDD_TOOLBOX_CUSTOM_PROPERTY.htm");
        }

        /// <summary>
        /// Filter for cvsFilterOutDeleted: null items and values flagged Deleted are hidden, and
        /// every other item is shown.
        /// </summary>
        private void FilterOutDeleted(object sender, FilterEventArgs e)
        {
            CustomPropertyValue cpv = e.Item as CustomPropertyValue;

            if (cpv == null || cpv.Deleted == true)
                e.Accepted = false;
            else
                e.Accepted = true;
        }

        private void OnClosePopup(object sender, EventArgs e)
        {
            _popup_open = false;
        }

        /// <summary>
        /// Clears the grid's selection whenever it changes, so no row stays selected.
        /// </summary>
        private void OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            ValueGrid.SelectedIndex = -1;
        }

        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
            setControlStates();
            textName.Focus();
        }

        /// <summary>
        /// Walks up the visual tree from element until it finds an object whose exact runtime type
        /// equals the one given. A subclass does not count as a match, and null is returned once
        /// the walk passes the root without one.
        /// </summary>
        public static DependencyObject GetAncestorByType(DependencyObject element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            return GetAncestorByType(VisualTreeHelper.GetParent(element), type);
        }

        private void OnCheckRequiresSuffix(object sender, RoutedEventArgs e)
        {
            setControlStates();
        }
        private void OnCheckIsMaterial(object sender, RoutedEventArgs e)
        {
            setControlStates();
        }

        private void OnChangeType(object sender, RoutedEventArgs e)
        {
            setControlStates();
        }

        /// <summary>
        /// Every caller gets the same result: the ViewAllColumns view from the grid's resources is
        /// applied again.
        /// </summary>
        private void setControlStates()
        {
            ValueGrid.View = ValueGrid.FindResource("ViewAllColumns") as ViewBase;
        }

        private void OnCustpropMatListLoaded(object sender, EventArgs e)
        {
            int i = 0;

            // Only mouse events act here: the ListView that contains the clicked element is made
            // non-focusable.
            if (e is MouseEventArgs)
            {
                MouseEventArgs me = e as MouseEventArgs;
                ListView lvItem = WindowCustomPropertyDefinition.GetAncestorByType(me.OriginalSource as DependencyObject, typeof(ListView)) as ListView;
                lvItem.Focusable = false;
            }
        }

        /// <summary>
        /// Finds the row that holds the clicked element, removes that row's value from the
        /// definition and refreshes the filtered view.
        /// </summary>
        private void DeletePropertyValue(object sender, RoutedEventArgs e)
        {
            ListViewItem lvItem = WindowCustomPropertyDefinition.GetAncestorByType(e.OriginalSource as DependencyObject, typeof(ListViewItem)) as ListViewItem;
            if (lvItem != null)
            {
                CustomPropertyValue propval = lvItem.DataContext as CustomPropertyValue;
                this._custprop.RemoveCustomPropertyValue(propval);
                CollectionViewSource cv_source = this.Resources["cvsFilterOutDeleted"] as CollectionViewSource;
                // Refresh reruns FilterOutDeleted over the collection, so the displayed rows match
                // the definition's current values.
                cv_source.View.Refresh();
            }
        }
        /// <summary>
        /// Toggles the material picker for the clicked row and creates its SwMaterialsCollection
        /// from App.MaterialPath the first time it is used.
        /// </summary>
        private void EditMaterial(object sender, RoutedEventArgs e)
        {
            ListViewItem lvItem = WindowCustomPropertyDefinition.GetAncestorByType(e.OriginalSource as DependencyObject, typeof(ListViewItem)) as ListViewItem;
            if (lvItem != null)
            {
                CustomPropertyValue materialValue = lvItem.DataContext as CustomPropertyValue;
                if (materialValue.Materials == null)
                {
                    materialValue.Materials = new SwMaterialsCollection(App.MaterialPath, materialValue);
                }
                if (materialValue != null)
                {
                    // While a popup is tracked as open, a click closes this row's popup instead of
                    // opening another; the flag stays set until OnClosePopup runs.
                    if (_popup_open)
                    {
                        materialValue.PopupOpen = false;
                    }
                    else
                    {
                        materialValue.PopupOpen = true;
                        _popup_open = true;
                    }
                }
            }
        }
        /// <summary>
        /// Copies the material picked in the popup list into the row's Value, ignoring a cleared
        /// selection.
        /// </summary>
        private void OnSelectMaterial(object sender, SelectionChangedEventArgs e)
        {
            ListBox materialList = sender as ListBox;
            CustomPropertyValue materialValue = materialList.DataContext as CustomPropertyValue;
            if (materialValue != null && materialList.SelectedItem != null)
            {
                materialValue.Value = materialList.SelectedItem as string;
            }
        }
        #region window Events
        /// <summary>
        /// Set by the caller before the window is shown; OnOK uses it for the duplicate-name check.
        /// </summary>
        public List<string> OtherCustomPropertyNames
        {
            get { return iOtherCustomPropertyNames; }
            set { iOtherCustomPropertyNames = value; }
        }

        public bool MaterialPropertyAdded
        {
            get { return _materialPropertyAdded; }
            set { _materialPropertyAdded = value; }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }


        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
