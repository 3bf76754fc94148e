/*
 * Confirmation dialog for deleting a user library part. OK records whether the rbDeletePart radio
 * button is selected and closes with DialogResult true, and the caller reads DeleteFile
 * afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for WindowDeleteUserlibPart.xaml
    /// </summary>
    public partial class WindowDeleteUserlibPart : Window
    {
        /// <summary>
        /// Starts false and only OnOK changes it, so closing without OK reports false.
        /// </summary>
        private bool _delete_file;

        public WindowDeleteUserlibPart()
        {
            tbConfigureApp App = (tbConfigureApp)Application.Current;

            this.Owner = App.MainWindow;

            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // A null IsChecked leaves the flag at false.
            Nullable<bool> result = rbDeletePart.IsChecked;
            if (result != null)
                _delete_file = (bool)result;

            this.DialogResult = true;
            this.Close();
        }

        public bool DeleteFile
        {
            get { return _delete_file; }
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
