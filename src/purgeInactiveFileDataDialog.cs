/*
 * Asks whether a purge report should be saved and in which folder, and checks that folder before
 * the dialog closes. The caller sets the flag and the folder through UiSaveReportEnabled,
 * saveReportPartFolder and folderFilelocationInialized, shows the dialog, and reads the same
 * properties when DialogResult is true. Expanding the options shows the report controls, the
 * checkbox switches the flag, and the folder comes from the textbox (kept only if it exists) or
 * from a browse dialog. On OK with a report wanted, a folder in the PDM vault is judged by its
 * vault add right and any other folder by its Windows ACL and a test write. If the check fails,
 * the user can switch to the profile folder or stay in the dialog.
 */
using ESDatabase;
using SolidWorks.Interop.sldworks;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.IO;
using System.Windows.Automation.Provider;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ToolboxConfiguration
{
   public partial class purgeInactiveFileDataDialog : Window
    {
        // SolidWorks command id of the browse for folder dialog
        private const int swCommandBrowseForFolder = 60043;

        /// <summary>
        /// Whether a report is wanted. The caller presets it through UiSaveReportEnabled, and
        /// OnSavePurgeReport flips it.
        /// </summary>
        private bool _savePurgeReport;
        private string _save_Report_part_folder;
        /// <summary>
        /// Set only when a folder is kept from the textbox or the browse dialog, or when the caller
        /// sets it. While false, OnOK refuses to close and the textbox clears itself on focus.
        /// </summary>
        private bool _folderFilelocationInialized;
        /// <summary>
        /// OnOK tests this for null and IsValid before asking it anything about the vault.
        /// </summary>
        private PDMWEUtils _pdm;
        public purgeInactiveFileDataDialog()
        {            
        
            Owner = App.MainWindow;
            _pdm = PDMWEInit.InitToPDMWE("");
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, HelpExecuted));
            this.InitializeComponent();
        }

        /// <summary>
        /// Copies the preset folder into the textbox and puts the focus on the NO button.
        /// </summary>
        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
            SaveReportTextbox.Text = _save_Report_part_folder;
            NOButton.Focus();
        }

        void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {

            App.ShowHelp("HIDD_TOOLBOX_CREATE_PASSWORD.htm");
        }

        void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            var parentExpander = sender as System.Windows.Controls.Expander;
            // 90 leaves room for the report row. Expander_Collapsed sets the height back to 50.
            this.OptionGrid.Height = 90;
            this.SavePurgeReport.Visibility = Visibility.Visible;
            this.SaveReportTextbox.Visibility = Visibility.Visible;
            this.SaveReportbrowsebutton.Visibility = Visibility.Visible;
            SaveReportTextbox.Text = _save_Report_part_folder;
            // The checkbox and the enabled state of the textbox and browse button are rebuilt from
            // _savePurgeReport each time the options are expanded, so they always match the stored
            // flag.
            if (!_savePurgeReport)
            {
                SavePurgeReport.IsChecked = false;
                SaveReportTextbox.IsEnabled = false;
                SaveReportbrowsebutton.IsEnabled = false;
            }
            else
            {
                this.SavePurgeReport.IsChecked = true;
                this.SaveReportTextbox.IsEnabled = true;
                this.SaveReportbrowsebutton.IsEnabled = true;
            }
        }

        void Expander_Collapsed(object sender, RoutedEventArgs e)
        {

            this.SavePurgeReport.Visibility = Visibility.Hidden;
            this.SaveReportTextbox.Visibility = Visibility.Hidden;
            this.SaveReportbrowsebutton.Visibility = Visibility.Hidden;
            this.OptionGrid.Height = 50;
        }

        private void OnOK(object sender, RoutedEventArgs e )
        {
            // With no report wanted, nothing is checked and the dialog closes as accepted.
            if(this._savePurgeReport)
            {
                // Text the user typed but never kept (a missing path, or focus not yet lost)
                // leaves the flag false, so the user gets the folder prompt here.
                if (!_folderFilelocationInialized || !Directory.Exists(_save_Report_part_folder))
                {
                    System.Windows.MessageBox.Show(App.GetResourceString(ResourceStrings.textaskFolderLocation));
                    return;
                }

                bool vaultPathValid = false;
 
                // The result of this test decides which rights check applies: the vault's own
                // rights for a vault folder, Windows ACLs for anything else.
                if (_pdm != null && _pdm.IsValid() && _pdm.GetVaultFolder(_save_Report_part_folder, false) != null)
                {
                    vaultPathValid = true;
                }

                if (!vaultPathValid)
                {
                    if (!isDirectoryWriteable(_save_Report_part_folder))
                    {
                        // Prompt for new location
                        string userDir = Environment.GetFolderPath(
                        Environment.SpecialFolder.UserProfile);
                        string info1 = App.GetResourceString(ResourceStrings.textNoWritePermission);
                        string info2 = App.GetResourceString(ResourceStrings.textAskAdminPermission);
                        string info3 = string.Format(App.GetResourceString(ResourceStrings.textAskSaveFolderLocation), userDir);
                        string msg = info1 + "\n" + info2 + "\n\n" + info3;
                        string title = App.GetResourceString(ResourceStrings.textSaveAs);
                        if (System.Windows.MessageBox.Show(this, msg, title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                        {
                            // The profile folder replaces the choice without being checked itself,
                            // and the dialog then closes as accepted.
                            _save_Report_part_folder = userDir;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Reloads the PDM rights for this folder so that FolderHasAddRight, read next,
                    // describes this folder.
                    _pdm.SetupFolderAndFileRights(_save_Report_part_folder);
                    if (!_pdm.FolderHasAddRight)
                    {
                        // Prompt for new location
                        string userDir = Environment.GetFolderPath(
                        Environment.SpecialFolder.UserProfile);
                        string info1 = App.GetResourceString(ResourceStrings.textNoWritePermission);
                        string info2 = App.GetResourceString(ResourceStrings.textAskAdminPermission);
                        string info3 = string.Format(App.GetResourceString(ResourceStrings.textAskSaveFolderLocation), userDir);
                        string msg = info1 + "\n" + info2 + "\n\n" + info3;
                        string title = App.GetResourceString(ResourceStrings.textSaveAs);
                        if (System.Windows.MessageBox.Show(this, msg, title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                        {
                            _save_Report_part_folder = userDir;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Collects the explicit and inherited ACL rules as SIDs and keeps only rules for SIDs the
        /// current user belongs to that carry every WriteData bit. Any Deny rule wins over any
        /// Allow rule. For example, Allow for Users plus Deny for Everyone gives false. If the ACL
        /// allows writing, a file is created to confirm it.
        /// </summary>
        bool isDirectoryWriteable(string path)
        {
            bool writeAllow = false;
            bool writeDeny = false;
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            try
            {
                DirectorySecurity ds = Directory.GetAccessControl(path);
                AuthorizationRuleCollection rulesAllow = ds.GetAccessRules(true, true,
                                            typeof(System.Security.Principal.SecurityIdentifier));

                foreach (FileSystemAccessRule rule in rulesAllow)
                {
                    if (principal.IsInRole(rule.IdentityReference as SecurityIdentifier))
                    {
                        // The masked value must equal all of WriteData. A FullControl rule passes,
                        // and a read-only rule is ignored.
                        if ((FileSystemRights.WriteData & rule.FileSystemRights) == FileSystemRights.WriteData)
                        {
                            if (rule.AccessControlType == AccessControlType.Allow)
                            {
                                writeAllow = true;
                            }
                            else if (rule.AccessControlType == AccessControlType.Deny)
                            {
                                writeDeny = true;
                            }
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Raised when the ACL itself can't be read, which counts as not writable. Other
                // exceptions, such as a missing folder, are not caught here.
                return false;
            }
            if (writeAllow && !writeDeny)
            {
                try
                {
                    // The random name avoids clashing with an existing file. DeleteOnClose removes
                    // the file when the using block disposes it, so a successful test leaves
                    // nothing behind.
                    using (File.Create(Path.Combine(path, Path.GetRandomFileName()), 1,
                            FileOptions.DeleteOnClose))
                    {
                    }
                }
                catch
                {
                    // A failed test write overrides an ACL that looked writable.
                    return false;
                }
            }

            return (writeAllow && !writeDeny);
        }

        private void image_loaded(object sender, RoutedEventArgs e)
        {

            System.Windows.Controls.Image i = sender as System.Windows.Controls.Image;

            // pin the drawing image
            if (i != null)
            {
                System.Drawing.Icon myIcon = null;
                BitmapSource myBitmapSource = null;
               
                myIcon = System.Drawing.SystemIcons.Warning;
               
                // Turns the system warning icon's handle into a WPF bitmap at its natural size.
                myBitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                                       myIcon.Handle,
                                       System.Windows.Int32Rect.Empty,
                                       System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                i.Source = myBitmapSource;
            }
        }

        public bool UiSaveReportEnabled
        {
            get { return _savePurgeReport; }
            set { _savePurgeReport = value; }
        }

        public string saveReportPartFolder
        { get { return _save_Report_part_folder; } set { this._save_Report_part_folder = value; } }

        private void OnTextBoxKeyDownHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter and Escape are marked handled, so these key presses go no further from the
            // textbox.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                e.Handled = true;
            }
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
            }
        }

        private void TextboxLostFocus(object sender, RoutedEventArgs e)
        {
            var parentTextbox = sender as System.Windows.Controls.TextBox;
            String PDMPath = parentTextbox.Text;
            // Only an existing directory is kept. Otherwise the stored folder and the flag stay as
            // they were, even though the textbox still shows the typed text.
            if (!String.IsNullOrEmpty(PDMPath)
                && !String.IsNullOrWhiteSpace(PDMPath)
                && System.IO.Directory.Exists(PDMPath))
            {
                saveReportPartFolder = PDMPath;
                _folderFilelocationInialized = true;
            }
        }
        private void TextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // Until a folder has been kept, any text shown is cleared on focus, so the user starts
            // typing into an empty box.
            if(!_folderFilelocationInialized)
            {
                var parentTextbox = sender as System.Windows.Controls.TextBox;
                parentTextbox.Text ="";
            }
        }
        private void OnBrowseSaveReportPartFolder(object sender, RoutedEventArgs e)
        {

            SldWorks swApp = null;
            // The box is blanked while browsing. Every path below writes either the new or the
            // previous folder back into it.
            SaveReportTextbox.Text = "";

            //- Try to get any SW Application Object
            try
            {
                // Asks for an already running SolidWorks instance. If none is found, the exception
                // is ignored and swApp stays null, which selects the Windows Forms folder picker
                // below.
                swApp =
                    (SldWorks)Marshal.GetActiveObject("SldWorks.Application");
            }
            catch ( Exception  )
            {
            }
            // no sw app
            if (swApp == null)
            {
                FolderBrowserDialog objFolderBrowserDialog = new FolderBrowserDialog();

                if (!string.IsNullOrEmpty(saveReportPartFolder))
                {
                    var saveReportPartFolder1 = App.GetResourceString(ResourceStrings.textaskFolderLocation);
                    // The stored value can equal the prompt resource text. That text is not used
                    // as a start folder, so the dialog opens at its default location.
                    if (!saveReportPartFolder1.Equals(saveReportPartFolder))
                    {
                        objFolderBrowserDialog.SelectedPath = saveReportPartFolder;
                    }
                }

                if (objFolderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    saveReportPartFolder = objFolderBrowserDialog.SelectedPath;
                    SaveReportTextbox.Text = saveReportPartFolder;
                    this._folderFilelocationInialized = true;
                }
                else
                {
                    SaveReportTextbox.Text = saveReportPartFolder;
                }

            }
            else
            {
                var strFilename = "";
                if (!string.IsNullOrEmpty(saveReportPartFolder))
                {
                    var saveReportPartFolder1 = App.GetResourceString(ResourceStrings.textaskFolderLocation);
                    if (!saveReportPartFolder1.Equals(saveReportPartFolder))
                    {
                        strFilename = saveReportPartFolder;
                    }
                }

                var strTitle = "";
                var bSave = false;
                System.IntPtr nParentWnd = System.IntPtr.Zero;

                // Arguments for SolidWorks' browse-for-folder command: no parent window, the start
                // folder, an empty title and false for the save flag.
                object[] Parameter = { nParentWnd, strFilename, strTitle, bSave };
                object obj = swApp.Command(swCommandBrowseForFolder, Parameter);

                var answer = (string)obj;
                // An empty answer is taken as a cancel, which keeps the previous folder.
                if (answer != string.Empty)
                {
                    saveReportPartFolder = answer;
                    SaveReportTextbox.Text = answer;

                    this._folderFilelocationInialized = true;
                }
                else
                {
                    SaveReportTextbox.Text = saveReportPartFolder;
                }
                // Releases the COM reference taken from GetActiveObject. Only the SolidWorks path
                // holds one.
                Marshal.ReleaseComObject(swApp);
            }
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Drags the window with the left button, since DragMove accepts only a pressed
                // left button.
                this.DragMove();
            }
        }

        private void OnSavePurgeReport(object sender, RoutedEventArgs e)
        {
            // The flag is flipped rather than read from IsChecked. This depends on
            // Expander_Expanded having set the checkbox to match the flag.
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
          
        public bool folderFilelocationInialized { get { return _folderFilelocationInialized; } 
            set { _folderFilelocationInialized = value; } }

        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        // shortcut using app as tbConfigureApp
        private tbConfigureApp App
        {
            // Null when the running application is not a tbConfigureApp. Every App call in this
            // dialog relies on it being one.
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }
    }
}
