/*
 * Dialog that asks for the answer to the secret question of the AccessControl it is given. On OK
 * it passes the typed answer to that object's ShowPassword, then closes with DialogResult true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for WindowForgotPassword.xaml
    /// </summary>
    public partial class WindowForgotPassword : Window
    {
        private AccessControl _access_control;
        public WindowForgotPassword(AccessControl ac)
        {
            tbConfigureApp App = (tbConfigureApp)Application.Current;

            this.Owner = App.MainWindow;

            InitializeComponent();
            this.DataContext = ac;
            _access_control = ac;
        }

        #region Window Close Events

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Nothing is checked here: whatever was typed is passed on, and the dialog closes with
            // DialogResult true.
            _access_control.ShowPassword(SecretAnswer.Text);
            this.DialogResult = true;
            this.Close();
        }
        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion
    }
}
