/*
 * A styled replacement for the standard message box, built from a MessageBoxButton set, a message
 * and an optional title. OnSourceInitialized fills in the text and shows one to three answer
 * buttons, plus a Help button when HelpTopicID was set beforehand. Each click handler maps the
 * pressed button to a MessageBoxResult, which the caller reads through Result once the dialog
 * closes. Closing the box any other way keeps the initial Cancel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for WindowMessageBox..xaml
    /// </summary>
    public partial class WindowMessageBox : Window
    {
        MessageBoxButton _options;
        String _message;
        String _title;
        String _help_topic;
        /// <summary>
        /// Starts as Cancel and stays Cancel when the box closes without an answer button, for
        /// example through onCloseWindow.
        /// </summary>
        MessageBoxResult _result;

        public WindowMessageBox(MessageBoxButton options, String sMessage)
        {
            InitializeComponent();
            _result = MessageBoxResult.Cancel;
            _options = options;
            _message = sMessage;
            // Without a title argument, the title comes from the msgBoxTitle resource.
            _title = App.GetResourceString(ResourceStrings.msgBoxTitle);
            // WPF makes the first window created the MainWindow, so this box can be the main
            // window itself. No owner is set in that case, because a window cannot own itself.
            if (!(App.MainWindow is WindowMessageBox))
            {
                Owner = App.MainWindow;
            }
        }

        public WindowMessageBox(MessageBoxButton options, String sMessage, String sTitle)
        {
            InitializeComponent();
            _result = MessageBoxResult.Cancel;
            _options = options;
            _message = sMessage;
            _title = sTitle;
            if (!(App.MainWindow is WindowMessageBox))
            {
                Owner = App.MainWindow;
            }
        }

        /// <summary>
        /// Load the window 
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The verbatim string matches the literal backslash-r-backslash-n text, not real line
            // breaks. "A\r\nB" typed that way in a resource becomes two lines "A" and "B".
            if (_message.Contains(@"\r\n"))
            {
                _message = _message.Replace(@"\r\n", Environment.NewLine);
            }
            label1.Text = _message;
            this.Title = _title;
            // The default branch shares the OK layout, so any other MessageBoxButton value shows a
            // single OK button. With OK, button1 is both default and cancel, so Enter and Esc both
            // give OK.
            switch (_options)
            {
                case MessageBoxButton.OK:
                default:
                    button1.Content = App.GetResourceString(ResourceStrings.buttonOk);
                    button1.IsDefault = true;
                    button1.Focus();
                    button1.IsCancel = true;
                    break;
                case MessageBoxButton.OKCancel:
                    button1.Content = App.GetResourceString(ResourceStrings.buttonOk);
                    button1.IsDefault = true;
                    button1.Focus();
                    button2.Content = App.GetResourceString(ResourceStrings.buttonCancel);
                    button2.IsCancel = true;
                    button2.Visibility = Visibility.Visible;
                    break;
                // Esc clicks button2, so pressing it in a Yes/No box answers No.
                case MessageBoxButton.YesNo:
                    button1.Content = App.GetResourceString(ResourceStrings.buttonYes);
                    button1.IsDefault = true;
                    button1.Focus();
                    button2.Content = App.GetResourceString(ResourceStrings.buttonNo);
                    button2.IsCancel = true;
                    button2.Visibility = Visibility.Visible;
                    break;
                // button2 (No) is not the cancel button here; Esc clicks button3 and gives Cancel.
                case MessageBoxButton.YesNoCancel:
                    button1.Content = App.GetResourceString(ResourceStrings.buttonYes);
                    button1.IsDefault = true;
                    button1.Focus();
                    button2.Content = App.GetResourceString(ResourceStrings.buttonNo);
                    button2.Visibility = Visibility.Visible;
                    button3.Content = App.GetResourceString(ResourceStrings.buttonCancel);
                    button3.IsCancel = true;
                    button3.Visibility = Visibility.Visible;
                    break;
            }
            // _help_topic is read here once, so HelpTopicID must be set before the window is shown
            // for the Help button to appear.
            if (!String.IsNullOrEmpty(_help_topic))
            {
                button4.Content = App.GetResourceString(ResourceStrings.ttHelp);
                button4.Visibility = Visibility.Visible;
            }
        }
        private void OnClickButton1(object sender, RoutedEventArgs e)
        {
            // button1 is the affirmative answer in every layout: OK for OK and OKCancel, Yes for
            // YesNo and YesNoCancel.
            switch (_options)
            {
                case MessageBoxButton.OK:
                    _result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                    _result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.YesNo:
                    _result = MessageBoxResult.Yes;
                    break;
                case MessageBoxButton.YesNoCancel:
                    _result = MessageBoxResult.Yes;
                    break;
            }
            Close();
        }

        private void OnClickButton2(object sender, RoutedEventArgs e)
        {
            // button2 is visible only in the three multi-button layouts, so there is no OK case.
            switch (_options)
            {
                case MessageBoxButton.OKCancel:
                    _result = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    _result = MessageBoxResult.No;
                    break;
                case MessageBoxButton.YesNoCancel:
                    _result = MessageBoxResult.No;
                    break;
            }
            Close();
        }

        private void OnClickButton3(object sender, RoutedEventArgs e)
        {
            // button3 is shown only in the YesNoCancel layout.
            _result = MessageBoxResult.Cancel;
            Close();
        }
        private void OnClickButton4(object sender, RoutedEventArgs e)
        {
            // Help opens the topic and leaves the box open and _result unchanged.
            App.ShowHelp(_help_topic);
        }

        private void DragWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                DragMove();
            }
        }
        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            // Closing from the window's close control keeps _result at Cancel.
            Close();
        }

        /// <summary>
        /// Get a reference to the application
        /// </summary>
        private tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }

        /// <summary>
        /// Read after ShowDialog returns to learn which button closed the box.
        /// </summary>
        public MessageBoxResult Result
        {
            get { return _result; }
        }

        public String HelpTopicID
        {
            get { return _help_topic; }
            set { _help_topic = value; }
        }
    }
}
