/*
 * A modal password dialog that checks the entered password through AccessControl.Login. It sets
 * DialogResult to true only on a successful login. A wrong password shows an error and leaves the
 * dialog open for another try. The forgot-password link opens a child dialog that shares the same
 * AccessControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for WindowLogin.xaml
    /// </summary>
    public partial class WindowLogin : Window
    {
        private AccessControl _access_control;

        public WindowLogin(AccessControl ac)
        {
            Owner = App.MainWindow;
            _access_control = ac;
            InitializeComponent();
        }

        private void OnForgotPassword(object sender, RoutedEventArgs e)
        {
            WindowForgotPassword win = new WindowForgotPassword(_access_control);
            // Owning the child with this login window keeps it above the login dialog rather than
            // the main window.
            win.Owner = this;
            win.ShowDialog();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // On failure the dialog stays open with DialogResult unset, so the caller sees no
            // success until a correct password is entered.
            if (!_access_control.Login(editPassword.Password))
            {
                TbMessageBox.ShowByKey(ResourceStrings.errWrongPassword);
                return;
            }
            this.DialogResult = true;
            Close();
        }

        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
            // The password box gets focus at start so the user can type straight away.
            editPassword.Focus();
        }
        private void DragWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so only
            // left-button presses start a drag.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                DragMove();
            }
        }
        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Get a reference to the application
        /// </summary>
        private tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }
    }
}
