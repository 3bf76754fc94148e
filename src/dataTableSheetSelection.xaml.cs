using System.Collections.Generic;
using System.Windows;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Lists the sheets to import or the tables to export, all ticked as given. OK writes the
    /// ticks back into the caller's list, so unticked entries are skipped.
    /// </summary>
    public partial class dataTableSheetSelection_c : Window
    {
        private List<bool> iSelections;
        private List<dataTableSheetItem> iItems;

        public dataTableSheetSelection_c(ToolboxFile theFastener, List<string> names, List<bool> selections, bool isExport)
        {
            Owner = App.MainWindow;
            InitializeComponent();
            Title = App.GetResourceString(isExport ? ResourceStrings.ExportDataTable : ResourceStrings.ImportDataTable);
            ctlSelectText.Text = App.GetResourceString(isExport ? ResourceStrings.exportSelectText : ResourceStrings.importSelectText);

            iSelections = selections;
            iItems = new List<dataTableSheetItem>();
            for (int i = 0; i < names.Count; i++)
            {
                iItems.Add(new dataTableSheetItem(names[i], selections[i]));
            }
            lbSheets.ItemsSource = iItems;
        }

        private void OnSheetOK(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < iItems.Count; i++)
            {
                iSelections[i] = iItems[i].Selected;
            }
            this.DialogResult = true;
            this.Close();
        }

        tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }

    /// <summary>
    /// One line of the list; the check box writes Selected.
    /// </summary>
    public class dataTableSheetItem
    {
        public dataTableSheetItem(string name, bool selected)
        {
            Name = name;
            Selected = selected;
        }

        public string Name { get; set; }
        public bool Selected { get; set; }
    }
}
