/*
 * Shows the toolbox access-control page, with the page bound to the application's AccessControl
 * object and its four global/local radio buttons bound to the application settings. The Click and
 * Checked handlers copy a radio button's IsChecked state into the matching Settings flag, and
 * choosing a global option also unchecks the related configure check box. Creating a password
 * opens a dialog on the same AccessControl, and removing one sets the password to an empty string
 * after the user confirms with OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;




namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for PageToolboxPermissions.xaml
    /// </summary>

    public partial class PageToolboxPermissions : Page
    {

        public PageToolboxPermissions()
        {
            InitializeComponent();
            // Controls inherit the AccessControl object, except the radio buttons re-bound to
            // Settings below.
            DataContext = App.ToolboxAccessControl;
            rbGlobalTb.DataContext = App.Settings;
            rbLocalTb.DataContext = App.Settings;
            rbGlobalSf.DataContext = App.Settings;
            rbLocalSf.DataContext = App.Settings;
        }
        #region SolidWorks Drawing Attribute
        private void OnClickGlobalSF(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // The cast assumes IsChecked is not null, which holds unless the radio button is
            // three-state.
            App.Settings.GlobalSFSettings = (bool)rb.IsChecked;
            // Selecting the global option clears the configure check box for that area.
            cbConfigureSF.IsChecked = false;
        }
        #endregion

        #region  Control Permissions SolidWorks
        private void OnClickGlobalTB(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            App.Settings.GlobalToolboxSettings = (bool)rb.IsChecked;
            cbConfigureTB.IsChecked = false;
        }

        private void OnClickLocalTB(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            App.Settings.LocalToolboxSettings = (bool)rb.IsChecked;
        }

        private void OnClickLocalSF(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            App.Settings.LocalSFSettings = (bool)rb.IsChecked;
        }
        private void OnCreatePassword(object sender, RoutedEventArgs e)
        {
            // The dialog receives the page's own AccessControl, so it edits the object this page
            // is bound to.
            WindowCreatePassword wnd = new WindowCreatePassword((AccessControl)this.DataContext);
            wnd.ShowDialog();
        }
        private void OnRemovePassword(object sender, RoutedEventArgs e)
        {
            // The password is cleared only if the user confirms with OK.
            if (TbMessageBox.ShowByKey(ResourceStrings.msgConfirmRemovePassword, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                AccessControl ac = this.DataContext as AccessControl;
                ac.Password = "";
            }

            
        }

        private void OnClickCS(object sender, RoutedEventArgs e)
        {
            AccessControl ac = this.DataContext as AccessControl;
            // Lets the AccessControl recompute permissions after a check box is clicked.
            ac.updatePermission();
        }


        /// <summary>
        /// The Checked handlers set the same Settings flags as the Click handlers above.
        /// </summary>
        private void rbLocalTbChecked(Object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            App.Settings.LocalToolboxSettings = (bool)rb.IsChecked;
        }

        private void rbGlobalTbChecked(Object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            App.Settings.GlobalToolboxSettings = (bool)rb.IsChecked; 
        }

        private void rbLocalSfChecked(Object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            App.Settings.LocalSFSettings = (bool)rb.IsChecked;
        }

        private void rbGlobalSfChecked(Object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            App.Settings.GlobalSFSettings = (bool)rb.IsChecked;
        }
        #endregion Control Permissions Solidworks
        /// <summary>
        /// Current application cast to tbConfigureApp; null if the running application is another
        /// type.
        /// </summary>
        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }

    }
}
