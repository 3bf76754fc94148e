/*
 * Modal dialog that collects a new password, its confirmation, a secret question and its answer,
 * and writes them into the AccessControl passed in as the data context. The constructor seeds both
 * password boxes with that object's current password. OnOK checks the fields in a fixed order and
 * stops at the first problem with a localized message. Only after every check passes does it copy
 * the values back and close with DialogResult true, so closing any other way leaves the
 * AccessControl unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for WindowCreatePassword.xaml
    /// </summary>
    public partial class WindowCreatePassword : Window
    {
        private tbConfigureApp App { get { return Application.Current as tbConfigureApp; } }

        public WindowCreatePassword(AccessControl ac)
        {
            // Set before InitializeComponent so bindings created from the XAML resolve against the
            // AccessControl straight away.
            DataContext = ac;
            this.Owner = App.MainWindow;
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, HelpExecuted));

            InitializeComponent();
            // PasswordBox.Password is not a dependency property and cannot be bound, so both boxes
            // are filled by hand once InitializeComponent has created them; filling both keeps the
            // match check in OnOK passing if the user edits nothing.
            editPassword.Password = ac.Password;
            editPassword2.Password = ac.Password;
        }

        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
            this.editPassword.Focus();
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            App.ShowHelp("HIDD_TOOLBOX_CREATE_PASSWORD.htm");
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Checks run in this order and return at the first failure, so an empty password
            // reports errNoPasswordEntered even when the question is also empty.
            if (editPassword.Password.Length == 0)
            {
                TbMessageBox.ShowByKey(ResourceStrings.errNoPasswordEntered);
                return;
            }

            if (editPassword.Password != editPassword2.Password)
            {
                TbMessageBox.ShowByKey(ResourceStrings.errPasswordsIncorrect);
                return;
            }

            if (editSecretQuestion.Text.Length == 0)
            {
                TbMessageBox.ShowByKey(ResourceStrings.errNoSecretQuestion);
                return;
            }

            if (editSecretAnswer.Text.Length == 0)
            {
                TbMessageBox.ShowByKey(ResourceStrings.errNoSecretQuestionAnswer);
                return;
            }
            // Nothing is written back until all four checks have passed.
            AccessControl ac = DataContext as AccessControl;
            ac.Password = editPassword.Password;
            ac.SecretQuestion = editSecretQuestion.Text;
            ac.SecretAnswer = editSecretAnswer.Text;
            this.DialogResult = true;
            this.Close();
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
