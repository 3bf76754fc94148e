/*
 * Runs a dialog in which the user names a new data table and lists its column headers, editing a
 * dataTableTemplate that is bound as the window's DataContext. Each header row tells the template
 * when it changes, and the template keeps one blank row at the end, so a new empty row appears as
 * soon as the last one is filled. On OK the name is checked against the shared collection of
 * existing tables and against a set of forbidden characters, and at least one non-blank header is
 * required. A DataTable is then built with an "enabled" Boolean column plus one column per
 * distinct header, given one row, wrapped in a DataTableEdit and appended to the collection passed
 * to the constructor. Cancel and Escape close the window with DialogResult false.
 */
using sldtoolboxdata;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.ComponentModel;




namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for PageToolboxDataTable.xaml
    /// </summary>
    public partial class PageToolboxDataTable_c : Window
    {
       
        private ToolboxItemBase _current_selection;
        private ToolboxFile _the_fastener;
        /// <summary>
        /// Guards Window_Loaded so its set-up runs only on the first Loaded event.
        /// </summary>
        private bool _window_loaded = false;
        /// <summary>
        /// Bound template for the table being defined; a caller may assign it before the window
        /// loads, otherwise Window_Loaded creates one.
        /// </summary>
        public dataTableTemplate newTable;
        public IEnumerable<string> comboItems;   
        private string errorOutPut;

        /// <summary>
        /// Collection of existing tables shared with the caller; it supplies the names for the
        /// duplicate check and receives the new table on OK.
        /// </summary>
        private ObservableCollection<DataTableEdit> _ownerData;
        private string iAddTableTitlename;
        
        /// <summary>
        /// Any exception during set-up is swallowed, so the window is still constructed, without
        /// the later assignments in the try block.
        /// </summary>
        public PageToolboxDataTable_c(ToolboxFile theFastener, ObservableCollection<DataTableEdit> data)
        {
            InitializeComponent();
            try
            {
                _the_fastener = theFastener;
                Owner = App.MainWindow;
                _ownerData = data;
                // Routes the Help command to HelpExecuted, which opens the custom-property help
                // page.
                CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, HelpExecuted));
                this.Title = App.GetResourceString(ResourceStrings.AddTable);
            }
            catch (Exception)
            {
            }
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            App.ShowHelp("HIDD_TOOLBOX_CUSTOM_PROPERTY.html");
        }

        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void ColType_MouseEnter(object sender, RoutedEventArgs e)
        {
            int i = 0;
            i++;
                }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this._window_loaded)
            {

                DataSet ds = _the_fastener.ItemDataSet;

                // Keeps a template the caller assigned before loading; only a missing one is
                // created and given its label text from resources.
                if (newTable == null)
                {
                    newTable = new dataTableTemplate();
                    newTable.textTableName = App.GetResourceString(ResourceStrings.textTableName);
                }
                // Bindings in the window read the template's FieldDefs and text from here.
                this.DataContext = newTable;

                setControlStates();
                this.FastenerTableName.Focus();
                this._window_loaded = true;


            }
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////////
        //
        // This is a 'manual' drag.
        //
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// Repeats the view set-up and focus from Window_Loaded, without its run-once guard.
        /// </summary>
        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
            setControlStates();
            this.FastenerTableName.Focus();

        }

        /// <summary>
        /// Walks up from the clicked element to its ListViewItem and removes that row's header
        /// definition; the last remaining row is never removed, so FieldDefs never becomes empty.
        /// </summary>
        private void DeletePropertyValue(Object sender, RoutedEventArgs e)
        {
            ListViewItem item = GetAncestorByType(e.OriginalSource as DependencyObject, typeof(ListViewItem)) as ListViewItem;
            if (item != null )
            {
                dataTableHeaderItems x = item.DataContext as dataTableHeaderItems;
                ObservableCollection<dataTableHeaderItems> items = newTable.FieldDefs;
                if (items.Count > 1)
                {
                    items.Remove(x);
                    ListView lv = (this.Resources["FieldDefs"]) as ListView;
                }
            }
        }

        /// <summary>
        /// Checks the element itself first, then recurses through visual parents; the match is on
        /// the exact runtime type, so subclasses do not match, and null is returned once the root
        /// is passed.
        /// </summary>
        public static DependencyObject GetAncestorByType(DependencyObject element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            return GetAncestorByType(VisualTreeHelper.GetParent(element), type);
        }

        private void textbox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox box = (TextBox)sender;
            // Blocks further typed characters once the box holds 31 characters, capping typed
            // input at 31.
            e.Handled = box.Text.Length >= 31;
        }
        /// <summary>
        /// Builds an upper-cased set of existing names, taking each entry's header text wherever it
        /// differs from its table's name, then checks the new name against it, so the comparison
        /// ignores case; e.g. an existing "Bolts" makes "BOLTS" a duplicate.
        /// </summary>
        private bool CheckForDuplicateTableName(string tableName)
            {
            bool status = false;
            
                ObservableCollection<DataTableEdit> dbTables = _ownerData;
                HashSet<string> existingTableNames = new HashSet<string>();

                for (int i = 0; i < dbTables.Count; i++)
                {
                    DataTableEdit   item = dbTables[i];
                    string name = item.DatabaseTables.TableName;
                    if (!name.Equals( item.DataTableHeaderText))
                    {
                        name = item.DataTableHeaderText;
                    }
                    existingTableNames.Add(name.ToUpper());
                
            }

            if (existingTableNames.Contains(tableName.ToUpper()))
            {
                return true;
            }

            return status;
        }

        /// <summary>
        /// Returns true if the name contains any character from the pattern, a square bracket or a
        /// double quote; e.g. "M6(x)" fails on the parentheses.
        /// </summary>
        public bool checkForInvalidChar(string tableName)
        {
            bool status = false;
            System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"[*@?<>|^!#%:()/\\{}']");
            if (rex.IsMatch(tableName))
            {
                return true;
            }
            if (tableName.Contains("["))
            { return true;
            }
            if (tableName.Contains("]"))
            {
                return true;
            }
            if (tableName.Contains("["))
            { return true; }
            if (tableName.Contains("\""))
            {
                return true;
            }

            return status;
        }

            /// <summary>
            /// Validates in order (name present, not a duplicate, no forbidden characters, at least
            /// one header), showing a message and leaving the window open on the first failure;
            /// only when all pass is the table built and added.
            /// </summary>
            private void OnOK(object sender, RoutedEventArgs e)
        {
            string tableName = newTable.TableName;
            if (!String.IsNullOrEmpty(tableName) && !String.IsNullOrWhiteSpace(tableName))
            {
                // The trimmed name is used for the checks and the table, while the error message
                // shows the name as typed.
                bool aTableExists = CheckForDuplicateTableName(tableName.Trim());
                if (aTableExists)
                {
                    TbMessageBox.Show(String.Format(App.GetResourceString(ResourceStrings.errTableNameExist), tableName));
                    return;
                }

                bool hasInvalidChars = checkForInvalidChar(tableName.Trim());
                if (hasInvalidChars)
                {
                    string msg = App.GetResourceString(ResourceStrings.errTableNameInvalid);
                    // Appends the forbidden characters to the message so the user sees which ones
                    // to avoid.
                    msg += " \\ / : * ? \" ! @ # ^ % [ ] < > ( ) | @ {} '";
                    TbMessageBox.Show(msg);
                    return;
                }

                ObservableCollection<dataTableHeaderItems> myHeaders = newTable.FieldDefs;

                // Only headers with visible text count; blank trailing rows are ignored here and
                // below.
                bool foundOne = false;
                foreach (dataTableHeaderItems d in myHeaders)
                {
                    if (!String.IsNullOrEmpty(d.HeaderName) && !String.IsNullOrWhiteSpace(d.HeaderName))
                    {
                        foundOne = true;
                    }
                }

                if (!foundOne)
                {
                    TbMessageBox.Show(App.GetResourceString(ResourceStrings.errTableColumnNotdefined));
                    return;
                }
                this.DialogResult = true;
                DataTable myDatatable = new DataTable(tableName.Trim());
                // Set when the user already supplied an "enabled" header in any letter case, so
                // the automatic column is not added.
                bool checkEnabled = false;
                foreach (dataTableHeaderItems d in myHeaders)
                {
                    if (!String.IsNullOrEmpty(d.HeaderName) && !String.IsNullOrWhiteSpace(d.HeaderName))
                    {
                        string tempCol = d.HeaderName.Trim();

                        if (tempCol.Equals("enabled", StringComparison.CurrentCultureIgnoreCase))
                        {
                            checkEnabled = true;
                            break;
                        }
                    }
                }
                foreach (dataTableHeaderItems d in myHeaders)
                {
                    if (!String.IsNullOrEmpty(d.HeaderName) && !String.IsNullOrWhiteSpace(d.HeaderName))
                    {
                        DataColumn colAdd = new DataColumn();
                        //every table to have  "enabled" column for part number table.
                        if (checkEnabled == false)
                        {
                            colAdd.ColumnName = "enabled";
                            colAdd.DataType = Type.GetType("System.Boolean");
                            myDatatable.Columns.Add(colAdd);
                            checkEnabled = true;
                            // The first DataColumn now belongs to the table, so a fresh one is
                            // needed for the current header.
                            colAdd = new DataColumn(); // for d below.
                        }
                        //check if you already added "enabled" column so skip
                        bool checkColumn = false;
                        // Skips a header whose trimmed name exactly matches an existing column
                        // name, case-sensitively; e.g. a second "Size" adds no column.
                        foreach (DataColumn column in myDatatable.Columns)
                        {
                            if (column.ColumnName.Equals(d.HeaderName.Trim()))
                            {
                                checkColumn = true;
                                break;
                            }
                        }
                        if (checkColumn == false)
                        {
                            colAdd.ColumnName = d.HeaderName.Trim();
                            Type coltype;
                            // A user header named "enabled" in any case becomes Boolean; every
                            // other column is String, whatever type the row selected.
                            if (colAdd.ColumnName.Equals("enabled", StringComparison.CurrentCultureIgnoreCase))
                            {
                                coltype = Type.GetType("System.Boolean");
                            }
                            else
                                coltype = Type.GetType("System.String");
                            colAdd.DataType = coltype;
                            myDatatable.Columns.Add(colAdd);
                        }
                    }
                
                }
                // The table starts with one row whose "enabled" is false and whose other cells are
                // left empty (DBNull).
                DataRow newRow = myDatatable.NewRow();
                newRow["enabled"] = false;
                myDatatable.Rows.Add(newRow);

                DataSet ds = _the_fastener.ItemDataSet;

                
                // Header text and datatext both take the table name; adding to the shared
                // collection shows the table to the caller and to later duplicate checks.
                DataTableEdit newSettings = new DataTableEdit();
                newSettings.DatabaseTables = myDatatable;               
                newSettings.DataTableHeaderText = myDatatable.TableName;
                newSettings.datatext = myDatatable.TableName;
                _ownerData.Add(newSettings);

            }
            else
             return;
            Close();
        }

        private void TableNameTxtBox_keyDown(object sender, KeyEventArgs e)
        {
            // Return is marked handled, and nothing else happens for it here.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                return;
            }

            // Escape cancels the dialog the same way OnCancel does.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                this.DialogResult = false;
                Close();
                return;
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Clears the selection whenever it changes, so no row stays selected.
            ValueGrid.SelectedIndex = -1;
        }

        #region
        private void setControlStates()
        {
           
            // FindResource throws if no "ViewValue" resource is in scope.
            this.ValueGrid.View = ValueGrid.FindResource("ViewValue") as ViewBase;
           }
        #endregion
        public string AddTableTitlename
        {
            get { return iAddTableTitlename; }
            set { iAddTableTitlename = value; }
        }

        /// <summary>
        /// Current application cast to tbConfigureApp; null if the running application is another
        /// type.
        /// </summary>
        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }
    /// <summary>
    /// Holds the new table's name and its editable column header rows, which start as one blank
    /// row, together with the list of selectable type names.
    /// </summary>
    public class dataTableTemplate : INotifyPropertyChanged
    {
        /// <summary>
        /// Public backing collection for FieldDefs; rows get a reference back to this template so
        /// their edits can trigger CheckAddBlankRow.
        /// </summary>
        public ObservableCollection<dataTableHeaderItems> Values;
        public string TableName = "";
        /// <summary>
        /// Type names offered to the rows: "System.String", "System.Boolean", "System.Double" and
        /// "Integer".
        /// </summary>
        public List<string> listColDataType = new List<string>();
        /// <summary>
        /// While true, CheckAddBlankRow keeps a blank header row available at the end.
        /// </summary>
        private bool _add_empty_value= false;
        private string itextTableName;

        public event PropertyChangedEventHandler PropertyChanged;
        
        public dataTableTemplate()
        {
            TableName = "";
            listColDataType.Add(Type.GetType("System.String").ToString());
            listColDataType.Add(Type.GetType("System.Boolean").ToString());
            listColDataType.Add(Type.GetType("System.Double").ToString());
            listColDataType.Add("Integer");
            if (Values == null)
            {
                Values = new ObservableCollection<dataTableHeaderItems>();
                // The first row takes the first listed type, "System.String".
                Values.Add(new dataTableHeaderItems("",listColDataType, this));
                _add_empty_value = true;
            }
            
        }

        /// <summary>
        /// Alias for the TableName field that OnOK reads.
        /// </summary>
        public string dataTableName
        {
            set { TableName = value; }
            get { return TableName; }
        }

        public List<String> ListColDataType
        {
            get { return listColDataType; }
            set { listColDataType = value; }
        }

        
        public ObservableCollection<dataTableHeaderItems> FieldDefs
        {
            get { return Values; }
        }

        public bool CanBeDeleted
        {
            get { return true; }
        }

        #region When values are changed

        /// <summary>
        /// Called by a header row after each HeaderName or ColDataType change.
        /// </summary>
        public void OnPropertyValueChanged()
        {
            CheckAddBlankRow();
        }

        /// <summary>
        /// Does nothing if any row's header is null or empty; otherwise appends one blank String
        /// row. E.g. rows "Size" and "" become "Size", "Length" when the user types, so a third
        /// blank row is added. A whitespace-only header counts as filled here.
        /// </summary>
        internal void CheckAddBlankRow()
        {
            if (_add_empty_value)
            {
                foreach (dataTableHeaderItems value in Values)
                {
                    if (string.IsNullOrEmpty(value.HeaderName))
                    {
                        // Found a blank row, so leave now
                        return;
                    } // Check if blank
                } // for value loop

                string colTypeAdd = Type.GetType("System.String").ToString();
                Values.Add(new dataTableHeaderItems("", colTypeAdd, this));

            }

        }
        #endregion

        /// <summary>
        /// Setting false removes every row with an empty header, walking backwards so removals do
        /// not shift rows not yet visited; setting true adds a blank row if none is present.
        /// </summary>
        public bool AddEmptyValue
        {
            get { return _add_empty_value; }
            set
            {
                _add_empty_value = value;
                if (!_add_empty_value) // Delete blank rows
                {
                    for (int i = Values.Count - 1; i >= 0; i--)
                    {
                        dataTableHeaderItems item = Values[i];

                        if (string.IsNullOrEmpty(item.HeaderName))
                        {
                            Values.Remove(item);
                        }
                    }
                }
                else // Add  check for blank rows and add if needed.
                {
                    CheckAddBlankRow();
                }
            }
        }
        /// <summary>
        /// Label text, set from a resource string in Window_Loaded.
        /// </summary>
        public string textTableName
        {
            get { return itextTableName; }
            set { itextTableName = value; }
        }
        /// <summary>
        /// Raises PropertyChanged for the given name only when a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

    }
  /// <summary>
  /// One column definition: header text, selected type name, the type names it offers, and the
  /// owning template that each change is reported to.
  /// </summary>
  public  class dataTableHeaderItems:INotifyPropertyChanged
  {
        private string colHeader = "";
        private string colDataType;
        /// <summary>
        /// Owning template; may be null, in which case changes notify no one.
        /// </summary>
        private dataTableTemplate _definition;
        /// <summary>
        /// Every constructor fills this with the same four type names; the list passed to the third
        /// constructor only supplies the selected type.
        /// </summary>
        private List<string> dlistColDataType;

        public event PropertyChangedEventHandler PropertyChanged;

        public dataTableHeaderItems(dataTableTemplate def)
        {
            colHeader = "";

            _definition = def;
            if (dlistColDataType == null)
            {
                dlistColDataType = new List<string>();
                dlistColDataType.Add(Type.GetType("System.String").ToString());
                dlistColDataType.Add(Type.GetType("System.Boolean").ToString());
                dlistColDataType.Add(Type.GetType("System.Double").ToString());
                dlistColDataType.Add("Integer");
            }
        }

        public dataTableHeaderItems(string header, string dataColType, dataTableTemplate def)
        {
            colHeader = header;
            colDataType = dataColType;
            if (dlistColDataType == null)
            {
                dlistColDataType = new List<string>();
                dlistColDataType.Add(Type.GetType("System.String").ToString());
                dlistColDataType.Add(Type.GetType("System.Boolean").ToString());
                dlistColDataType.Add(Type.GetType("System.Double").ToString());
                dlistColDataType.Add("Integer");
            }
            _definition = def;
        }

        public dataTableHeaderItems(string header, List<string> colType, dataTableTemplate def)
        {
            colHeader = header;
            // Takes the first entry as the selected type; an empty list throws here.
            colDataType = colType[0];
            if (dlistColDataType == null)
            {
                dlistColDataType = new List<string>();
                dlistColDataType.Add(Type.GetType("System.String").ToString());
                dlistColDataType.Add(Type.GetType("System.Boolean").ToString());
                dlistColDataType.Add(Type.GetType("System.Double").ToString());
                dlistColDataType.Add("Integer");
            }
            _definition = def;
        }
        /// <summary>
        /// Unlike the HeaderName setter, this raises no PropertyChanged and does not notify the
        /// template, so no blank row is added.
        /// </summary>
        public void setHeader(string header)
        {
            colHeader = header;
        }

        public string getHeader()
        {
            return colHeader;
        }

        /// <summary>
        /// Sets the type without notifications, like setHeader.
        /// </summary>
        public void setColDataType(string colType)
        {
            colDataType = colType;
        }
        public string getColDataType()
        {
            return colDataType;
        }
        /// <summary>
        /// Raises the change for the binding first, then lets the template append a blank row if
        /// this one was the last blank.
        /// </summary>
        public string HeaderName
        {
            set 
            { 
                colHeader = value;
                this.OnPropertyChanged("HeaderName");
                iNotifyParentOfChanges();
                
            }
            get { return colHeader; }
        }
   
        /// <summary>
        /// Changing the type also runs the template's blank-row check.
        /// </summary>
        public string ColDataType
        {
            set 
            { 
                colDataType = value;
                this.OnPropertyChanged("ColDataType");
                iNotifyParentOfChanges();
                
            }
            get
            { return colDataType; }
        }
        public List<string> DListColDataType
        {
            get { return dlistColDataType; }
            set { dlistColDataType = value; }
        }
        private void iNotifyParentOfChanges()
        {
            if (_definition != null) _definition.OnPropertyValueChanged();
        }

        protected virtual void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
