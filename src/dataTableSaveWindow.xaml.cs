using System.Windows;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Asks whether to save the library before its data tables are edited. Save returns true;
    /// Cancel returns false and the editor is not opened.
    /// </summary>
    public partial class dataTableSaveWindow_c : Window
    {
        public dataTableSaveWindow_c()
        {
            Owner = App.MainWindow;
            InitializeComponent();
            Title = App.GetResourceString(ResourceStrings.toolBoxSave);
            ctlMessage.Text = App.GetResourceString(ResourceStrings.SaveandEdit);
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }
}
