/*
 * Window that collects purge options: a toggle that turns purging off and an optional report
 * folder, shown in an expander section. The folder comes from the text box, which accepts it on
 * losing focus only if it exists. It can also come from a browse button that uses the running
 * SolidWorks folder command, or falls back to a Windows Forms folder browser. On OK with report
 * saving on, the folder is checked for write access: through PDM rights if it belongs to a vault,
 * or through NTFS access rules otherwise. The user may then switch to the profile folder or stay
 * in the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using sldtoolboxconfigureaddin;
using SolidWorks.Interop.sldworks;

namespace ToolboxConfiguration
{
    public partial class purgeInactiveFolderDataDialog : Window
    {
        /// <summary>
        /// Command identifier passed to ISldWorks.Command in OnBrowseSaveReportPartFolder; the
        /// command's result is read as the chosen path.
        /// </summary>
        private const int swCommands_BrowseFolder = 60043;

        bool _purgeDisabled;
        bool _savePurgeReport;
        /// <summary>
        /// Report folder; it may be preset through saveReportPartFolder and may be replaced with
        /// the user profile folder in OnOK.
        /// </summary>
        string _save_Report_part_folder;
        /// <summary>
        /// Set once a folder has been accepted from the text box or a browser, or through the
        /// property. OnOK refuses to close without it when a report is requested.
        /// </summary>
        bool _folderFilelocationInialized;
        /// <summary>
        /// PDM helper that tells vault folders from local ones; OnOK checks it for null and
        /// validity before use.
        /// </summary>
        private PDMWEUtils _pdm;
        /// <summary>
        /// Owner is set before InitializeComponent. The Help binding routes the standard Help
        /// command, F1 by default, to HelpExecuted. _pdm may come back null, which OnOK allows for.
        /// </summary>
        public purgeInactiveFolderDataDialog()
        {
            this.Owner = App.MainWindow;
            _pdm = PDMWEInit.InitToPDMWE("");
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, HelpExecuted));
            _purgeDisabled = false;
            InitializeComponent();
        }

        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
            NoButton.Focus();
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.App.ShowHelp("HIDD_TOOLBOX_CREATE_PASSWORD.htm");
        }

        /// <summary>
        /// Closes with DialogResult true unless a report is requested and the folder fails a check;
        /// every early return keeps the dialog open. For example, a local folder without write
        /// rights brings up a Yes/No prompt. Yes switches to the profile folder and closes; No
        /// returns to the dialog.
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            if (_savePurgeReport)
            {
                if (!_folderFilelocationInialized || !System.IO.Directory.Exists(_save_Report_part_folder))
                {
                    MessageBox.Show(App.GetResourceString(ResourceStrings.textaskFolderLocation));
                    return;
                }
                Boolean isFolderInPDM = false;
                // GetVaultFolder is only called when the PDM helper exists and is valid; a null
                // result means the folder is treated as local.
                if (_pdm != null && _pdm.IsValid() && null != _pdm.GetVaultFolder(_save_Report_part_folder, false))
                {
                    isFolderInPDM = true;
                }

                if (!isFolderInPDM)
                {
                    if (!isDirectoryWriteable(_save_Report_part_folder))
                    {
                        // ask user if they really want to save the report file to the selected location
                        //because it issues UAC warning to get admin rights to save the file
                        string DefaultFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                        string msg = App.GetResourceString(ResourceStrings.textNoWritePermission);
                        string msg1 = App.GetResourceString(ResourceStrings.textAskAdminPermission);
                        string msg2 = string.Format(App.GetResourceString(ResourceStrings.textAskSaveFolderLocation), DefaultFolder);
                        string fullmsg = msg + "\n" + msg1 + "\n\n" + msg2;
                        string caption = App.GetResourceString(ResourceStrings.textSaveAs);
                        if (MessageBox.Show(this, fullmsg, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning) ==
                            MessageBoxResult.Yes)
                        {
                            // The profile folder is taken as it is, without a second write check.
                            _save_Report_part_folder = DefaultFolder;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // SetupFolderAndFileRights is called for this folder before FolderHasAddRight
                    // is read. The prompt that follows mirrors the local-folder branch.
                    _pdm.SetupFolderAndFileRights(_save_Report_part_folder);
                    if (!_pdm.FolderHasAddRight)
                    {
                        string DefaultFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                        string msg = App.GetResourceString(ResourceStrings.textNoWritePermission);
                        string msg1 = App.GetResourceString(ResourceStrings.textAskAdminPermission);
                        string msg2 = string.Format(App.GetResourceString(ResourceStrings.textAskSaveFolderLocation), DefaultFolder);
                        string fullmsg = msg + "\n" + msg1 + "\n\n" + msg2;
                        string caption = App.GetResourceString(ResourceStrings.textSaveAs);
                        if (MessageBox.Show(this, fullmsg, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning) ==
                            MessageBoxResult.Yes)
                        {
                            _save_Report_part_folder = DefaultFolder;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            DialogResult = true;
            Close();
        }

        // check if user has write permission to selected directory
        private bool isDirectoryWriteable(string path)
        {
            bool hasAccess = false;
            try
            {
                var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                var principal = new System.Security.Principal.WindowsPrincipal(identity);
                var rules = System.IO.Directory.GetAccessControl(path).GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));

                foreach (System.Security.AccessControl.FileSystemAccessRule rule in rules)
                {
                    // A rule counts only if the user is in its SID's role and its rights include
                    // every WriteData bit; rules granting only other rights are ignored.
                    if (principal.IsInRole(rule.IdentityReference as System.Security.Principal.SecurityIdentifier) &&
                        (((int)System.Security.AccessControl.FileSystemRights.WriteData & (int)rule.FileSystemRights) == (int)System.Security.AccessControl.FileSystemRights.WriteData))
                    {
                        if (rule.AccessControlType == System.Security.AccessControl.AccessControlType.Allow)
                            hasAccess = true;
                        else if (rule.AccessControlType == System.Security.AccessControl.AccessControlType.Deny)
                            return false;
                    }
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
            if (hasAccess)
            {
                try
                {
                    // Any failure to create the probe file, opened with a one-byte buffer and
                    // deleted on close, turns the result into false.
                    using (System.IO.File.Create(System.IO.Path.Combine(path, System.IO.Path.GetRandomFileName()), 1, System.IO.FileOptions.DeleteOnClose)) { } //Enough to trigger the virtual store
                }
                catch
                {
                    return false;
                }
            }
            return hasAccess;
        }

        /// <summary>
        /// Called when the image containing the warning symbol is loaded
        /// </summary>
        private void image_loaded(object sender, RoutedEventArgs e)
        {
            Image img = sender as Image;
            if (img != null)
            {
                System.Drawing.Icon icon = null;
                BitmapSource image = null;

                // Get the warning symbol icon
                icon = System.Drawing.SystemIcons.Warning;

                // Convert it to a source that can be used in the Image control
                image = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                img.Source = image;
            }
        }

        /// <summary>
        /// Grows the option grid to 110 and shows the option controls. It then syncs the check box
        /// and the enabled state of the text box and browse button with _savePurgeReport, and fills
        /// the text box from the stored folder, which may be empty.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            OptionGrid.Height = 110;
            checkOptionData.Visibility = Visibility.Visible;
            SavePurgeReport.Visibility = Visibility.Visible;
            SaveReportTextbox.Visibility = Visibility.Visible;
            SaveReportbrowsebutton.Visibility = Visibility.Visible;
            SaveReportTextbox.Text = _save_Report_part_folder;
            if (_savePurgeReport)
            {
                SaveReportTextbox.IsEnabled = true;
                SaveReportbrowsebutton.IsEnabled = true;
                UiSaveReportEnabled = true;
                SavePurgeReport.IsChecked = true;
            }
            else
            {
                SaveReportTextbox.IsEnabled = false;
                SaveReportbrowsebutton.IsEnabled = false;
                SavePurgeReport.IsChecked = false;
            }
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the controls' layout space while the grid shrinks back to 50; the
            // stored option values are kept.
            this.OptionGrid.Height = 50;
            this.checkOptionData.Visibility = Visibility.Hidden;
            this.SavePurgeReport.Visibility = Visibility.Hidden;
            this.SaveReportTextbox.Visibility = Visibility.Hidden;
            this.SaveReportbrowsebutton.Visibility = Visibility.Hidden;
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        public bool PurgeDisabled
        {
            get { return _purgeDisabled; }
            set { _purgeDisabled = value; }
        }

        /// <summary>
        /// Flips the flag on each click without reading the check box, so the two stay in step only
        /// if PurgeDisabled and the check box start in the same state.
        /// </summary>
        private void OnPurgeDisabled(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_purgeDisabled)
            {
                _purgeDisabled = false;
            }
            else
            {
                _purgeDisabled = true;
            }
        }

        /// <summary>
        /// Backed by the report-saving flag; its value when the expander opens decides the check
        /// box and folder control states.
        /// </summary>
        public bool UiSaveReportEnabled
        {
            get { return _savePurgeReport; }
            set { _savePurgeReport = value; }
        }

        public string saveReportPartFolder
        {
            get { return _save_Report_part_folder; }
            set { _save_Report_part_folder = value; }
        }

        /// <summary>
        /// Marks Return and Escape as handled, so the KeyDown event stops routing to elements above
        /// the text box.
        /// </summary>
        private void OnTextBoxKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                e.Handled = true;
            }
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Accepts the typed text only when it names an existing directory; otherwise the stored
        /// folder and the flag are kept. So typing a missing path leaves the previous folder in
        /// effect while the box still shows the typed text.
        /// </summary>
        private void TextboxLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            string strChoice = textbox.Text;
            if (!String.IsNullOrEmpty(strChoice) && !String.IsNullOrWhiteSpace(strChoice)
                && System.IO.Directory.Exists(strChoice))
            {
                this.saveReportPartFolder = strChoice;
                _folderFilelocationInialized = true;
            }
        }

        /// <summary>
        /// Until a folder has been accepted, focusing the box clears its text so the user starts
        /// from empty.
        /// </summary>
        private void TextBoxGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!_folderFilelocationInialized)
            {
                TextBox textbox = sender as TextBox;
                textbox.Text = "";
            }
        }

        /// <summary>
        /// Clears the box, then picks a folder with the running SolidWorks instance if
        /// GetActiveObject finds one, or with a Windows Forms folder browser if not. Both branches
        /// preselect the stored folder unless it is empty or equals the folder-location prompt
        /// text. On cancel, both put the stored folder back into the box.
        /// </summary>
        private void OnBrowseSaveReportPartFolder(object sender, RoutedEventArgs e)
        {
            ISldWorks swApp = null;
            this.SaveReportTextbox.Text = "";
            try
            {
                swApp = (ISldWorks)System.Runtime.InteropServices.Marshal.GetActiveObject("SldWorks.Application");
            }
            catch (Exception)
            {
                // swApp will be null.  test below
            }
            // If SolidWorks is not running then use the FolderBrowserDialog
            if (swApp == null)
            {
                System.Windows.Forms.FolderBrowserDialog dlgFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
                if (!String.IsNullOrEmpty(this.saveReportPartFolder))
                {
                    String missingFolderString = App.GetResourceString(ResourceStrings.textaskFolderLocation);
                    if (!missingFolderString.Equals(this.saveReportPartFolder))
                    {
                        dlgFolderBrowser.SelectedPath = this.saveReportPartFolder;
                    }
                }
                if (dlgFolderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.saveReportPartFolder = dlgFolderBrowser.SelectedPath;
                    SaveReportTextbox.Text = this.saveReportPartFolder;
                    _folderFilelocationInialized = true;
                }
                else
                {
                    SaveReportTextbox.Text = this.saveReportPartFolder;
                }
            }
            else
            { // Otherwise try to use the newer SolidWorks folder browser
                string selectFolder = "";
                if (!String.IsNullOrEmpty(this.saveReportPartFolder))
                {
                    String missingFolderString = App.GetResourceString(ResourceStrings.textaskFolderLocation);
                    if (!missingFolderString.Equals(this.saveReportPartFolder))
                    {
                        selectFolder = this.saveReportPartFolder;
                    }
                }
                String title = "";
                bool bowsing_folder_only = false;
                IntPtr val = new IntPtr(0);
                // Arguments for the browse command are a zero window handle, the starting folder,
                // an empty title and a false flag; an empty-string result is treated as cancel.
                object[] param = { val, selectFolder, title, bowsing_folder_only };
                object result = swApp.Command(swCommands_BrowseFolder, param);
                String defaultFolderPath = (String)result;
                if (defaultFolderPath != String.Empty)
                {
                    this.saveReportPartFolder = defaultFolderPath;
                    SaveReportTextbox.Text = defaultFolderPath;
                    _folderFilelocationInialized = true;
                }
                else
                {
                    SaveReportTextbox.Text = this.saveReportPartFolder;
                }
                // Releases the COM reference obtained from GetActiveObject, which only this branch
                // holds.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(swApp);
            }
        }

        /// <summary>
        /// Toggles report saving and enables or disables the folder controls to match; like
        /// OnPurgeDisabled, it flips the field instead of reading the check box.
        /// </summary>
        private void OnSavePurgeReport(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_savePurgeReport)
            {
                _savePurgeReport = false;
                SaveReportTextbox.IsEnabled = false;
                SaveReportbrowsebutton.IsEnabled = false;
            }
            else
            {
                _savePurgeReport = true;
                SaveReportTextbox.IsEnabled = true;
                SaveReportbrowsebutton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Setting this to true marks a preset folder as accepted, so OnOK does not ask for one.
        /// </summary>
        public bool folderFilelocationInialized
        {
            get { return _folderFilelocationInialized; }
            set { _folderFilelocationInialized = value; }
        }

        private void onCloseWindow(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Current application cast to tbConfigureApp; null when the application is of another
        /// type.
        /// </summary>
        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }
}
