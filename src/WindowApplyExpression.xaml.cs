using System.Windows;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Sets or clears a part number, description or comment expression on the part files of a
    /// tree item through the CfgUpdater handed in, showing that it works; it closes when done.
    /// </summary>
    public partial class WindowApplyExpression : Window
    {
        private CfgUpdater _updater;

        public WindowApplyExpression(CfgUpdater updater)
        {
            InitializeComponent();
            Owner = App.MainWindow;
            _updater = updater;
        }

        /// <summary>
        /// The update starts once the window is drawn, so it is seen while the parts are changed.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            using (new WaitCursor())
            {
                _updater.Apply();
            }
            Close();
        }

        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }
}
