/*
 * Confirmation dialog for deleting a standard. The standard's name is formatted into the title
 * through the msgDeleteStandard resource string. On OK it records the checkbox state and closes
 * with DialogResult true, and the caller reads DeleteFiles afterwards to learn whether the files
 * should be removed as well.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for WindowDeleteStandardConfirmation.xaml
    /// </summary>
    public partial class WindowDeleteStandardConfirmation : Window
    {
        private bool _delete_files;

        private tbConfigureApp App { get { return Application.Current as tbConfigureApp; } }

        public WindowDeleteStandardConfirmation(string sStandardName)
        {
            Owner = App.MainWindow;

            InitializeComponent();

            // Stays false unless OK is pressed with the box checked, so closing the window any
            // other way reports no file deletion.
            _delete_files = false;
            this.Title = string.Format(App.GetResourceString(ResourceStrings.msgDeleteStandard), sStandardName);
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable because a check box can have three states; an indeterminate
            // (null) state leaves the flag false.
            Nullable<bool> result = ctlCheckBox.IsChecked;
            if (result != null)
                _delete_files = (bool)result;

            this.DialogResult = true;
            this.Close();
        }

        public bool DeleteFiles
        {
            get { return _delete_files; }
        }

        #region Window Close Events

        private void DragWindow(object sender, MouseButtonEventArgs e)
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
