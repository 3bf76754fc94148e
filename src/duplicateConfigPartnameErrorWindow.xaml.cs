using System.Windows;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Lists the errors found in a part's configurations: duplicate, invalid or empty
    /// configuration names and duplicate part numbers, each with the configuration name (or the
    /// part number) it is about.
    /// </summary>
    public partial class duplicateConfigPartnameErrorWindow_c : Window
    {
        public duplicateConfigPartnameErrorWindow_c(SolveErrors errors, ToolboxFile file)
        {
            InitializeComponent();
            Owner = App.MainWindow;
            Title = App.GetResourceString(ResourceStrings.textDataErrors);
            tbFile.Text = file.Title;
            DataContext = errors;
        }

        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }
}
