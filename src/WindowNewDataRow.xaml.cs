/*
 * A dialog for adding one row to a configuration DataTable. NewRowHandler turns each user-editable
 * column into a NewRowField with a translated display name; bookkeeping columns such as enabled,
 * key, sort and feature lists are left out. These fields are bound to ValuesGrid. On OK, each
 * field is first checked against its column's declared type, then against a type guessed from the
 * values already in the table. A new DataRow is then filled, marked enabled and added to the
 * table. When built from a CfgItemDataTable, the owner's notifications are suspended around the
 * add. The hole-wizard constructor keeps no owner, so nothing is suspended for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for WindowNewDataRow.xaml
    /// </summary>
    public partial class WindowNewDataRow : Window
    {
        private NewRowHandler _handler;
        /// <summary>
        /// Null when the window was built from a CfgItemHoleWizDataTable, which is why each use is
        /// guarded.
        /// </summary>
        private CfgItemDataTable _data_owner;
        private DataTable _data_table;
        /// <summary>
        /// Set once any input text box gains focus; OnLoadWindow reads it to decide whether to move
        /// focus itself.
        /// </summary>
        private bool _isInputTBXFocused;
        /// <summary>
        /// Set by OnListViewLoadWindow; until then valueList_SizeChanged leaves the column widths
        /// alone.
        /// </summary>
        bool windowLoaded;

        public WindowNewDataRow(CfgItemHoleWizDataTable hwSourceTable)
        {
            Owner = App.MainWindow;
            _data_table = hwSourceTable.DataTable;
            _handler = new NewRowHandler(hwSourceTable.DataTable);
            InitializeComponent();
            ValuesGrid.ItemsSource = _handler.DataFields;
            _isInputTBXFocused = false;

            //Set up the F1 handler
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(System.Windows.Input.ApplicationCommands.Help, HelpExecuted));
        }

        //First time window loaded
        void OnListViewLoadWindow(object sender, RoutedEventArgs e)
        {
            windowLoaded = true;

        }
        /// <summary>
        /// Stretches the last column to fill the list's remaining width. Earlier columns narrower
        /// than 100 count as 100, and 20 units are held back. With columns of 80 and 150 and a list
        /// 400 wide: used = 100 + 150 = 250, and the last column becomes 400 - 250 - 20 = 130.
        /// </summary>
        void valueList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ListView valueList = sender as ListView;
            GridView grid = valueList.View as GridView;
            double usedColumnWidth = 0;
            if (windowLoaded)
            {
                for (int i = 0; i < grid.Columns.Count - 1; i++)
                {
                    if (grid.Columns[i].ActualWidth < 100) usedColumnWidth += 100;
                    else usedColumnWidth += grid.Columns[i].ActualWidth;
                }
                // When the list is no wider than the used width plus 20, the last column keeps its
                // current width.
                if (valueList.ActualWidth > usedColumnWidth + 20)
                    grid.Columns[grid.Columns.Count - 1].Width = valueList.ActualWidth - usedColumnWidth - 20;
            }
        }

        public WindowNewDataRow(CfgItemDataTable sourceTable)
        {
            Owner = App.MainWindow;
            _data_owner = sourceTable;
            _data_table = _data_owner.DataTable;
            _handler = new NewRowHandler(sourceTable.DataTable);
            InitializeComponent();
            ValuesGrid.ItemsSource = _handler.DataFields;
            _isInputTBXFocused = false;

            //Set up the F1 handler
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(System.Windows.Input.ApplicationCommands.Help, HelpExecuted));
        }

        /// <summary>
        /// OK button handler - called when the user clicks OK
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            // The first check is per field against the declared column type; for example, a blank
            // string field or non-numeric text in a Double column fails here.
            if (!_handler.IsValid())
            {
                TbMessageBox.ShowByKey(ResourceStrings.errBlankFieldValue);
                return;
            }

            // This second check infers types from existing rows and shows its own message, so no
            // message is shown here.
            if (!_handler.isDataValid()) return;
            //Supend notification to avoid loading the Database twice
            if (_data_owner != null) _data_owner.SuspendNotifications();
            // create a new row ready to be added to the table
            DataRow drNew = _data_table.NewRow();
            using (new WaitCursor())
            {
                // copy each field into the appropriate cell in the new row
                foreach (NewRowField item in _handler.DataFields)
                {
                    // Blank inputs are skipped, so those cells keep the value NewRow gave them,
                    // which is the column's DefaultValue.
                    if (!String.IsNullOrEmpty(item.FieldValue))
                    {
                        // A comma in a value with no point is read as the decimal point, so "2,5"
                        // is stored as 2.5. Other values, such as "1,234.5", are stored as text and
                        // converted by the column.
                        if (item.FieldType.FullName.Equals("System.Double"))
                        {
                            if (item.FieldValue.Contains(",") && !item.FieldValue.Contains("."))
                            {
                                // A fresh NumberFormatInfo with a comma decimal separator makes
                                // the parse independent of the current culture's separator.
                                NumberFormatInfo setPrecision = new NumberFormatInfo();
                                setPrecision.NumberDecimalSeparator = ",";
                                decimal parsedDecimal = decimal.Parse((item.FieldValue.Trim().ToString()), setPrecision);
                                drNew[item.FieldName] = parsedDecimal;
                            }
                            else
                            {
                                drNew[item.FieldName] = item.FieldValue.Trim();
                            }
                        }
                        else
                        {
                            drNew[item.FieldName] = item.FieldValue.Trim();
                        }

                        //Copy the size into the sort column used for thread size sorting
                        if (item.FieldName.ToUpper().Equals("SIZE") && _data_table.Columns.Contains("sort_specification_Size"))
                        {
                            drNew["sort_specification_Size"] = item.FieldValue.Trim();
                        }
                    }
                }
                // The enabled column is excluded from the editable fields, so every added row is
                // switched on here.
                drNew["enabled"] = true;
                // add the new row to the table
                try
                {
                    // Rows.Add can throw, for example on a duplicate primary key. The message is
                    // then shown, DialogResult stays unset and the dialog remains open for
                    // correction.
                    _data_table.Rows.Add(drNew);
                    // Setting DialogResult on a window shown with ShowDialog closes it and returns
                    // true to the caller.
                    this.DialogResult = true;
                }
                catch (Exception ex)
                {
                    TbMessageBox.Show(ex.Message);
                }
                finally
                {
                    // Notifications resume only after the add has been attempted, so the owner reacts
                    // once to the finished row.
                    if (_data_owner != null) _data_owner.RestoreNotifications();
                }
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, hence the check.
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            App.ShowHelp("HIDD_TOOLBOX_CUSTOMIZE_HARDWARE.htm");
        }

        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnFocusTextBox(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tbx = (TextBox)sender;
                // Selecting the whole text lets a new value replace the old one as soon as the
                // user types.
                tbx.SelectAll();
                _isInputTBXFocused = true;
            }
        }

        private void OnLoadWindow(object sender, RoutedEventArgs e)
        {
            // If no input box took focus during loading, focus moves to the next element so the
            // keyboard is usable straight away.
            if (!_isInputTBXFocused) this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Get a reference to the application
        /// </summary>
        private tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }
    }

    /// <summary>
    /// Holds the editable fields for one DataTable and checks the values typed into them. The same
    /// table is used to build the fields and to infer column types from its rows.
    /// </summary>
    public class NewRowHandler
    {
        private List<NewRowField> _fields;
        public DataTable indata;
        /// <summary>
        /// Filled only by setUpEmptyFileds; BlankFiledDef throws NullReferenceException if read
        /// before that call.
        /// </summary>
        private List<String> AllowEmptyDataColumns;

        /// <summary>
        /// Constructor
        /// </summary>
        public NewRowHandler(DataTable dtIn)
        {
            String sTranslation = "";
            foreach (DataColumn col in dtIn.Columns)
            {
                // Columns are filtered by Caption, which DataColumn returns as the ColumnName when
                // no caption was set. The comparisons ignore case, so "Enabled" and "SORT_x" are
                // excluded as well.
                if (!String.Equals(col.Caption, "enabled", StringComparison.CurrentCultureIgnoreCase) &&
                    !String.Equals(col.Caption, "enabled1", StringComparison.CurrentCultureIgnoreCase) &&
                    !String.Equals(col.Caption, "key", StringComparison.CurrentCultureIgnoreCase) &&
                    !col.Caption.StartsWith("sort_", StringComparison.CurrentCultureIgnoreCase) &&
                    !String.Equals(col.Caption, "sort", StringComparison.CurrentCultureIgnoreCase) &&
                    !String.Equals(col.Caption, "OffFeatures", StringComparison.CurrentCultureIgnoreCase) &&
                    !String.Equals(col.Caption, "OnFeatures", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The list is created on the first kept column, so it stays null when every
                    // column is excluded, for example a table with only "enabled" and "key".
                    if (_fields == null) _fields = new List<NewRowField>();
                    sTranslation = col.ColumnName;
                    // sTranslation starts as the column name and is passed by ref, so
                    // TranslateString can replace it with the display name.
                    App.StringTranslator.TranslateString(col.ColumnName, ref sTranslation);
                    _fields.Add(new NewRowField(col.Caption, sTranslation, col.DataType));
                }
            }
            indata = dtIn;
        }
        /// <summary>
        /// Marks columns that may be left blank by appending " *" to their display names. A column
        /// qualifies when any of its first 8 rows (fewer if the table is shorter) has an empty
        /// cell, or when it is named "series". Each call appends another marker.
        /// </summary>
        public void setUpEmptyFileds()
        {
            int toltalColumns = indata.Columns.Count;
            int totalRows = indata.Rows.Count;
            int rowsToScan = 8;
            AllowEmptyDataColumns = new List<string>();

            if (totalRows < rowsToScan) rowsToScan = totalRows;
            for (int i = 0; i < toltalColumns; i++)
            {
                Boolean emptyRows = false;
                for (int j = 0; j < (rowsToScan); j++ )
                {
                    // A null cell holds DBNull, whose ToString is an empty string, so null and
                    // empty both count as blank.
                    String temp = indata.Rows[j][i].ToString();
                    if (String.IsNullOrEmpty(temp))
                    {
                        emptyRows = true;
                        break;
                    }
                }
                if (emptyRows || indata.Columns[i].ColumnName.Equals("series"))
                {
                    AllowEmptyDataColumns.Add(indata.Columns[i].ColumnName);
                }
            }
            foreach(NewRowField item in _fields)
            {
                if (AllowEmptyDataColumns.Contains(item.FieldName))
                {
                    item.TranslatedFieldName += " *";
                }
            }
        }

        /// <summary>
        /// Stops at the first field that fails its declared-type check.
        /// </summary>
        public Boolean IsValid()
        {
            foreach (NewRowField item in _fields)
            {
                if (!item.IsValid()) return false;
            }
            return true;
        }

        /// <summary>
        /// Checks each non-Size field (matched case-insensitively) against the type its column's
        /// existing values look like. The tests run as double, then Int32, Int64 and bool, and the
        /// first that accepts every row decides. A column holding "12" and "3.5" counts as double,
        /// so input "abc" is rejected with a message naming the field. For a table with no rows,
        /// isDoubleType returns true, so each input must then convert to a double.
        /// </summary>
        public Boolean isDataValid()
        {
            foreach (NewRowField item in _fields)
            {
                String colname = item.FieldName;
                if (!colname.ToLower().Equals("size")) // Skip the Size column.
                {
                    int colIndex = indata.Columns.IndexOf(colname);
                    int totRows = indata.Rows.Count;
                    DataColumn col = indata.Columns[colIndex];
                    Type colType = Type.GetType("System.String");
                    if (isDoubleType(col, colIndex, totRows))
                    {
                        try
                        {
                            double d = Convert.ToDouble(item.FieldValue);
                        }
                        catch
                        {
                            TbMessageBox.Show("Invalid Value for : " + item.TranslatedFieldName);
                            return false;
                        }
                    }
                    else if (isInt32Type(col, colIndex, totRows))
                    {
                        try
                        {
                            int d = Convert.ToInt32(item.FieldValue);
                        }
                        catch
                        {
                            TbMessageBox.Show("Invalid Value for : " + item.TranslatedFieldName);
                            return false;
                        }
                    }
                    else if (isInt64Type(col, colIndex, totRows))
                    {
                        try
                        {
                            long d = Convert.ToInt64(item.FieldValue);
                        }
                        catch
                        {
                            TbMessageBox.Show("Invalid Value for : " + item.TranslatedFieldName);
                            return false;
                        }
                    }
                    else if (isBoolType(col, colIndex, totRows))
                    {
                        try
                        {
                            bool d = Convert.ToBoolean(item.FieldValue);
                        }
                        catch
                        {
                            TbMessageBox.Show("Invalid Value for : " + item.TranslatedFieldName);
                            return false;
                        }
                    }
                    else
                    {
                        // When no test matches, for example text like "M6" in the rows, any input
                        // is accepted.
                        continue;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only if every row's text converts to a double with the current culture; an empty
        /// table gives true. A trimmed value longer than one character that starts with "0" ends
        /// the scan at once: "00" gives true and "007" gives false, whatever later rows hold.
        /// </summary>
        public Boolean isDoubleType(DataColumn col, int colIndex, int totRow)
        {
            for (int i = 0; i < totRow; i++)
            {
                try
                {
                    String temp = indata.Rows[i][colIndex].ToString();
                    Double d;
                    if (temp.Contains(".") || temp.Contains(","))
                        d = Convert.ToDouble(temp);
                    else if (temp.Trim().StartsWith("0") && temp.Trim().Length > 1)
                    {
                        Double test = Convert.ToDouble(temp);
                        if (test == 0) return true;
                        else return false;
                    }
                    else
                        d = Convert.ToDouble(temp);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// test for int32
        /// </summary>
        public Boolean isInt32Type(DataColumn col, int colIndex, int totRow)
        {
            // Ends the scan at the first value that is one character long or starts with "0": it
            // returns true only for exactly "0". Longer values must convert to Int32. Rows "12",
            // "5" give false at "5"; a first row of "0" gives true without reading further.
            for (int i = 0; i < totRow; i++)
            {
                try 
                {
                    String temp = indata.Rows[i][colIndex].ToString();
                    if (!temp.Trim().StartsWith("0") && temp.Trim().Length > 1 )
                    {

                        int d = Convert.ToInt32(temp);
                    }
                    else
                    {
                        if (String.Equals(temp.Trim(), "0")) return true;
                        else return false;
                    }
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// test for int64
        /// </summary>
        public Boolean isInt64Type(DataColumn col, int colIndex, int totRow)
        {
            // The same rule as isInt32Type, with values parsed as Int64 so wider whole numbers are
            // accepted.
            for (int i = 0; i < totRow; i++)
            {
                try
                {
                    String temp = indata.Rows[i][colIndex].ToString();
                if (!temp.Trim().StartsWith("0") && temp.Trim().Length > 1 )
                {

                     long d = Convert.ToInt64(temp);
                }
                else
                {
                    if (String.Equals(temp.Trim(), "0")) return true;
                    else return false;
                }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Convert.ToBoolean on a string accepts only "True" or "False", ignoring case and
        /// surrounding spaces; "1" or "yes" make the column non-bool.
        /// </summary>
        public Boolean isBoolType(DataColumn col, int colIndex, int totRow)
        {
            for (int i = 0; i < totRow; i++)
            {
                try { bool d = Convert.ToBoolean(indata.Rows[i][colIndex].ToString()); }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// whether any column allows empty values
        /// </summary>
        public Boolean BlankFiledDef
        {
            // Meaningful only after setUpEmptyFileds has filled AllowEmptyDataColumns.
            get
            {
                if (AllowEmptyDataColumns.Count > 0) return true;
                else return false;
            }
        }
        /// <summary>
        /// The window binds ValuesGrid to this list, and OnOK reads FieldValue from the same
        /// NewRowField objects.
        /// </summary>
        public List<NewRowField> DataFields
        {
            get { return _fields; }
        }

        /// <summary>
        /// Get a reference to the application
        /// </summary>
        private tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }
    }

    /// <summary>
    /// Describes a field for a new table row
    /// </summary>
    public class NewRowField
    {
        /// <summary>
        /// The column caption, used as the key when the row is filled.
        /// </summary>
        private String _field_name;
        /// <summary>
        /// The display name, which setUpEmptyFileds may extend with " *".
        /// </summary>
        private String _field_translated_value;
        private String _field_value;
        private Type _field_type;

        public NewRowField(String sFieldName, String sTranslation, Type fieldType)
        {
            _field_name = sFieldName;
            _field_translated_value = sTranslation;
            _field_type = fieldType;
        }

        /// <summary>
        /// Checks the typed value against the column's declared type. Double, Int32 and Int64
        /// fields must parse, so a blank numeric field fails. A string field may be blank only when
        /// its name is exactly "series" or "Name To Match". Any other type, such as Boolean, always
        /// passes here.
        /// </summary>
        public Boolean IsValid()
        {
            switch (_field_type.FullName)
            {
                case "System.Double":
                    Double d;
                    if (!Double.TryParse(_field_value, out d)) return false;
                    break;
                case "System.Int32":
                    Int32 i;
                    if (!Int32.TryParse(_field_value, out i)) return false;
                    break;
                case "System.Int64":
                    Int64 s;
                    if (!Int64.TryParse(_field_value, out s)) return false;
                    break;
                case "System.String":
                    if (String.IsNullOrEmpty(_field_value) && !FieldName.Equals("series") && !FieldName.Equals("Name To Match")) return false;
                    break;
            }
            return true;
        }

        public String FieldName
        {
            get { return _field_name; }
        }
        /// <summary>
        /// The setter is how setUpEmptyFileds appends its marker to the display name.
        /// </summary>
        public String TranslatedFieldName
        {
            set {_field_translated_value = value;}
            get { return _field_translated_value; }
        }
        public String FieldValue
        {
            get { return _field_value; }
            set { _field_value = value; }
        }
        public Type FieldType
        {
            get { return _field_type; }
        }
    }
}
