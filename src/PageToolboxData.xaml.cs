/*
 * A WPF page for browsing a tree of toolbox folders and part files, editing their standard and
 * custom properties, and viewing, checking and regenerating the configuration table of the
 * selected file. Tree selection drives most of it: TreeSelectionChanged stores the selected data
 * item in _current_selection and the selected TreeViewItem in Standards_Tree.Tag, and the command,
 * property and navigation handlers act on those two. Configuration tables are solved on one
 * cancellable BackgroundWorker. A caller that finds the worker busy cancels it and sets
 * _regen_table, and the completion handler then starts the solve again instead of showing the old
 * result. Before the user leaves a file (new tree selection, navigation, guarded clicks or keys),
 * part numbers and configuration names are checked, and any errors are shown in a window that
 * blocks the action.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Xml.Linq;
using sldtoolboxdata;


namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for PageToolboxData.xaml
    /// </summary>
    public partial class PageToolboxData_c : Page
    {
        /// <summary>
        /// The configurable item selected in the ConfigurableItems list, set by
        /// OnSelchangeStandardProperties; many handlers act only when it is a comment, description
        /// or part number item. OnSelchangeStandardProperties also uses it as a loop variable and
        /// restores it afterwards, so code reached during that loop sees each list item in turn.
        /// </summary>
        private ConfigurableItemBase m_item;
        /// <summary>
        /// Compared with m_item in OnSelchangeStandardProperties so the "Change" placeholders are
        /// seeded only when a different item is selected, not when the same one is picked again.
        /// </summary>
        private ConfigurableItemBase m_itemOld;  // used when selection in item list changes
        /// <summary>
        /// Data item behind the selected tree node, replaced in TreeSelectionChanged; nearly every
        /// command and handler reads it and expects it to be set and, for many, to be a file or a
        /// directory.
        /// </summary>
        private ToolboxItemBase _current_selection;
        private ToolboxItemBase _previous_current_selection;
        /// <summary>
        /// Source of the last cut or copy; OnPaste hands it to the destination's PasteItem, and
        /// CanPaste disables paste while it is null, equal to the destination or an ancestor of it.
        /// </summary>
        private ToolboxItemBase _current_cut_copy_selection;
        /// <summary>
        /// True after a cut and false after a copy; passed unchanged to PasteItem as its cut flag.
        /// </summary>
        private bool _cut_mode;
        /// <summary>
        /// Records which of the hideFolders and showFolders storyboards ran last in
        /// TreeSelectionChanged, so each plays only when the selection crosses between a file and a
        /// non-file item.
        /// </summary>
        private bool _isFastenerGridShowing;
        /// <summary>
        /// Set by ToolboxFileDataChanged; when a cancelled solve is restarted in the completion
        /// handler, the solver is reset first only if this is true, and the flag is then cleared.
        /// </summary>
        private bool _regen_rules;
        /// <summary>
        /// Restart request, set together with CancelAsync whenever a new solve is wanted while the
        /// worker is busy, because RunWorkerAsync on a busy BackgroundWorker throws.
        /// _worker_thread_RunWorkerCompleted clears it and starts the solve again for the file
        /// selected in the tree.
        /// </summary>
        private bool _regen_table;
        /// <summary>
        /// Keeps Window_Loaded from repeating tree expansion, grid column setup and the Navigating
        /// subscription if the Loaded event fires again.
        /// </summary>
        private bool _window_loaded;
        /// <summary>
        /// The single worker that solves the selected file's configuration table; it is itself
        /// passed to SolveAllConfigs, and every restart goes through the _regen_table handshake.
        /// </summary>
        private BackgroundWorker _worker_thread;
        /// <summary>
        /// Last text read from the expression TextBox by the key-down and text-changed handlers.
        /// </summary>
        private string m_strInput;
        /// <summary>
        /// Standard property kind (part number, description or comment) used to pick the
        /// selection's property instance; only SetStanardPropType writes it, and it keeps its old
        /// value when m_item is of another kind.
        /// </summary>
        private StandardPropertyType _StdPropType;
        /// <summary>
        /// Which face of the import/export drop-down is shown, true for import; the constructor
        /// replaces this initial value with the app-wide App._TB_importSelected.
        /// </summary>
        private bool _importSelected=true;
        /// <summary>
        /// Purge options kept between runs of OnRepairData while the page lives; this one is fed
        /// back to the folder purge dialog's PurgeDisabled and passed to the purge window.
        /// </summary>
        private bool _purgeDisabledHardWare = false;
        /// <summary>
        /// Whether the last purge dialog asked for a report; when true the next dialog opens with
        /// report saving enabled.
        /// </summary>
        private bool _savePurgeReport = false;
        /// <summary>
        /// Report folder chosen in the last purge dialog; while it is empty OnRepairData reads the
        /// registry value PurgeReportLocation instead.
        /// </summary>
        private string _savePurgeReportFolder = "";
        /// <summary>
        /// True once a report folder is known, from the registry or from the dialog; only then does
        /// OnRepairData build a report file path for the purge window.
        /// </summary>
        private bool _folderFilelocationInialized = false;
        /// <summary>
        /// StackPanel of the import/export drop-down, cached by HoverPanelLoaded or the drop-down
        /// mouse-enter handler; updateImportImage and updateExportImage do nothing until it is set.
        /// </summary>
        private StackPanel _dropDownMenuSP;

        /// <summary>
        /// Binds the page to the app's toolbox library, registers the routed commands with their
        /// permission checks and key shortcuts, restores the last import/export face and creates
        /// the solve worker. No solve starts here; TreeSelectionChanged and the data-changed
        /// handlers start it.
        /// </summary>
        public PageToolboxData_c()
        {
            // An exception while reading App.ToolboxLibrary is swallowed, leaving DataContext
            // unset rather than failing construction of the page.
            try
            {
                DataContext = App.ToolboxLibrary;
            }
            catch (Exception)
            {
            }
            
            // Setup Command Bindings
            //
            CommandBindings.Add(new CommandBinding(TbCommands.ImportCommand, OnImport, CanEditPartnumbers));
            // Import is gated by CanEditPartnumbers, while export needs only the license check in
            // CanExport.
            CommandBindings.Add(new CommandBinding(TbCommands.ExportCommand, OnExport, CanExport));
            CommandBindings.Add(new CommandBinding(TbCommands.CreateConfigsCommand, OnBuildConfigs, CanBuildConfigs));
            // Cut, copy, rename, delete and new folder all use CanEditContent, so the one
            // UiAllowEditContent permission turns every structural edit on or off together; paste
            // adds its own source and destination rules in CanPaste.
            CommandBindings.Add(new CommandBinding(TbCommands.CutCommand, OnCut, CanEditContent));
            CommandBindings.Add(new CommandBinding(TbCommands.CopyCommand, OnCopy, CanEditContent));
            CommandBindings.Add(new CommandBinding(TbCommands.PasteCommand, OnPaste, CanPaste));
            CommandBindings.Add(new CommandBinding(TbCommands.RenameCommand, OnRename, CanEditContent));
            CommandBindings.Add(new CommandBinding(TbCommands.DeleteCommand, OnDelete, CanEditContent));
            CommandBindings.Add(new CommandBinding(TbCommands.NewFolderCommand, OnNewFolder, CanEditContent));
            CommandBindings.Add(new CommandBinding(TbCommands.AddFileCommand, OnAddFile, CanAddContent));
            // The dump command has no CanExecute handler, so it is always enabled; Shift+F12 below
            // triggers it.
            CommandBindings.Add(new CommandBinding(TbCommands.DumpCommand, OnDumpLibrary));


            // Setup Input Bindings
            //
            InputBindings.Add(new KeyBinding(TbCommands.CopyCommand, Key.C, ModifierKeys.Control));
            InputBindings.Add(new KeyBinding(TbCommands.PasteCommand, Key.V, ModifierKeys.Control));
            InputBindings.Add(new KeyBinding(TbCommands.CutCommand, Key.X, ModifierKeys.Control));
            InputBindings.Add(new KeyBinding(TbCommands.DumpCommand, Key.F12, ModifierKeys.Shift));

            InitializeComponent();

            _isFastenerGridShowing = false;
            _regen_table = false;
            _window_loaded = false;

            // Restores the import/export face from the application-level flag so a newly created
            // page shows the action used last.
            _importSelected = App._TB_importSelected;

            _worker_thread = new BackgroundWorker();
            // Cancellation support is required because every restart path calls CancelAsync, which
            // throws on a worker without it.
            _worker_thread.WorkerSupportsCancellation = true;

            _worker_thread.DoWork += new System.ComponentModel.DoWorkEventHandler(_worker_thread_DoWork);
            _worker_thread.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_worker_thread_RunWorkerCompleted);

        }

        /// <summary>
        /// Shows the error text when a binding validation error is added; removal of an error is
        /// silent. ErrorContent is cast with as, so content that is not a string is passed on as
        /// null.
        /// </summary>
        private void CfgFastenerAltFilename_ValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                TbMessageBox.Show(e.Error.ErrorContent as string, ResourceStrings.errValidationError);
            }
        }

        /// <summary>
        /// Any key press marks the library's top node as needing a save before the default key
        /// handling runs; nothing checks whether the key changed data.
        /// </summary>
        protected void OnKeydown(object sender, KeyEventArgs e)
        {
            App.TopNode.NeedsSave = true;
            base.OnKeyDown(e);            
        }

        #region Worker_Thread_Stuff
        /// <summary>
        /// Updates the on-screen config count
        /// </summary>
        private void iUpdateConfigCount(int nConfigCount)
        {
            string sCount = string.Empty;

            // Above 250000 the real count is not shown: 300000 gives the too-many text formatted
            // with 250000, while 1200 gives the normal text with 1200. Zero or a negative count
            // leaves the string empty, which clears the display.
            if (nConfigCount > 250000)
            {
                sCount = string.Format(App.GetResourceString(ResourceStrings.textConfigCountTooMany), 250000);
            }
            else if (nConfigCount > 0)
            {
                sCount = string.Format(App.GetResourceString(ResourceStrings.textConfigCount), nConfigCount);
            }

            tbConfigCount.Text = sCount;
        }

        /// <summary>
        /// Runs on the UI thread after each solve. If a restart was requested meanwhile it starts
        /// the worker again and returns; otherwise it shows the count, decides whether the
        /// configuration panel is worth showing, binds the grid to the solved table and re-enables
        /// the edit button.
        /// </summary>
        private void _worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Nothing is displayed when the tree selection is no longer a file, for example after
            // the user moved to a folder during the solve.
            if (!(Standards_Tree.SelectedItem is ToolboxFile))
            {
                return;
            }
            
            ToolboxFile file = Standards_Tree.SelectedItem as ToolboxFile;

            // A request queued during the solve takes priority: the edit button stays disabled,
            // the solver is reset if rules changed, and the selected file is solved again. The
            // flag is cleared first so each request causes one restart.
            if (_regen_table)
            {
                _regen_table = false;
                changeEditToolboxData(false);
                if (_regen_rules)
                {
                    _regen_rules = false;
                    file.ResetSolver();
                }
                _worker_thread.RunWorkerAsync(file);
                return;
            }
            
            // With an error the grid source is cleared now; the message itself is shown further
            // down.
            if (!string.IsNullOrEmpty(file.ErrorMessage))
            {
                ConfigGrid.ItemsSource = null; // Will force a redraw
            }

            int iCfgCount = 0;
            // A file without a solver counts as zero configurations, which leaves the count text
            // empty.
            if (file.Solver != null)
            {
                iCfgCount = file.Solver.SolveTableCount;
            }
            iUpdateConfigCount(iCfgCount);

            // Example: a file with exactly 1 configuration and HasRules false has its
            // configuration panel collapsed and its grid emptied, and the handler returns before
            // the ShowConfigs storyboard and before changeEditToolboxData(true).
            if (iCfgCount == 1 && !file.HasRules)
            {
                // exit early if we only have one config and no rules
                ConfigurationsPanel.Visibility = System.Windows.Visibility.Collapsed;
                ConfigGrid.ItemsSource = null; // Will force a redraw
                return;
            }

            // Plays the ShowConfigs resource storyboard, the counterpart of HideConfigs started
            // before each solve.
            Storyboard sb = (Storyboard)Resources["ShowConfigs"];
            sb.Begin(this);

            TextBlock tb = tbConfigCount;
            if (tb != null)
            {
                // When tbConfigCount's Text is bound, the bound source value is pushed into it
                // again; without a binding the text set by iUpdateConfigCount stays.
                System.Windows.Data.BindingExpression binding = tb.GetBindingExpression(TextBlock.TextProperty);
                if (binding != null)
                {
                    binding.UpdateTarget();
                }
            }
                        
            // An error message takes priority over the table; only without one is the grid bound
            // to the solved table's DefaultView.
            if (!string.IsNullOrEmpty(file.ErrorMessage))
            {
                TbMessageBox.Show(file.ErrorMessage);
            }
            else if (file != null && file.Solver.SolveTable != null)
            {
                ConfigGrid.ItemsSource = file.Solver.SolveTable.DefaultView;
            }

            // Re-enables the edit toolbox data button that was disabled when the solve began.
            changeEditToolboxData(true);
            
        }

        /// <summary>
        /// Disables the edit toolbox data button while configurations are being generated
        /// </summary>
        private void ToolBoxEditButtonLoaded(object sender, RoutedEventArgs e)
        {
            // When the button is loaded while a solve is still running it starts disabled, so it
            // cannot be clicked before the completion handler enables it.
            if (_worker_thread.IsBusy)
            {
                Button b = sender as Button;
                if (b != null)
                {
                    b.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// change if the toolbox data button should be clicked
        /// </summary>
        public void changeEditToolboxData(bool value)
        {
            // Looks up the button named EditToolBoxButton in the ConfigureFastenerProperties
            // template as applied to the first ContentPresenter under infoPane. Only a visible
            // button is changed, and then the selected file's ShowEditToolBoxDataButton flag is
            // set as well. If the template or the presenter is missing nothing changes.
            DataTemplate dt1 = (DataTemplate)this.Resources["ConfigureFastenerProperties"];
            try
            {
                ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(infoPane);
                if (dt1 != null && myContentPresenter != null)
                {
                    Button settingBtn = (Button)dt1.FindName("EditToolBoxButton", myContentPresenter);
                    if (settingBtn != null)
                    {
                        if (settingBtn.Visibility == System.Windows.Visibility.Visible)
                        {
                            settingBtn.IsEnabled = value;
                            // check the type to set context setting correctly.
                            if (_current_selection is ToolboxFile)
                            {
                                var fileitem = _current_selection as ToolboxFile;
                                fileitem.ShowEditToolBoxDataButton = value;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                
              // check the type to set context setting correctly.
                if (_current_selection is ToolboxFile)
                {
                    // When the lookup throws, the file's flag is still set, so the data item keeps
                    // the requested state even though no button was changed.
                    var fileitem = _current_selection as ToolboxFile;
                    fileitem.ShowEditToolBoxDataButton = value;
                }
            }
        }

        /// <summary>
        /// Depth-first search for the first visual descendant of type childItem: each child is
        /// tested before its own descendants and siblings are tried in index order; null when none
        /// exists. Example: for infoPane &gt; Border &gt; ContentPresenter the Border fails the
        /// test, its subtree is searched and the presenter is returned.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;

                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Worker body; the argument is the ToolboxFile to solve. It disables the edit button and
        /// runs SolveAllConfigs with this worker; the completion handler reads the result from
        /// file.Solver, not from e.Result.
        /// </summary>
        private void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
        {    
            ToolboxFile file = (ToolboxFile)e.Argument;
            changeEditToolboxData(false);
            file.Solver.SolveAllConfigs(_worker_thread, null);
        }

        #endregion

        #region Event_Handlers

        /// <summary>
        /// One-time set-up on load: expands and selects the first tree node, registers which grid
        /// columns are editable and which are hidden, opens the item chosen in the task pane if
        /// asked, and hooks navigation so the current file is checked before leaving.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if ( _window_loaded == false)
            {
                // Expand the top node
                var topNode = Standards_Tree.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;

                if (topNode != null)
                {
                    topNode.IsExpanded = true;
                    topNode.IsSelected = true;
                    topNode.UpdateLayout();
                }

                // This sets up Part Numbers and Descriptions to be edited by hand in the grid
                ConfigGrid.AddEditFieldName("Part Number");
                ConfigGrid.AddEditFieldName("Description");
                ConfigGrid.AddEditFieldName("Comment");

                // This sets up the columns of the data grid to be hidden - key is needed for linking SW Part Number to the config, the other is a hack to override the last row dismiss issue
                ConfigGrid.AddHiddenFieldName("hidden_key");
                ConfigGrid.AddHiddenFieldName("hidden_gridvalues");
                ConfigGrid.AddHiddenFieldName("hidden_RowNo");

                // When the app was opened for a task pane item, the tree is expanded down to it
                // under a wait cursor and the app flag is cleared, so later loads don't repeat it.
                if (App._expand_taskpane_rmbitem)
                {
                    using (new WaitCursor())
                    {
                        ExpandItemSelectedInTaskPane(topNode);
                    }
                    App._expand_taskpane_rmbitem = false;
                }
                _window_loaded = true;

                // check the tree is clear of errors before leaving.
                NavigationService.Navigating += new NavigatingCancelEventHandler(NavigationService_Navigating);
            }
        }

        #region newMethods_implementaion
        /// <summary>
        /// Key handler of the expression box. On every key a directory's standard property instance
        /// gets UpdateDirExpr; on Return, after the user confirms the warning, the box text is
        /// applied through UpdateItemBase, but only for part number, description or comment items
        /// whose tri-state check is true.
        /// </summary>
        private void CfgDescription_KeyDown(object sender, KeyEventArgs e)
        {

            // _StdPropType has to match m_item before getStandardPropertyInstance is called, since
            // it selects which property instance is touched.
            SetStanardPropType();
            
            if (_current_selection is ToolboxDirectory)
            {
                (_current_selection as ToolboxDirectory).getStandardPropertyInstance(_StdPropType).UpdateDirExpr();
            }
                if (e.Key == Key.Return)
                {
                    // before the properties are changed, prompt the user to confirm the action
                    MessageBoxResult result = TbMessageBox.ShowExpressionWarning(ResourceStrings.WrningApplyStdProp, MessageBoxButton.YesNo, "Warning");
                    if (result == MessageBoxResult.Yes)
                    {
                        m_strInput = ((TextBox)sender).Text;
                        if ((m_item is CfgItemComment) || (m_item is CfgItemDescription) || (m_item is CfgItemPartNumber))
                        {
                            // A null tri-state counts as unchecked, so an undetermined item is not
                            // applied.
                            if (m_item.CfgTriStateEnabled.GetValueOrDefault())
                            {
                                UpdateItemBase(_current_selection, m_strInput, true, _StdPropType);
                            }
                        }
                    }
                }
        }
        /// <summary>
        /// Updates the preview as the user types: the selection's expression is reset, the text is
        /// turned into an expression string and evaluated, and the result goes into
        /// CfgUserExprSample. For directories it calls DisableUpdateDirExpr on the matching
        /// property instance, which the key-down and menu handlers counter with UpdateDirExpr.
        /// </summary>
        protected virtual void CfgDescription_OnTextChanged(object sender, EventArgs e)
        {
            m_strInput = ((TextBox)sender).Text;
            // Text equal to this literal is treated as not typed, so no reset, preview or
            // directory change happens for it.
            if (m_strInput != "Multiple expressions defined")
            {
                // This is done only once when a user has actually typed an expression
                _current_selection.resetExpression();

                //set StdProp type before calling GetExpressionStringValue
                SetStanardPropType();

                if (m_item is CfgItemComment || m_item is CfgItemDescription || m_item is CfgItemPartNumber)
                {
                    m_item.CfgUserExprSample = _current_selection.Evaluate(_current_selection.GetExpressionStringValue(m_strInput));
                }

                //if this is a directory disable the dirExpression update.
                if (_current_selection is ToolboxDirectory)
                {
                    (_current_selection as ToolboxDirectory).getStandardPropertyInstance(_StdPropType).DisableUpdateDirExpr();
                }
            }
        }



        /// <summary>
        /// Inserts the expression chosen from the menu: the MenuItem's Name is the input given to
        /// GetExpressionStringValue, and the result becomes the CfgUserExpression of a part number,
        /// description or comment item.
        /// </summary>
        private void ExpressionItem_SelectionChanged(object sender, RoutedEventArgs e)
        {

            SetStanardPropType();
            
            String strInput = ((MenuItem)sender).Name;

            if (_previous_current_selection != _current_selection)
            {
                _previous_current_selection = _current_selection;
            }

            //if this is a directory update the dirExpression.
            if (_current_selection is ToolboxDirectory)
            {
                (_current_selection as ToolboxDirectory).getStandardPropertyInstance(_StdPropType).UpdateDirExpr();
            }

            if ((m_item is CfgItemComment) || (m_item is CfgItemDescription) || (m_item is CfgItemPartNumber))
            {
                m_item.CfgUserExpression = _current_selection.GetExpressionStringValue(strInput);
            }
            
        }

        /// <summary>
        /// Preview-click handler of a standard property row's apply box. Only the row that is also
        /// the selected m_item may change; after confirmation the handler sets the box itself,
        /// applies or clears the expression through UpdateItemBase, and refreshes the tri-state of
        /// the property instance.
        /// </summary>
        protected void PreviewDescCfgExpression(object sender, MouseButtonEventArgs e)
        {
            
            var cb = sender as CheckBox;
            var oldState = cb.IsChecked;
           
            #region DataContext Properties
            var xtra = _current_selection;

            var dContext = cb.DataContext as ConfigurableItemBase;
            if(dContext is CfgItemComment || dContext is CfgItemDescription || dContext is CfgItemPartNumber)
            {
                if (dContext == m_item)
                {
                    if(xtra != null)
                    {
                        // before the properties are changed, prompt the user to confirm the action
                        SetStanardPropType();                        
                        MessageBoxResult result = TbMessageBox.ShowExpressionWarning(ResourceStrings.WrningApplyStdProp, MessageBoxButton.YesNo, "Warning");

                        if (result == MessageBoxResult.Yes)
                        {
                            // Unchecked to checked: the current expression value is computed with
                            // null input and applied with updateCheckBox true. Checked (true) or
                            // indeterminate (null) goes the other way, clearing with a null
                            // expression and false.
                            if (oldState == false)
                            {
                                var _propVal = xtra.GetExpressionStringValue(null);
                                UpdateItemBase(_current_selection, _propVal, true, _StdPropType);
                                cb.IsChecked = true;

                            }
                            else
                            {
                                UpdateItemBase(_current_selection, null, false, _StdPropType);
                                cb.IsChecked = false;
                            }
                            _current_selection.getStandardPropertyInstance(_StdPropType).RefreshCfgTriStateEnabled();
                        }
                    }                    
                }
                else
                {
                    // Clicking the box of a row other than the selected one only shows a hint;
                    // Handled stays false.
                    e.Handled = false;
                    TbMessageBox.ShowByKey(ResourceStrings.WrningFrCorrectAplyStdProp);
                }
            }
            #endregion

        }


        /// <summary>
        /// Wraps the item, expression, check state and property kind in a CfgUpdater and runs it
        /// inside the modal WindowApplyExpression. After the window closes, a file's solve table is
        /// refreshed so the grid shows the new values.
        /// </summary>
        private void UpdateItemBase(ToolboxItemBase itemBase, string userExpression,bool updateCheckBox, StandardPropertyType stdprt)
        {
            CfgUpdater updater = new CfgUpdater(itemBase, userExpression, updateCheckBox, stdprt);

            WindowApplyExpression window =
                new WindowApplyExpression(updater);

            window.ShowDialog();



            if (_current_selection is ToolboxFile)
            {
                RefreshSolveTable();
            }
        }

        #endregion

        /// <summary>
        /// Opening the designation menu shows its fourth item (index 3) only when the selected file
        /// has a designation column; for other selections its visibility is left as it was.
        /// </summary>
        private void DesignationMenu_Display(object sender, EventArgs e)
        {
            MenuItem mn = (MenuItem)((MenuItem)sender).Items.GetItemAt(3);

            ToolboxFile selecteditem = _current_selection as ToolboxFile;
            if (selecteditem != null)
            {
                bool colbool = selecteditem.getDesignationColumn();
                if (colbool)
                {
                    mn.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    mn.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// This checks the part numbers after applying changes 
        /// </summary>
        public bool checkConfigurationOnSave()
        {
            // Check used before saving: for a file with a solver it checks part numbers and
            // configuration names, turns each error type into readable text and shows the error
            // window. Returns true when errors were shown and false when there were none or the
            // selection is not a file with a solver.
            if (_current_selection is ToolboxFile)
            {
                ToolboxFile file = _current_selection as ToolboxFile;
                SolveErrors errors = new SolveErrors(file);

                if (file.Solver != null)
                {
                    // Checks
                    var haspartnumberErrors = file.checkPartNunmbers(errors);
                    var hasConfigErrors = file.Solver.checkConfigName(file, errors);

                    if (haspartnumberErrors || hasConfigErrors)
                    {
                        // Only the four error types below get new text; any other type keeps the
                        // text it already has.
                        for (var itr = 0; itr < errors.errorCount(); itr++)
                        {
                            var err = errors.getError(itr);
                            if (err.DataErrorType == DataErrorType_e.DuplicateConfig)
                            {
                                string duplicateConfigNameerrormsg = App.GetResourceString(ResourceStrings.textDuplicateConfigName);
                                err.setErrorStr(duplicateConfigNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.DuplicatePartName)
                            {
                                string duplicatePartNameerrormsg = App.GetResourceString(ResourceStrings.textDuplicatePartName);
                                err.setErrorStr(duplicatePartNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.InvalidConfig)
                            {
                                string invalidConfigNameerrormsg = App.GetResourceString(ResourceStrings.textInvalidConfigName);
                                // Adding a list of characters that are not valid for config names (same as sw but also including @)
                                invalidConfigNameerrormsg = invalidConfigNameerrormsg + " \\ / : * ? \" < > | @";
                                err.setErrorStr(invalidConfigNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.EmptyConfigName)
                            {
                                string emptyConfigNameerrormsg = App.GetResourceString(ResourceStrings.textEmptyConfigName);
                                err.setErrorStr(emptyConfigNameerrormsg);
                            }

                        }

                        // The modal error window receives both the error list and the file.
                        duplicateConfigPartnameErrorWindow_c duplicateConfignamewindow = new duplicateConfigPartnameErrorWindow_c(errors, file);
                        duplicateConfignamewindow.ShowDialog();
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Re-solves the selected file's table in the background: subscribes the grid and file
        /// change handlers, then queues a restart if the worker is busy or starts it directly. Does
        /// nothing for non-file selections.
        /// </summary>
        public void RefreshSolveTable()
        {
            if (_current_selection is ToolboxFile)
            {
                ConfigGrid.GridDataChanged += new DynamicGridView.GridDataChangedHandler(ConfigGrid_GridDataChanged);
                ((ToolboxFile)_current_selection).OnToolboxFileDataChanged += new ToolboxFile.ToolboxFileDataChangedHandler(ToolboxFileDataChanged);

                if (_worker_thread.IsBusy)
                {
                    _worker_thread.CancelAsync();
                    _regen_table = true;
                    return;
                }

                _worker_thread.RunWorkerAsync(_current_selection);
            }
        }

        /// <summary>
        /// This set the StdProp type.
        /// </summary>
        public void SetStanardPropType()
        {
            // The three tests are independent and the last match wins; an item of another kind
            // leaves the previous value, so this has to run while m_item is the item about to be
            // applied.
            if (m_item is CfgItemPartNumber)
            {
                _StdPropType = StandardPropertyType.PartNumber;
            }

            if (m_item is CfgItemDescription)
            {
                _StdPropType = StandardPropertyType.Description;
            }

            if (m_item is CfgItemComment)
            {
                _StdPropType = StandardPropertyType.Comment;
            }
            
        }

        /// <summary>
        /// Subscribed in Window_Loaded: before the page navigates away it repeats the part number
        /// and configuration name checks for the selected file and cancels the navigation when any
        /// fail, after showing the error window.
        /// </summary>
        void NavigationService_Navigating(object sender, NavigatingCancelEventArgs e)
        {

            if (_current_selection != null)
            {
                if (_current_selection is ToolboxFile)
                {
                    ToolboxFile file = _current_selection as ToolboxFile;

                    SolveErrors errors = new SolveErrors(file);

                    if (file.Solver != null)
                    {
                        // Checks
                        var haspartnumberErrors = file.checkPartNunmbers(errors);
                        var hasConfigErrors = file.Solver.checkConfigName(file, errors);

                        if (haspartnumberErrors || hasConfigErrors)
                        {
                            for (var itr = 0; itr < errors.errorCount(); itr++)
                            {
                                var err = errors.getError(itr);
                                if (err.DataErrorType == DataErrorType_e.DuplicateConfig)
                                {
                                    string duplicateConfigNameerrormsg = App.GetResourceString(ResourceStrings.textDuplicateConfigName);
                                    err.setErrorStr(duplicateConfigNameerrormsg);
                                }
                                else if (err.DataErrorType == DataErrorType_e.DuplicatePartName)
                                {
                                    string duplicatePartNameerrormsg = App.GetResourceString(ResourceStrings.textDuplicatePartName);
                                    err.setErrorStr(duplicatePartNameerrormsg);
                                }
                                else if (err.DataErrorType == DataErrorType_e.InvalidConfig)
                                {
                                    string invalidConfigNameerrormsg = App.GetResourceString(ResourceStrings.textInvalidConfigName);
                                    // Adding a list of characters that are not valid for config names (same as sw but also including @)
                                    invalidConfigNameerrormsg = invalidConfigNameerrormsg + " \\ / : * ? \" < > | @";
                                    err.setErrorStr(invalidConfigNameerrormsg);
                                }
                                else if (err.DataErrorType == DataErrorType_e.EmptyConfigName)
                                {
                                    string emptyConfigNameerrormsg = App.GetResourceString(ResourceStrings.textEmptyConfigName);
                                    err.setErrorStr(emptyConfigNameerrormsg);
                                }

                            }

                            duplicateConfigPartnameErrorWindow_c duplicateConfignamewindow = new duplicateConfigPartnameErrorWindow_c(errors, file);
                            duplicateConfignamewindow.ShowDialog();

                            // Cancelling keeps the user on this page until the listed errors are
                            // fixed.
                            e.Cancel = true;
                        }

                    }


                }
            }
        }
        #region ToolTip
        /// <summary>
        /// Displays the pop if the font is large and the control widths are too small to show the complete
        /// text
        /// </summary>
        private void OnItemToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // Suppresses the tooltip when the text already fits inside the tree: the TextBlock's
            // right edge is measured in tree coordinates and compared with the tree's width.
            var mi = sender as TextBlock;

            if (mi != null)
            {
                var absolutePoint = mi.PointToScreen(new Point(0, 0));
                var relativePoint = Standards_Tree.PointFromScreen(absolutePoint);

                // Example: a TextBlock starting 40 units into the tree and 100 wide ends at 140;
                // with the tree 200 wide the event is handled and no tooltip appears, while a
                // 180-wide block ending at 220 keeps its tooltip.
                var panelAbsoluteRight = relativePoint.X + mi.ActualWidth;

                if (panelAbsoluteRight < Standards_Tree.ActualWidth)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Expands all parents of the file selected in the taskpane so that the file is selected and brought into view.
        /// </summary>
        private bool ExpandItemSelectedInTaskPane(TreeViewItem container)
        {
            // Walks down from container toward App._taskpane_rmbitem. Returns false to stop the
            // search (target folder or file found, or a deeper call stopped) and true when this
            // level had no match so the caller goes on scanning. A null container returns false at
            // once.
            if (container == null)
            {
                return false;
            }

            foreach (ToolboxItemBase item in container.Items)
            {
                if (item is ToolboxDirectory)
                {
                    ToolboxDirectory childdir = item as ToolboxDirectory;
                    // A directory is opened when its FullPath is a case-insensitive prefix of the
                    // target. Example: for a target of the form ...\Bolts\Hex\part, Bolts is
                    // expanded and searched, then Hex, and the file test below selects the part.
                    if (App._taskpane_rmbitem.StartsWith(childdir.FullPath, StringComparison.CurrentCultureIgnoreCase))
                    {
                        var childcontainer = container.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                        if (childcontainer != null)
                        {
                            childcontainer.IsExpanded = true;
                            childcontainer.IsSelected = true;
                            childcontainer.UpdateLayout();

                            // An exact path match means the target is this folder itself, so the
                            // search stops here.
                            if (string.Compare(childdir.FullPath, App._taskpane_rmbitem, true) == 0)
                            {
                                //we found the complete folder path. Return.
                                return false;
                            }

                            // Descends into the folder just expanded; UpdateLayout above is called
                            // so its child containers can be looked up.
                            if (!ExpandItemSelectedInTaskPane(childcontainer))
                            {
                                return false;
                            }
                        }
                    }
                }
                // files are always children
                if (item is ToolboxFile)
                {
                    ToolboxFile file = item as ToolboxFile;
                    // Files match on their full filename, ignoring case; selecting the matching
                    // container ends the search.
                    if (string.Compare(file.Filename, App._taskpane_rmbitem, true) == 0)
                    {
                        var childcontainer = container.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                        if (childcontainer != null)
                        {
                            childcontainer.IsExpanded = true;
                            childcontainer.IsSelected = true;
                            childcontainer.UpdateLayout();

                            //we found the complete folder path. Return.
                            return false;
                        }
                    }
                }
            }

            // No match at this level, so the caller continues with its next item.
            return true;
        }

        #endregion
        /// <summary>
        /// Returns element or its nearest visual ancestor whose runtime type equals type exactly;
        /// derived types do not match, and null is returned when the top is reached without a
        /// match.
        /// </summary>
        public static DependencyObject GetAncestorByType(DependencyObject element, Type type)
        {
          if (element == null) return null;
          if (element.GetType() == type) return element;
          return GetAncestorByType(VisualTreeHelper.GetParent(element), type);
        }

        /// <summary>
        /// Opens WindowNewDataRow for the data table selected in the configurable items list. Size
        /// and Description tables both get the add-new-size title, other table types keep the
        /// window's own, and the confirmation message appears only when a Size row was accepted.
        /// </summary>
        private void OnClickAddNewRow(object sender, RoutedEventArgs e)
        {
            CfgItemDataTable control = ConfigurableItems.SelectedItem as CfgItemDataTable;

            //refresh the datatable with new size 
            WindowNewDataRow window = new WindowNewDataRow(control);
            if (control.DataTableType == DataTableType_e.Size)
            {
                window.Title = App.GetResourceString(ResourceStrings.textTitleAddNewSize);
            }
            else if (control.DataTableType == DataTableType_e.Description)
            {
                window.Title = App.GetResourceString(ResourceStrings.textTitleAddNewSize);
            }
            if (window.ShowDialog() == true && control.DataTableType == DataTableType_e.Size)
            {
                //show the notification that data is added
                TbMessageBox.ShowByKey(ResourceStrings.msgNewSizeAdded);
            }
        }

        /// <summary>
        /// Delete button in a data table row: the ListViewItem around the clicked element supplies
        /// the DataRowView that is deleted.
        /// </summary>
        private void DeleteRowCellTemplate(object sender, RoutedEventArgs e)
        {
            CfgItemDataTable control = ConfigurableItems.SelectedItem as CfgItemDataTable;

            //currently used for add new size
            ListViewItem item = GetAncestorByType(e.OriginalSource as DependencyObject,
            typeof(ListViewItem)) as ListViewItem;
            ListView Lv = GetAncestorByType(e.OriginalSource as DependencyObject,
            typeof(ListView)) as ListView;

            if (item != null)
            {
                Button obj = sender as Button;
                DataRowView rowView = item.DataContext as DataRowView;
                // This handler never removes the last row; a delete happens only while the table
                // shows more than one row. The row is only marked Deleted, so a save that writes
                // the table's changes still sees it.
                if (rowView.DataView.Count > 1)
                {
                    // Delete the Row from the DataTable
                    rowView.Row.Delete();
                    // set the current table to dirty
                    control.IsDirty = true;
                }
                // The layout is refreshed whether or not a row was deleted.
                this.UpdateLayout();
            }

        }

        /// <summary>
        /// deletes the toolbox item currently selected
        /// </summary>
        private void OnDelete(object sender, RoutedEventArgs e)
        {
            // We don't want to delete a toolbox item if it's being shared.
            // let the user know if the file is being used
            string s = string.Empty;

            // IsLocked fills s with the names of files in use; any lock stops the delete before
            // anything changes.
            if (_current_selection.IsLocked(ref s, false))
            {                
                TbMessageBox.Show("Error, these files are in use by another application: " + s);
                return;
            }
            // check if any listed items are in need of a save
            bool HasAnyMoveItems = _current_selection.HasAnyMoveItems();
            // Pending moves block the delete; the message asks the user to save first.
            if (HasAnyMoveItems)
            {
                string message = string.Format(App.GetResourceString(ResourceStrings.msgNeedToSave));
                
                TbMessageBox.Show(message);
                return;
            }
            

            var window = new WindowMessageBox(MessageBoxButton.OKCancel, App.GetResourceString(ResourceStrings.msgConfirmDelete));
            window.ShowDialog();
            if (window.Result == System.Windows.MessageBoxResult.OK)
            {
                // After confirmation the item is recorded in the root's deleted list when needed,
                // removed from its parent, and the selection moves up one level.
                RootToolboxDirectory root = (RootToolboxDirectory)_current_selection.Root;
                // We don't want to add deleted ToolboxItem's to the deleted items to remove when
                // we're doing 'move' ie: cut and paste.
                if ((_current_selection.Dirty & ToolboxDirtyFlags.FileMoved) != ToolboxDirtyFlags.FileMoved || (_current_selection.Parent.Dirty & ToolboxDirtyFlags.MoveChildren) != ToolboxDirtyFlags.MoveChildren)
                {
                    // By the condition above the item is recorded unless it has FileMoved and its
                    // parent has MoveChildren. Example: a pasted file in a folder flagged
                    // MoveChildren is not recorded; a FileMoved file in a folder without that flag
                    // is.
                    root.AddDeletedToolboxItem(_current_selection);
                }
                // IsGettingRemoved is true only around RemoveChild; if the removal changes the
                // tree selection, TreeSelectionChanged skips its error checks for this item.
                _current_selection.IsGettingRemoved = true;

                _current_selection.Parent.RemoveChild(_current_selection);                
                _current_selection.IsGettingRemoved = false;

                //and update the selection to the parent item.
                OnClickBackupLevel(null, null);
            }
        }

        /// <summary>
        /// Adds a child folder whose path is the current folder's FullPath followed by "New
        /// Folder", finds its tree container under the tree item that raised the command, and puts
        /// its EditableTextBlock into edit mode so the user can type the real name.
        /// </summary>
        private void OnNewFolder(object sender, RoutedEventArgs e)
        {
            if (_current_selection is ToolboxDirectory)
            {
                ToolboxDirectory currentdir = _current_selection as ToolboxDirectory;
                ToolboxDirectory newdir = new ToolboxDirectory(currentdir.FullPath + "New Folder", currentdir);
                //we need to add the new directory under treeview and force trigger property changed event

                var topNode = Standards_Tree.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                // The container lookup below needs the child to be in the directory already.
                currentdir.AddChild(newdir);

                if (topNode != null)
                {
                    // e.OriginalSource is the TreeViewItem that raised the command; its generator
                    // holds the new child's container.
                    TreeViewItem currentViewitem = e.OriginalSource as TreeViewItem;
                    TreeViewItem newchild = currentViewitem.ItemContainerGenerator.ContainerFromItem(newdir) as TreeViewItem;
                
                    if (newchild != null)
                    {
                    
                        newchild.IsSelected = true;
                        newchild.BringIntoView();
                        newchild.Focus();
                        newchild.IsEnabled = true;
                        EditableTextBlock editableText = FindChildFromName<EditableTextBlock>(newchild, "EditableTextBlock");
                        if (editableText != null)
                        {
                            // Edit mode lets the user rename the folder straight away.
                            editableText.IsInEditMode = true;
                        }
                    }
                
                }
            }
        }

        /// <summary>
        /// For a folder selection, runs the part creation dialog with a log file in the user's
        /// Documents folder named partCreateResult plus a timestamp and .txt.
        /// </summary>
        private void OnCreatePartData(object sender, RoutedEventArgs e)
        {
            if (_current_selection is ToolboxDirectory)
            {
                ToolboxItemBase selectedItem = _current_selection;
                string _tempFilePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                // Timestamp of the form -year-month-day_hour-minute-second-AM/PM on a 12-hour
                // clock, so runs in different seconds get different names.
                string datetime = String.Format("-{0:yyyy-MM-dd_hh-mm-ss-tt}", DateTime.Now);
                string logfilename = _tempFilePath + @"\partCreateResult" + datetime + ".txt";
                var creatPartDataDialog = new createPartsForSelectedFolder(selectedItem, logfilename);
                creatPartDataDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Collects purge options in a dialog suited to the selection (folder or file), keeps them
        /// in the page fields and the registry, builds a report path, and finally runs
        /// windowPurgeInactiveData on the selection. Cancelling the dialog ends the method before
        /// the purge window opens.
        /// </summary>
        private void OnRepairData(object sender, RoutedEventArgs e)
        {
            string purgeReportLocation = "";
            if (_current_selection is ToolboxDirectory)
            {
                //create the new dialog for purging
                var purgeInactiveFolderDataDialog = new purgeInactiveFolderDataDialog();

                // With a report requested last time the dialog opens with reporting enabled; the
                // folder set-up that follows is the same in both branches.
                if (_savePurgeReport)
                {
                    purgeInactiveFolderDataDialog.UiSaveReportEnabled = _savePurgeReport;
                    if (string.IsNullOrEmpty(_savePurgeReportFolder))
                    {
                        // No folder known in this session: the registry value PurgeReportLocation
                        // is read. When found it is used and marked initialized; otherwise the
                        // dialog shows the ask-for-folder text and the folder counts as not
                        // initialized.
                        TbReg reg1 = new TbReg("Solidworks Toolbox Browser");
                        string savePurgeReportFolder = "";
                        if (reg1.GetStringValue("PurgeReportLocation", ref savePurgeReportFolder))
                        {
                            _folderFilelocationInialized = true;
                            purgeInactiveFolderDataDialog.folderFilelocationInialized = true;
                            purgeInactiveFolderDataDialog.saveReportPartFolder = savePurgeReportFolder;
                        }
                        else
                        {
                            purgeInactiveFolderDataDialog.saveReportPartFolder = App.GetResourceString(ResourceStrings.textaskFolderLocation);
                            _folderFilelocationInialized = false;
                            purgeInactiveFolderDataDialog.folderFilelocationInialized = false;
                        }
                    }
                    else
                    {
                        // A folder chosen earlier in this session is reused with its initialized
                        // state.
                        purgeInactiveFolderDataDialog.folderFilelocationInialized = _folderFilelocationInialized;
                        purgeInactiveFolderDataDialog.saveReportPartFolder = _savePurgeReportFolder;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(_savePurgeReportFolder))
                    {
                        TbReg reg1 = new TbReg("Solidworks Toolbox Browser");
                        string savePurgeReportFolder = "";
                        if (reg1.GetStringValue("PurgeReportLocation", ref savePurgeReportFolder))
                        {
                            _folderFilelocationInialized = true;
                            purgeInactiveFolderDataDialog.folderFilelocationInialized = true;
                            purgeInactiveFolderDataDialog.saveReportPartFolder = savePurgeReportFolder;
                        }
                        else
                        {
                            purgeInactiveFolderDataDialog.saveReportPartFolder = App.GetResourceString(ResourceStrings.textaskFolderLocation);
                            _folderFilelocationInialized = false;
                            purgeInactiveFolderDataDialog.folderFilelocationInialized = false;
                        }
                    }
                    else
                    {
                        purgeInactiveFolderDataDialog.saveReportPartFolder = _savePurgeReportFolder;
                        purgeInactiveFolderDataDialog.folderFilelocationInialized = _folderFilelocationInialized;
                    }
                    
                }
                // Only a true value is pushed into the dialog; false leaves the dialog's own
                // default.
                if (_purgeDisabledHardWare)
                {
                    purgeInactiveFolderDataDialog.PurgeDisabled = _purgeDisabledHardWare;
                }
                var result = purgeInactiveFolderDataDialog.ShowDialog();
                // False means the user cancelled: nothing is stored and no purge runs.
                if(result == false)
                {
                    return;
                }
                // The dialog's answers become the page state for the next run; the folder is
                // written to the registry only when a report is wanted.
                _purgeDisabledHardWare = purgeInactiveFolderDataDialog.PurgeDisabled;
                _savePurgeReport = purgeInactiveFolderDataDialog.UiSaveReportEnabled;
                if (_savePurgeReport)
                {
                    _savePurgeReportFolder = purgeInactiveFolderDataDialog.saveReportPartFolder;
                    TbReg reg2 = new TbReg("Solidworks Toolbox Browser");
                    reg2.SetValue("PurgeReportLocation", purgeInactiveFolderDataDialog.saveReportPartFolder);
                }
                _folderFilelocationInialized = purgeInactiveFolderDataDialog.folderFilelocationInialized;

                if (_folderFilelocationInialized)
                {
                    string displayFolderName = ((_current_selection as ToolboxDirectory).RelativePath);
                        // Report name example: RelativePath Bolts\Hex becomes Bolts_Hex data purge
                        // results -<timestamp>.txt, appended to the report folder after a trailing
                        // backslash is ensured.
                        string displayFolderNameNoSlashes = displayFolderName.Replace(@"\", "_");
                        string defaultReportFileName = displayFolderNameNoSlashes + " data purge results ";
                        string datetime = String.Format("-{0:yyyy-MM-dd_hh-mm-ss-tt}", DateTime.Now);
                        string logfilename = defaultReportFileName + datetime + ".txt";

                        string saveReportFolder = _savePurgeReportFolder;
                        if (!saveReportFolder.EndsWith(@"\"))
                            saveReportFolder += @"\";
                        saveReportFolder += logfilename;
                    
                    purgeReportLocation = saveReportFolder;
                }

            }
            else if (_current_selection is ToolboxFile)
            {
                ToolboxFile file = _current_selection as ToolboxFile;

                // While the worker is solving, the request is refused with a message and no dialog
                // opens.
                if (_worker_thread.IsBusy)
                {
                    TbMessageBox.Show("Generating configurations...");
                    return;
                }
                purgeInactiveFileDataDialog purgeInactiveToolboxFileDataDialog = new purgeInactiveFileDataDialog();
                if (_savePurgeReport)
                {
                    purgeInactiveToolboxFileDataDialog.UiSaveReportEnabled = _savePurgeReport;
                    if (string.IsNullOrEmpty(_savePurgeReportFolder))
                    {
                        TbReg reg1 = new TbReg("Solidworks Toolbox Browser");
                        string savePurgeReportFolder = "";
                        if (reg1.GetStringValue("PurgeReportLocation", ref savePurgeReportFolder))
                        {
                            _folderFilelocationInialized = true;
                            purgeInactiveToolboxFileDataDialog.folderFilelocationInialized = true;
                            purgeInactiveToolboxFileDataDialog.saveReportPartFolder = savePurgeReportFolder;
                        }
                        else
                        {
                            purgeInactiveToolboxFileDataDialog.saveReportPartFolder = App.GetResourceString(ResourceStrings.textaskFolderLocation);
                            _folderFilelocationInialized = false;
                            purgeInactiveToolboxFileDataDialog.folderFilelocationInialized = false;
                        }
                    }
                    else
                    {
                        purgeInactiveToolboxFileDataDialog.saveReportPartFolder = _savePurgeReportFolder;
                        purgeInactiveToolboxFileDataDialog.folderFilelocationInialized = _folderFilelocationInialized;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(_savePurgeReportFolder))
                    {
                        TbReg reg1 = new TbReg("Solidworks Toolbox Browser");
                        string savePurgeReportFolder = "";
                        if (reg1.GetStringValue("PurgeReportLocation", ref savePurgeReportFolder))
                        {
                            _folderFilelocationInialized = true;
                            purgeInactiveToolboxFileDataDialog.folderFilelocationInialized = true;
                            purgeInactiveToolboxFileDataDialog.saveReportPartFolder = savePurgeReportFolder;
                        }
                        else
                        {
                            purgeInactiveToolboxFileDataDialog.saveReportPartFolder = App.GetResourceString(ResourceStrings.textaskFolderLocation);
                            _folderFilelocationInialized = false;
                            purgeInactiveToolboxFileDataDialog.folderFilelocationInialized = false;
                        }
                    }
                    else
                    {
                        purgeInactiveToolboxFileDataDialog.saveReportPartFolder = _savePurgeReportFolder;
                        purgeInactiveToolboxFileDataDialog.folderFilelocationInialized = _folderFilelocationInialized;
                    }
                }
                // Unlike the folder branch, _purgeDisabledHardWare is neither passed to nor read
                // from this dialog, so its earlier value is used below.
                var result = purgeInactiveToolboxFileDataDialog.ShowDialog();

                if (result == false){
                    return;
                }
                {
                    _savePurgeReport = purgeInactiveToolboxFileDataDialog.UiSaveReportEnabled;
                    if (_savePurgeReport)
                    {
                        _savePurgeReportFolder = purgeInactiveToolboxFileDataDialog.saveReportPartFolder;
                        TbReg reg2 = new TbReg("Solidworks Toolbox Browser");
                        reg2.SetValue("PurgeReportLocation", purgeInactiveToolboxFileDataDialog.saveReportPartFolder);
                    }
                    _folderFilelocationInialized = purgeInactiveToolboxFileDataDialog.folderFilelocationInialized;
                    if (_folderFilelocationInialized)
                    {

                        // Same naming rule as for folders, based on the file's RelativePath.
                        string displayFolderName = _current_selection.RelativePath;
                        string displayFolderNameNoSlashes = displayFolderName.Replace(@"\", "_");
                        string defaultReportFileName = displayFolderNameNoSlashes + " data purge results ";
                        string datetime = String.Format("-{0:yyyy-MM-dd_hh-mm-ss-tt}", DateTime.Now);
                        string logfilename = defaultReportFileName + datetime + ".txt";

                        string saveReportFolder = _savePurgeReportFolder;
                        if (!saveReportFolder.EndsWith(@"\"))
                            saveReportFolder += @"\";
                        saveReportFolder += logfilename;
                        purgeReportLocation = saveReportFolder;
                    }
                }
            }


            // Both branches end here: the purge window gets the selection, the library's root
            // directory and the remembered options. purgeReportLocation stays empty when no report
            // folder is initialized or when the selection is neither a folder nor a file.
            ToolboxDirectory tBoxDir = App.ToolboxLibrary.ToolboxDirectory;
            ToolboxItemBase tBox = _current_selection as ToolboxItemBase;
            windowPurgeInactiveData window = new windowPurgeInactiveData(tBox, tBoxDir);

            window.setpurgeDisabledHardware(this._purgeDisabledHardWare);
            window.setsavePurgeReport(this._savePurgeReport);
            window.setsavePurgeReportFolder(purgeReportLocation);
            window.ShowDialog();

        }

        /// <summary>
        /// Writes the selection's Dump output to dump_&lt;Title&gt;.txt in the library root folder,
        /// replacing any earlier dump, and shows the resulting path.
        /// </summary>
        private void OnDumpLibrary(object sender, RoutedEventArgs e)
        {
            RootToolboxDirectory root = null;
            // A file's root is reached through its parent; other items use their own Root.
            if (_current_selection is ToolboxFile)
            {
                root = _current_selection.Parent.Root as RootToolboxDirectory;
            }
            else
            {
                root = _current_selection.Root as RootToolboxDirectory;
            }
            string filename = root.FullPath;
            if (!filename.EndsWith(@"\"))
                filename += @"\";
            filename = filename + "dump_" + _current_selection.Title + ".txt";
            // A title such as GB/T 5783 would add a path separator; it becomes dump_GB-T 5783.txt.
            // Only that exact sequence is replaced.
            filename = filename.Replace("GB/T", "GB-T");

            if (System.IO.File.Exists(filename))
            {
                System.IO.File.Delete(filename);
            }

            using (TextWriter file = System.IO.File.CreateText(filename))
            {
                // The wait cursor covers only the Dump call; the writer is closed when the outer
                // using ends.
                using (new WaitCursor())
                {
                    _current_selection.Dump(file);
                }
                
            }
            System.Windows.MessageBox.Show( "Created " + filename );
        }


        /// <summary>
        /// Adds a part file chosen by the user to the selected folder. Picking a file already in
        /// that folder does nothing, and a name already present on disk in the folder or anywhere
        /// in the library is rejected. A file that loads is kept with its data and flagged as
        /// moved; otherwise a user file is created for it.
        /// </summary>
        private void OnAddFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "SOLIDWORKS files (*.sldprt)|*.sldprt";

            if (openFileDialog.ShowDialog() == true)
            {
                ToolboxDirectory destdir = _current_selection as ToolboxDirectory;
                string destdir_str = destdir.FullPath;
                if (!destdir_str.EndsWith(@"\"))
                    destdir_str += @"\";

                string selectedFileDir = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
                if (!selectedFileDir.EndsWith(@"\"))
                    selectedFileDir += @"\";

                // Both directories end with a backslash before the case-insensitive comparison, so
                // ...\Parts and ...\parts\ count as the same folder and nothing is added.
                if (string.Compare(selectedFileDir, destdir_str, true) != 0)
                {
                    string sFile = destdir_str + System.IO.Path.GetFileName(openFileDialog.FileName);
                    if (System.IO.File.Exists(sFile))
                    {
                        string errorstr = string.Format(App.GetResourceString(ResourceStrings.errorFileExists), System.IO.Path.GetFileName(openFileDialog.FileName));
                        TbMessageBox.Show(errorstr);
                        return;
                    }

                    ToolboxDirectory lib = App.ToolboxLibrary.ToolboxDirectory;

                    // The library search uses the file name only, so a part of the same name in
                    // any other folder also blocks the add.
                    if (lib != null && lib.FindToolboxFileByFilename(System.IO.Path.GetFileName(openFileDialog.FileName), true) != null)
                    {
                        String errorstr = String.Format(App.GetResourceString(ResourceStrings.errorFileExistsInLibrary), System.IO.Path.GetFileName(openFileDialog.FileName));
                        TbMessageBox.Show(errorstr);
                        return;
                    }

                    ToolboxFile file = new ToolboxFile();
                    ErrorEnums error_code = ErrorEnums.NoError;
                    // When Load fails, CreateUserFile builds the item instead and reports problems
                    // through error_code; after a successful Load error_code stays NoError.
                    if (file.Load(openFileDialog.FileName) != ErrorEnums.NoError)
                    {
                        file = ToolboxFile.CreateUserFile(openFileDialog.FileName, ref error_code, destdir);
                    }
                    else
                    {
                        // Updating the data has to happen after the user picks the file destination
                        file.UpdateuserPart();

                        //Set the title name for the imported file
                        String sTitle = openFileDialog.FileName;
                        // Example: ...\bolt.sldprt gets the title bolt.
                        file.Title = System.IO.Path.GetFileNameWithoutExtension(sTitle);

                        //Update the dirty state as files are moved and folder is flagged as children are moved in.
                        file.Dirty = ToolboxDirtyFlags.FileMoved;
                        file.Dirty = ToolboxDirtyFlags.NeedsSave;
                        file.Dirty = ToolboxDirtyFlags.FileMoved;

                    }

                    // Only a successful load or creation is attached; the folder's flags tell the
                    // save that it received new children.
                    if (error_code == ErrorEnums.NoError)
                    {
                        file.Parent = destdir;
                        destdir.Children.Add(file);

                        // Update the dir dirty flag so the top level knows to save it
                        destdir.Dirty = ToolboxDirtyFlags.MoveChildren;
                        destdir.Dirty = ToolboxDirtyFlags.NeedsSave;
                    }
                    else
                    {
                        TbMessageBox.Show(ErrorString.Lookup(error_code));
                    }
                }

            }
        }

        // This handles when back arrow button is clicked to go back one level in the taskpane view
        private void OnClickBackupLevel(object sender, RoutedEventArgs e)
        {
            // Goes one level up: a running solve is cancelled without setting _regen_table, so it
            // is not restarted, then the visual parent TreeViewItem of the node in
            // Standards_Tree.Tag is selected, which runs TreeSelectionChanged for it. A root item
            // (no Parent) stays selected.
            if (_worker_thread != null)
            {
                if (_worker_thread.IsBusy)
                {
                    _worker_thread.CancelAsync();
                }
            }

            // Tag holds the TreeViewItem last selected, set in TreeSelectionChanged; with nothing
            // selected yet the method stops.
            var tvi =  Standards_Tree.Tag as TreeViewItem;
            if (tvi == null)
            {
                return;
            }

            var ti = tvi.DataContext as ToolboxItemBase;

            if (ti.Parent != null)
            {
                TreeViewItem parent = getParent(tvi);
                if (parent != null)
                {
                    parent.IsSelected = true;
                }
            }
        }

        // This handles what happens when you click on a file in the SWBrowser view pane
        private void OnClickFileGrid(object sender, RoutedEventArgs e)
        {
            // Click on an item of the stage list (the children of the selected node): the matching
            // child container in the tree is selected, expanded and scrolled into view. If that
            // container has not been generated nothing is selected, and the click is marked
            // handled in every case.
            var lvi = sender as ListViewItem;
            var tbi = lvi.DataContext as ToolboxItemBase;

            var container = Standards_Tree.Tag as TreeViewItem;

            if (container == null)
            {
                return;
            }

            foreach (var treeitemIter in container.Items)
            {
                var item = (ToolboxItemBase)treeitemIter;
                if (item == tbi)
                {
                    var childcontainer = container.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                    if (childcontainer == null)
                    {
                        break;
                    }

                    childcontainer.IsSelected = true;
                    childcontainer.IsExpanded = true;
                    childcontainer.BringIntoView();
                    break;
                }
            }
            e.Handled = true;
        }        

        // This handles when an item is selected in the standard properties list
        private void OnSelchangeStandardProperties(object sender, SelectionChangedEventArgs args)
        {
            // Shows the chosen standard property in the info pane, adds a data table's hidden
            // fields to the grid, binds every part number, description and comment item of the
            // list to the selection and refreshes its tri-state, and for a file seeds a newly
            // selected item's expression fields with the Change placeholder.
            if (args.AddedItems.Count > 0)
            {
                System.Windows.Controls.ListBox lb = sender as System.Windows.Controls.ListBox;
                m_item = lb.SelectedItem as ConfigurableItemBase;
                infoPaneControl.Content = m_item;

                // notice a table has been selected for viewing
                if (m_item is CfgItemDataTable)
                {
                    // get Hidden fields and add them
                    CfgItemDataTable table = m_item as CfgItemDataTable;

                    
                    // Hidden field names are only added here; none are removed.
                    foreach (string HiddenString in table.HiddenFields)
                    {
                        ConfigGrid.AddHiddenFieldName(HiddenString);
                    }                    
                }



                // m_item is borrowed as the loop variable because SetStanardPropType reads it.
                // After the loop _StdPropType holds the kind of the last such item in the list,
                // not of the selected one.
                for (int i = 0; i < ConfigurableItems.Items.Count; i++)
                {
                    m_item = (ConfigurableItems.Items[i]) as ConfigurableItemBase;
                    
                    //set the StdProp type Based on the _item
                    SetStanardPropType();
                    if ((m_item is CfgItemComment) || (m_item is CfgItemDescription) || (m_item is CfgItemPartNumber))
                    {
                        m_item.setToolBoxFile(_current_selection);
                        _current_selection.getStandardPropertyInstance(_StdPropType).RefreshCfgTriStateEnabled();
                    }
                }
                if (_current_selection != null)
                {
                    _current_selection.resetExpression();
                }
                // Restores m_item to the selected item, which the later handlers rely on.
                m_item = lb.SelectedItem as ConfigurableItemBase;

                // Example: selecting Description and then Comment seeds both; selecting Comment
                // again right after leaves what the user typed.
                if ((_current_selection is ToolboxFile) && (m_itemOld != m_item))
                {
                    
                    
                    if ((m_item is CfgItemComment) || (m_item is CfgItemDescription) || (m_item is CfgItemPartNumber))
                    {
                        m_item.CfgUserExprSample = "Change";
                        m_item.CfgUserExpression = "Change";
                    }
                    m_itemOld = m_item;
                }
            }
        }

        // this will handle items being selected in the custom properties palette
        private void OnSelchangeCustomProperties(object sender, SelectionChangedEventArgs args)
        {
            // Selecting a custom property clears the standard property selection so only one list
            // is highlighted, and shows the property in the info pane.
            if (args.AddedItems.Count > 0)
            {
               // NOTE This turns off Standard Properties Highlighting
               ConfigurableItems.SelectedItem = null;                
               System.Windows.Controls.ListBox lb = sender as System.Windows.Controls.ListBox;
               CustomPropertyApplication item = lb.SelectedItem as CustomPropertyApplication;
               infoPaneControl.Content = item;
            }
        }


        // This check box should clear when it gains focus since the selections have been delegated to 
        // the standard properties pane
        private void OnFocusStandardProperties(object sender, RoutedEventArgs e)
        {
            // Focusing the standard list brings its selected item back into the info pane and
            // clears the custom selection; with nothing selected the pane is left alone.
            if (ConfigurableItems.SelectedItem != null)
            {
                infoPaneControl.Content = ConfigurableItems.SelectedItem;
                //NOTE This turns out Custom Properties Highlight
                CustomPropertyItems.SelectedItem = null;
            }
        }

        /// <summary>
        /// Mirror of OnFocusStandardProperties for the custom property list.
        /// </summary>
        private void OnFocusCustomProperties(object sender, RoutedEventArgs e)
        {
            if (CustomPropertyItems.SelectedItem != null)
            {
                infoPaneControl.Content = CustomPropertyItems.SelectedItem;
                //NOTE This turns out Standard Properties Highlight
                ConfigurableItems.SelectedItem = null;
            }

        }

        // Check the original source box and set it back to be unchecked when it enters
        private void OnCheckTristate(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = e.OriginalSource as CheckBox;
            checkBox.IsChecked = false;
        }

        /// <summary>
        /// Preview click on a custom property's apply box; the row under the click is selected
        /// first. For definitions that create a configuration per value, applying to a folder or to
        /// a file with part numbers asks for confirmation, and on Yes the handler sets the box
        /// itself, turning indeterminate into unchecked.
        /// </summary>
        private void PreviewCustomPropertyApply(object sender, MouseButtonEventArgs e)
        {
            CheckBox checkbox =
                sender as CheckBox;

            CustomPropertyApplication Application =
                checkbox.DataContext as CustomPropertyApplication;

            ListBoxItem item = 
            GetAncestorByType(e.OriginalSource as DependencyObject,
            typeof(ListBoxItem)) as ListBoxItem;

            if (item != null)
            {
                CustomPropertyItems.SelectedIndex = CustomPropertyItems.ItemContainerGenerator.IndexFromContainer(item);
            }

            if (Application.Definition.NewCfgPerValue)
            {
                bool bmultipleconfigSeleted = false;
                // the custom property will create new configurations
                if (Standards_Tree.SelectedItem is ToolboxDirectory)
                {
                    bmultipleconfigSeleted = true;
                }
                else if (Standards_Tree.SelectedItem is ToolboxFile)
                {
                    ToolboxFile selectedfile = Standards_Tree.SelectedItem as ToolboxFile;
                    // A file counts as having several configurations only when it has part
                    // numbers.
                    if (selectedfile.PartNumbers.Count > 0)
                    {
                        bmultipleconfigSeleted = true;
                    }
                }

                // let the user know
                if (bmultipleconfigSeleted &&
                TbMessageBox.ShowByKey(ResourceStrings.msgApplyingCustomProperty,
                   MessageBoxButton.YesNo, "HIDD_TOOLBOX_CUSTOMIZE_HARDWARE.html") == MessageBoxResult.Yes)
                {
                    if (checkbox.IsChecked == null)
                    {
                        checkbox.IsChecked = false;
                    }
                    else
                    {
                        checkbox.IsChecked = !checkbox.IsChecked;
                    }
                }
            }
        }

        /// <summary>
        /// Edits a custom property on a clone in WindowCustomPropertyDefinition, so cancelling
        /// leaves the original untouched. An unchanged clone (CompareTo 0) is dropped; a changed
        /// one is applied to the selection, registered with the root as unapplied, and the views
        /// are refreshed.
        /// </summary>
        private void OnEditCustomProperty(object sender, RoutedEventArgs e)
        {

            ListBoxItem item = 
            GetAncestorByType(e.OriginalSource as DependencyObject,
            typeof(ListBoxItem)) as ListBoxItem;

            if (item != null)
            {
                CustomPropertyItems.SelectedIndex = CustomPropertyItems.ItemContainerGenerator.IndexFromContainer(item);
            }

            if (CustomPropertyItems.SelectedItem is CustomPropertyApplication)
            {
                CustomPropertyApplication obj =
                    CustomPropertyItems.SelectedItem as CustomPropertyApplication;

                // Work on a copy of the existing definition
                CustomPropertyDefinition copy1 = (CustomPropertyDefinition)obj.Definition.Clone();
                // AddEmptyValue is on only while the window is open and is switched off before the
                // clone is applied.
                copy1.AddEmptyValue = true;

                WindowCustomPropertyDefinition window =
                    new WindowCustomPropertyDefinition(copy1);

                // The names of all other properties and whether another one is a material property
                // are handed to the window; the definition being edited is left out of both.
                window.OtherCustomPropertyNames =
                    iGetOtherCustomProperties(obj.Definition);

                window.MaterialPropertyAdded = iGetmaterialPropertyExist(obj.Definition);

                if (window.ShowDialog() == true)
                {
                    // Check to see if anything has actually changed
                    //
                    if (copy1.CompareTo(obj.Definition) == 0)
                        return;

                    copy1.AddEmptyValue = false;

                    _current_selection.UpdateCustomProperty(copy1,true);
                    // A change to the property manager visibility also marks the library as
                    // needing a save.
                    if (copy1.ShowInPropMgr != obj.Definition.ShowInPropMgr)
                    {
                        App.TopNode.NeedsSave = true;
                    }

                    RootToolboxDirectory root = _current_selection.Root as RootToolboxDirectory;
                    root.UpdateUnappliedCustomProperty(copy1);

                    obj.DefinitionChanged();

                    _current_selection.RefreshCustomProperties();

                    // Refresh the dataset if we're viewing a toolbox file
                    if (_current_selection is ToolboxFile)
                    {
                        // Only a file's custom property data set is rebuilt.
                        _current_selection.RefreshCustomPropertiesDataSet();
                    }
                    
                }
            }

        }


        /// <summary>
        /// Creates a custom property in the definition window; on OK it is added to the root as
        /// unapplied with a null first argument and the selection's property list is refreshed.
        /// </summary>
        private void OnNewCustomProperty(object sender, RoutedEventArgs e)
        {
            CustomPropertyDefinition obj = new CustomPropertyDefinition();
            obj.AddEmptyValue = true;
            
            WindowCustomPropertyDefinition window =
                new WindowCustomPropertyDefinition(obj);

            window.OtherCustomPropertyNames =
                    iGetOtherCustomProperties(null);

            window.MaterialPropertyAdded = iGetmaterialPropertyExist(null);

            if (window.ShowDialog() == true)
            {
                obj.AddEmptyValue = false; 

                RootToolboxDirectory root = _current_selection.Root as RootToolboxDirectory;
                root.AddUnappliedCustomProperty(null, obj);
                _current_selection.RefreshCustomProperties();

                
            }
        }
        /// <summary>
        /// Get all custom properties for material exist or not.
        /// </summary>
        /// <param name="oneToExclude">the definition being edited</param>
        /// <returns>bool</returns>
        private bool iGetmaterialPropertyExist(CustomPropertyDefinition oneToExclude)
        {
            // True when any custom property of the library root other than oneToExclude is a
            // material property; false when there is no root or no property list.
            bool result = false;
            // Lets start at the Root
            RootToolboxDirectory root = 
                _current_selection.Root as RootToolboxDirectory;
            if (root != null && root.CustomProperties != null)
            {
                foreach (CustomPropertyApplication oneCustomProp in root.CustomProperties)
                {
                    // The definition cannot be the same as the one we're editing
                    if (!oneCustomProp.Definition.Equals(oneToExclude) && oneCustomProp.IsMaterial)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This gets all of the other custom properties so we don't 
        /// have duplicate naming conventions
        /// </summary>
        private List<String> iGetOtherCustomProperties(CustomPropertyDefinition oneToExclude)
        {
            // A list if all of the Custom Properties in the library
            List<String> listAllCustomProps = null;

            // Lets start at the Root
            RootToolboxDirectory root = 
                _current_selection.Root as RootToolboxDirectory;
            // Returns null rather than an empty list when there is no root, no property list, or
            // no property besides oneToExclude; the list is created when the first name is added.
            if (root != null && root.CustomProperties != null)
            {
                // custom properties here
                {
                    foreach (CustomPropertyApplication oneCustomProp in root.CustomProperties)
                    {
                        // The definition cannot be the same as the one we're editing
                        if (!oneCustomProp.Definition.Equals(oneToExclude))
                        {
                             if (listAllCustomProps == null)
                             {
                                listAllCustomProps = new List<string>();
                             }
                             listAllCustomProps.Add( oneCustomProp.Name );

                        }
                    }
                }

            }
            return listAllCustomProps;
        }


        /// <summary>
        /// Removes the custom property under the clicked row after a Yes. The definition is deleted
        /// from the root, the first remaining property is selected or the info pane cleared when
        /// none is left, and the selection's list is refreshed.
        /// </summary>
        private void OnRemoveCustomProperty(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = 
            GetAncestorByType(e.OriginalSource as DependencyObject,
            typeof(ListBoxItem)) as ListBoxItem;

            if (item != null)
            {
                CustomPropertyItems.SelectedIndex = CustomPropertyItems.ItemContainerGenerator.IndexFromContainer(item);
            }

            if (CustomPropertyItems.SelectedItem is CustomPropertyApplication)
            {
                CustomPropertyApplication app =
                    (CustomPropertyApplication)CustomPropertyItems.SelectedItem;

                if (TbMessageBox.Show(string.Format(App.GetResourceString(ResourceStrings.msgConfirmPropertyDelete), app.Definition.Name),
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    RootToolboxDirectory root = _current_selection.Root as RootToolboxDirectory;

                    if (root != null)
                    {
                        root.DeleteCustomProperty(app.Definition);
                    }

                    // Go back to content
                    if (CustomPropertyItems.HasItems)
                    {
                        CustomPropertyItems.SelectedIndex = 0;
                    }
                    else
                    {
                        infoPaneControl.Content = null;
                    }

                    _current_selection.RefreshCustomProperties();
                }
            }

        }

        // This is the function that handles the regen "Building configurations" functionality
        private void OnBuildConfigs(object sender, ExecutedRoutedEventArgs e)
        {
            // Build configurations command, refused while a solve runs. Otherwise pending part
            // number edits are saved, the user confirms a message carrying the configuration count
            // (worded for parts or configurations by App.Settings.CreateParts), and
            // WindowCreateConfigs does the build.
            ToolboxFile file = _current_selection as ToolboxFile;

            if (_worker_thread.IsBusy)
            {
                TbMessageBox.Show("Generating configurations...");
                return;
            }

            // This will update SWBR_data binary if anything changed that would impact the SWBR_data table
            if (file.PartNumbers != null)
            {
                file.SaveCurrentPartNumbers();
            }            

            string strMsg = "";
            if (App.Settings.CreateParts)
            {
                strMsg = App.GetResourceString(ResourceStrings.msgBuildingParts);
            }
            else
            {
                strMsg = App.GetResourceString(ResourceStrings.msgBuildingConfigs);
            }

            // Example: with 48 solved rows the message is formatted with 48; Cancel ends without
            // building.
            if (TbMessageBox.Show(string.Format(strMsg, file.Solver.SolveTableCount.ToString()),
                MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                WindowCreateConfigs window =
                    new WindowCreateConfigs(file);

                window.ShowDialog();
            }            
        }

        /// <summary>
        /// Marks the selection as cut unless its files are locked: the previous cut or copy source
        /// is unmarked and its label restored to full opacity, the selection becomes the source in
        /// cut mode, and its tree label is dimmed to 0.4.
        /// </summary>
        private void OnCut(object sender, ExecutedRoutedEventArgs e)
        {
            if (_current_selection != null)
            {
                string s = string.Empty;
                if (_current_selection.IsLocked(ref s, false))
                {
                    TbMessageBox.Show("Error, these files are in use by another application: " + s);
                    return;
                }
                //
                // since the folder lookup would have been saved off before the 
                // cut or copy we have to clear that state out first
                if (_current_cut_copy_selection != null)
                {
                    _current_cut_copy_selection.IsCut = false;
                    var _tvitem = ContainerFromItem(Standards_Tree, _current_cut_copy_selection) as TreeViewItem;
                    if (_tvitem != null)
                    {
                        EditableTextBlock editableText = FindChildFromName<EditableTextBlock>(_tvitem, "EditableTextBlock");
                        if (editableText != null)
                        {
                            editableText.Opacity = 1;
                        }
                    }
                }
                _current_cut_copy_selection = _current_selection; 
            }

            _cut_mode = true;
            _current_selection.IsCut = true;

            // A command raised from the tree carries the TreeViewItem in e.OriginalSource; from
            // elsewhere the container is searched for in the whole tree.
            var tbi = e.OriginalSource as TreeViewItem;
            if( tbi != null )
            {
                var editableText = FindChildFromName<EditableTextBlock>(tbi,"EditableTextBlock");
                if (editableText != null)
                {
                    editableText.Opacity = .4;
                }
            }
            else
            {
                // When cutting from sidebar or other location that does not select the treeviewitem
                var _tvitem = ContainerFromItem(Standards_Tree, _current_selection) as TreeViewItem;

                if (_tvitem != null)
                {
                    EditableTextBlock editableText = FindChildFromName<EditableTextBlock>(_tvitem, "EditableTextBlock");
                    if (editableText != null)
                    {
                        editableText.Opacity = .4;
                    }
                }
            }
        }

        /// <summary>
        /// Records the selection as the paste source in copy mode; no label is dimmed.
        /// </summary>
        private void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            if (_current_selection != null)
            {
                _current_cut_copy_selection = _current_selection;  
            }
            _cut_mode = false;
        }

        /// <summary>
        /// Pastes the recorded source into the current selection, which is the destination, with an
        /// empty string argument and the cut flag; CanPaste has already kept the source out of its
        /// own subtree.
        /// </summary>
        private void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            if (_current_cut_copy_selection != null)
            {
                using (new WaitCursor())
                {
                    _current_selection.PasteItem(_current_cut_copy_selection, string.Empty, _cut_mode);
                }
            }
        }


        #endregion

        #region Command_Handling

        /// <summary>
        /// Enabled only with a license and when swbrowser.dll is found under toolbox\ beside the
        /// running executable or, for an executable in a folder ending toolboxconfigure\, directly
        /// in that folder's parent.
        /// </summary>
        private void CanBuildConfigs(object sender, CanExecuteRoutedEventArgs e)
        {
            string sSWPath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            sSWPath = System.IO.Path.GetDirectoryName(sSWPath);
            if (!sSWPath.EndsWith(@"\"))
            {
                sSWPath = sSWPath + @"\";
            }

            // Need to check that the dll to solidworks is on the system (this also indicates that the
            // user has a full install of SWBrowser
            String sPath = sSWPath;
            // Example: for an executable in ...\App\toolboxconfigure\ the first check is
            // ...\App\toolboxconfigure\toolbox\swbrowser.dll and the fallback is
            // ...\App\swbrowser.dll.
            sPath = sPath + "toolbox\\";
            sPath += "swbrowser.dll";
            if (System.IO.File.Exists(sPath) == false)
            {
                if (sSWPath.EndsWith(@"toolboxconfigure\", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    int index = sSWPath.LastIndexOf(@"toolboxconfigure\", System.StringComparison.CurrentCultureIgnoreCase);
                    string sSWRoot = sSWPath.Substring(0, index);
                    sSWRoot = sSWRoot + @"swbrowser.dll";
                    if (System.IO.File.Exists(sSWRoot) == false)
                    {
                        e.CanExecute = false;
                        return;
                    }
                    e.CanExecute = App.ToolboxAccessControl.HasLicense;
                }
                else
                {
                    e.CanExecute = false;
                    return;
                }
            }
            else
            {
                e.CanExecute = App.ToolboxAccessControl.HasLicense;
            }
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = App.ToolboxAccessControl.HasLicense;
        }

        private void CanEditPartnumbers(object sender, CanExecuteRoutedEventArgs e)
        {
            // because it was impractical to divide the partnumber column from the designation column in the hardware.ini this capablitiy is restricted to favorites users
            e.CanExecute = App.ToolboxAccessControl.UiAllowEditFavorites;
        }

        private void CanAddContent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = App.ToolboxAccessControl.UiAllowAddParts;
        }

        private void CanEditContent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = App.ToolboxAccessControl.UiAllowEditContent;
        }

        /// <summary>
        /// Purge check: edit permission and a selection are required. The root item (no Parent) is
        /// always allowed, a file only when Enabled is true, and every other folder is refused.
        /// </summary>
        private void CanRepairData( object sender, CanExecuteRoutedEventArgs e)
        {
            if(!App.ToolboxAccessControl.UiAllowEditContent)
            {
                e.CanExecute = false;
                return;
            }

            if (_current_selection == null)
            {
                e.CanExecute = false;
                return;
            }

            if (_current_selection.Parent == null)
            {
                e.CanExecute = true;
                return;
            }

            if (_current_selection is ToolboxFile)
            {
                ToolboxFile file = _current_selection as ToolboxFile;
                if (file.Enabled == true)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
                return;
            }


            e.CanExecute = false;
        }


        /// <summary>
        /// Paste is allowed only with edit permission, a recorded source, and a destination that is
        /// neither the source nor below it.
        /// </summary>
        private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!App.ToolboxAccessControl.UiAllowEditContent)
            {
                e.CanExecute = false;
                return;
            }

            if (_current_cut_copy_selection == null)
            {
                e.CanExecute = false;
                return;
            }

            if (_current_cut_copy_selection == _current_selection)
            {
                e.CanExecute = false;
                return;
            }

            // Example: after copying folder A, pasting into A or into any folder under A is
            // disabled, while pasting into a sibling B is allowed.
            if (_current_cut_copy_selection.HasChild(_current_selection))
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }
        /// <summary>
        /// Puts the EditableTextBlock of the node in Standards_Tree.Tag into edit mode; the rename
        /// itself happens in that control.
        /// </summary>
        private void OnRename(object sender, ExecutedRoutedEventArgs e)
        {
            var container = Standards_Tree.Tag as TreeViewItem;

            if (container == null)
            {
                return;
            }

            EditableTextBlock edit = FindChildFromName<EditableTextBlock>(container, "EditableTextBlock");

            if (edit != null)
            {
                edit.IsInEditMode = true;
            }
        }


        /// <summary>
        /// Main button of the import/export drop-down: repeats whichever action _importSelected
        /// marks as used last. Unlike OnImport and OnExport, the import/export window opens
        /// modeless here and the face is not switched.
        /// </summary>
        private void onToolboxConfigImportExportButtonClick(object sender, RoutedEventArgs e)
        {
            if (_importSelected)
            {
                var library = _current_selection as ToolboxFile;
                var openFileDialog = new OpenFileDialog();

                // The suggested file name joins the hardware name property and the title, passed
                // through StringUtil.ValidateFilename with '-'.
                openFileDialog.FileName = StringUtil.ValidateFilename((library.GetProperty(ToolboxProperties.HardwareName) + _current_selection.Title), '-');
                openFileDialog.DefaultExt = ".xlsx"; // Default file extension
                openFileDialog.Filter = "Excel Workbook (*.xls, *.xlsx)|*.xls;*.xlsx"; // Filter files by extension


                // Show open file dialog box
                bool? result = openFileDialog.ShowDialog();

                // Process open file dialog box results
                if (result == true)
                {
                    var importExport = new WindowImportExport(openFileDialog.FileName, library, false);
                    importExport.Show();
                }
            }
            else
            {
                var library = _current_selection as ToolboxFile;
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                TbReg reg1 = new TbReg("Solidworks Toolbox Browser");
                Microsoft.Win32.RegistryKey rk = reg1.GetKey();

                object registryValue = null;


                // Without a registry key the default extension is .xlsx; otherwise the last one
                // stored under Extension_onExport is used.
                if (rk == null)
                {
                    registryValue = ".xlsx";
                }
                else
                {
                    registryValue = (string)rk.GetValue("Extension_onExport");
                }
                // FilterIndex is 1-based, so 2 preselects the second filter, .xls.
                if ((string)registryValue == ".xls")
                {
                    saveFileDialog.FilterIndex = 2;
                }


                saveFileDialog.FileName = StringUtil.ValidateFilename((library.GetProperty(ToolboxProperties.HardwareName) + _current_selection.Title), '-');
                saveFileDialog.DefaultExt = (string)registryValue; // Default file extension
                saveFileDialog.Filter = "Excel Workbook (*.xlsx)|*.xlsx|Excel 97-2003 Workbook (*.xls)|*.xls" ; // Filter files by extension

  
                // Show save file dialog box
                bool? result = saveFileDialog.ShowDialog();

                // Process save file dialog box results
                if (result == true)
                {
                    var importExport = new WindowImportExport(saveFileDialog.FileName, library, true);

                    string isSelectedFileName = System.IO.Path.GetFileName(saveFileDialog.FileName); 
                    string extension = System.IO.Path.GetExtension(isSelectedFileName); 
                    importExport.Show();

                    //update the registry for the last used format.
                    if (rk != null)
                    {
                        // The chosen extension is stored for the next export; nothing is stored
                        // when the key could not be opened.
                        rk.SetValue("Extension_onExport",extension);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a workbook and runs the import window modally for the selected file. Calling
        /// updateImportImage before and after makes the drop-down show the import face and records
        /// import as the last action.
        /// </summary>
        private void OnImport(object sender, ExecutedRoutedEventArgs e)
        {
            var library = _current_selection as ToolboxFile;
            var openFileDialog = new OpenFileDialog();

            openFileDialog.FileName = StringUtil.ValidateFilename((library.GetProperty(ToolboxProperties.HardwareName) + _current_selection.Title), '-');
            openFileDialog.DefaultExt = ".xlsx"; // Default file extension
            openFileDialog.Filter = "Excel Workbook (*.xls, *.xlsx)|*.xls;*.xlsx" ; // Filter files by extension


            updateImportImage(sender);
            // Show open file dialog box
            bool? result = openFileDialog.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                var importExport = new WindowImportExport(openFileDialog.FileName, library, false);
                importExport.ShowDialog();
            }
            updateImportImage(sender);
        }

        /// <summary>
        /// Mirrors OnImport with a save dialog, the registry-stored default extension and
        /// updateExportImage.
        /// </summary>
        private void OnExport(object sender, ExecutedRoutedEventArgs e)
        {
            var library = _current_selection as ToolboxFile;
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            TbReg reg1 = new TbReg("Solidworks Toolbox Browser");
            Microsoft.Win32.RegistryKey rk = reg1.GetKey();
            
            object registryValue = null;

            
            if(rk == null)
            {
                registryValue = ".xlsx";
            }
            else
            {
                registryValue = (string)rk.GetValue("Extension_onExport");
            }
            if ((string)registryValue == ".xls")
            {
                saveFileDialog.FilterIndex = 2;
            }

            saveFileDialog.FileName = StringUtil.ValidateFilename((library.GetProperty(ToolboxProperties.HardwareName) + _current_selection.Title),'-');
            saveFileDialog.DefaultExt = (string)registryValue; // Default file extension
            saveFileDialog.Filter = "Excel Workbook (*.xlsx)|*.xlsx|Excel 97-2003 Workbook (*.xls)|*.xls" ; // Filter files by extension

            updateExportImage(sender);
            // Show save file dialog box
            bool? result = saveFileDialog.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {

                var importExport = new WindowImportExport(saveFileDialog.FileName, library, true);

                string isSelectedFileName = System.IO.Path.GetFileName(saveFileDialog.FileName); 
                string extension = System.IO.Path.GetExtension(isSelectedFileName); 
                importExport.ShowDialog();

                //update the registry for the last used format.
                if (rk != null)
                {
                    rk.SetValue("Extension_onExport",extension);
                }
            }
            updateExportImage(sender);
        }

        /// <summary>
        /// Opens the screen-sized data table editor for the selected file. A running solve only
        /// disables the button. An unsaved or newly moved file must be saved first and declining
        /// aborts; a failed check of the file's configurations and design table aborts with a
        /// message. After the editor closes the grid is rebound and the table solved again.
        /// </summary>
        private void OnEditToolBoxData(object sender, RoutedEventArgs e)
        {
            var library = _current_selection as ToolboxFile;
            var filename = System.IO.Path.GetFileName(library.Filename);

            // cancel any pending updates if user moves folder before
            // config update is complete
            if (_worker_thread.IsBusy)
            {
                changeEditToolboxData(false);
                return;
            }

            // Existing file should need a save,
            // otherwise the user might make changes to the current toolbox data and lose it...
            if ((_current_selection.Dirty & ToolboxDirtyFlags.FileMoved) == ToolboxDirtyFlags.FileMoved ||//it's new...
                (_current_selection.Dirty & ToolboxDirtyFlags.NeedsSave) == ToolboxDirtyFlags.NeedsSave) // ... or there are changes since the last save
            {
                var dataTableWindow = new dataTableSaveWindow_c();
                // Yes saves the whole library through WindowSave; a save error aborts with its
                // text, and NeedsSave is cleared only after success.
                if (dataTableWindow.ShowDialog() == true)
                {
                    ToolboxLibrary lib = App.ToolboxLibrary;
                    App.TopNode.NeedsSave = true;
                    WindowSave window = new WindowSave(lib);
                    window.ShowDialog();
                    if (window.SaveResults != ErrorEnums.NoError)
                    {
                        TbMessageBox.Show("Failed to save Toolbox library: " + window.ErrorString);
                        return;
                    }
                    App.TopNode.NeedsSave = false;
                }
                else
                {
                    return;
                }
            }

            // Checking the chkfile is null or not before make any changes.
            ErrorEnums chkfile = library.checkForConfigNDesignTable(library.Filename);
            if (chkfile != ErrorEnums.NoError)
            {
                ResourceStrings msgError = ResourceStrings.errFailOpenMasterFile;
                // A known error code is shown as its resource text; an unknown one falls back to
                // the enum name.
                if (ErrorString.GetResourceStringEnum(chkfile, ref msgError))
                {
                    TbMessageBox.Show(App.GetResourceString(msgError));
                }
                else
                {
                    TbMessageBox.Show(chkfile.ToString());
                }
                return;
            }


            PageToolboxDataEdit_c dataTableEdit = new PageToolboxDataEdit_c(library);
            // Example: on a 1920x1080 primary screen the editor is 1920 wide and 980 high, with
            // its height capped at 1060.
            dataTableEdit.Width = SystemParameters.PrimaryScreenWidth;
            dataTableEdit.MaxWidth = SystemParameters.PrimaryScreenWidth;
            dataTableEdit.MaxHeight = SystemParameters.PrimaryScreenHeight - 20;
            
            dataTableEdit.Height = SystemParameters.PrimaryScreenHeight-100;

            dataTableEdit.ShowDialog();
            // Assigning the data context again makes the grid reload its bindings after the edit.
            ConfigGrid.DataContext = _current_selection; // Fake out the datatable grid to refresh
            ConfigurationsPanel.Visibility = System.Windows.Visibility.Visible;
            ConfigurableItems.SelectedIndex = 0;

            ConfigGrid.GridDataChanged += new DynamicGridView.GridDataChangedHandler(ConfigGrid_GridDataChanged);
            library.OnToolboxFileDataChanged += new ToolboxFile.ToolboxFileDataChangedHandler(ToolboxFileDataChanged);

            // If a solve is running it is cancelled and queued for restart, and the method returns
            // before ConfigurableItems is rebound below.
            if (_worker_thread.IsBusy)
            {
                _worker_thread.CancelAsync();
                _regen_table = true;
                return;
            }

            _worker_thread.RunWorkerAsync(library);

            // We have to manually force the issue to reload the values from the partnumbers table
            ConfigurableItems.ItemsSource = _current_selection.ConfigurableItems;

        }

        /// <summary>
        /// A right click focuses the TreeViewItem under the pointer and marks the click handled, so
        /// the node is highlighted.
        /// </summary>
        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Highlight the Selected TreeViewItem on RMB
            var treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Key preview guard: when the selected file has part number or configuration name errors,
        /// the error window is shown and the key is marked handled, so it does not reach the page.
        /// </summary>
        private void OnPreviewKeyButtonDown(object sender, KeyEventArgs e)
        {
            if ((_current_selection != null) && (_current_selection is ToolboxFile))
            {
                ToolboxFile file = _current_selection as ToolboxFile;

                SolveErrors errors = new SolveErrors(file);

                if (file.Solver != null)
                {
                    // Checks
                    var haspartnumberErrors = file.checkPartNunmbers(errors);
                    var hasConfigErrors = file.Solver.checkConfigName(file, errors);

                    if (haspartnumberErrors || hasConfigErrors)
                    {
                        for (var itr = 0; itr < errors.errorCount(); itr++)
                        {
                            var err = errors.getError(itr);
                            if (err.DataErrorType == DataErrorType_e.DuplicateConfig)
                            {
                                string duplicateConfigNameerrormsg = App.GetResourceString(ResourceStrings.textDuplicateConfigName);
                                err.setErrorStr(duplicateConfigNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.DuplicatePartName)
                            {
                                string duplicatePartNameerrormsg = App.GetResourceString(ResourceStrings.textDuplicatePartName);
                                err.setErrorStr(duplicatePartNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.InvalidConfig)
                            {
                                string invalidConfigNameerrormsg = App.GetResourceString(ResourceStrings.textInvalidConfigName);
                                // Adding a list of characters that are not valid for config names (same as sw but also including @)
                                invalidConfigNameerrormsg = invalidConfigNameerrormsg + " \\ / : * ? \" < > | @";
                                err.setErrorStr(invalidConfigNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.EmptyConfigName)
                            {
                                string emptyConfigNameerrormsg = App.GetResourceString(ResourceStrings.textEmptyConfigName);
                                err.setErrorStr(emptyConfigNameerrormsg);
                            }

                        }

                        duplicateConfigPartnameErrorWindow_c duplicateConfignamewindow = new duplicateConfigPartnameErrorWindow_c(errors, file);
                        duplicateConfignamewindow.ShowDialog();

                        e.Handled = true;
                    }

                }


            }
        }

        /// <summary>
        /// Mouse preview guard with the key guard's rule, except that for tables over 1000 rows the
        /// name check is run by the duplicateConfigNameError_c dialog and any DataError it leaves
        /// in errors counts as a configuration error.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((_current_selection != null) && (_current_selection is ToolboxFile))
            {
                ToolboxFile file = _current_selection as ToolboxFile;

                SolveErrors errors = new SolveErrors(file);

                if (file.Solver != null)
                {

                    // Checks
                    var haspartnumberErrors = file.checkPartNunmbers(errors);

                    var hasConfigErrors = false;
                    if (file.Solver.SolveTableCount > 1000)
                    {                        
                        // errors is passed to the dialog and inspected after it closes.
                        duplicateConfigNameError_c duplicateConfigNameErrors =  new duplicateConfigNameError_c( file, errors);                                                
                        duplicateConfigNameErrors.ShowDialog();
                        if (errors.DataError.Count > 0)
                        {
                            hasConfigErrors = true;
                        }
                    }
                    else
                    {
                        hasConfigErrors = file.Solver.checkConfigName(file, errors);
                    }

                    if (haspartnumberErrors || hasConfigErrors)
                    {
                        for (var itr = 0; itr < errors.errorCount(); itr++)
                        {
                            var err = errors.getError(itr);
                            if (err.DataErrorType == DataErrorType_e.DuplicateConfig)
                            {
                                string duplicateConfigNameerrormsg = App.GetResourceString(ResourceStrings.textDuplicateConfigName);
                                err.setErrorStr(duplicateConfigNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.DuplicatePartName)
                            {
                                string duplicatePartNameerrormsg = App.GetResourceString(ResourceStrings.textDuplicatePartName);
                                err.setErrorStr(duplicatePartNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.InvalidConfig)
                            {
                                string invalidConfigNameerrormsg = App.GetResourceString(ResourceStrings.textInvalidConfigName);
                                // Adding a list of characters that are not valid for config names (same as sw but also including @)
                                invalidConfigNameerrormsg = invalidConfigNameerrormsg + " \\ / : * ? \" < > | @";
                                err.setErrorStr(invalidConfigNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.EmptyConfigName)
                            {
                                string emptyConfigNameerrormsg = App.GetResourceString(ResourceStrings.textEmptyConfigName);
                                err.setErrorStr(emptyConfigNameerrormsg);
                            }

                        }

                        duplicateConfigPartnameErrorWindow_c duplicateConfignamewindow = new duplicateConfigPartnameErrorWindow_c(errors, file);
                        duplicateConfignamewindow.ShowDialog();

                        e.Handled = true;
                    }

                }


            }
        }


        /// <summary>
        /// This is to fix the issue of showing the last row data in Edit Toolbox data page.
        /// </summary>
        private void OnCheckAllowCustomConfigName(object sender, RoutedEventArgs e)
        {
            // While a solve runs the click is undone by flipping the box back, leaving the file
            // unchanged. Otherwise the file's AllowCustomConfigName follows the box and, when a
            // solved table exists, configuration names are solved again and the grid columns
            // rebuilt from its view.
            if (_worker_thread != null)
            {
                if (_worker_thread.IsBusy)
                {
                    var control = sender as CheckBox;
                    //Revert the ui changes  
                    bool oldValue = control.IsChecked.Value;
                    control.IsChecked = !oldValue;
                    return;
                }
            }

            //refresh the solvetable datagrid when the ui checkbox changed.
            if (_current_selection is ToolboxFile)
            {                
                var configSelection = _current_selection as ToolboxFile;

                if (configSelection != null)
                {
                    var control = sender as CheckBox;
                    configSelection.AllowCustomConfigName = control.IsChecked.Value;

                    if (configSelection.Solver != null && configSelection.Solver.SolveTable != null)
                    {
                        var view = configSelection.Solver.SolveTable.DefaultView as DataView;
                        if(view != null)
                        {
                            configSelection.Solver.SolveConfigurationNames((control.IsChecked.Value));
                            ConfigGrid.GenerateGridViewColumns(view);
                        }
                    }

                }                
            }
        }

        /// <summary>
        /// This is to fix the issue of showing the last row data in Edit Toolbox data page.
        /// </summary>
        private void OnCheckAllowCustomDesignation(object sender, RoutedEventArgs e)
        {
            // Same pattern as OnCheckAllowCustomConfigName, for custom designations and
            // SolveDesignations.
            if (_worker_thread != null)
            {
                if (_worker_thread.IsBusy)
                {
                    var control = sender as CheckBox;
                    //Revert the ui changes  
                    bool oldValue = control.IsChecked.Value;
                    control.IsChecked = !oldValue;
                    return;
                }
            }

            //refresh the solvetable datagrid when the ui checkbox changed.
            if (_current_selection is ToolboxFile)
            {
                var configSelection = _current_selection as ToolboxFile;

                if (configSelection != null)
                {
                    var control = sender as CheckBox;
                    configSelection.AllowCustomDesignation = control.IsChecked.Value;

                    if (configSelection.Solver != null && configSelection.Solver.SolveTable != null)
                    {
                        var view = configSelection.Solver.SolveTable.DefaultView as DataView;

                        if(view != null)
                        {
                            configSelection.Solver.SolveDesignations((control.IsChecked.Value));
                            ConfigGrid.GenerateGridViewColumns(view);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets ApplySpecialLengthUI from the box. When SetupFastenerSpecialHiddenDataFields
        /// reports more than zero fields the grid columns are rebuilt, and after a check the set-up
        /// is run once more with false.
        /// </summary>
        private void OnCheckUseSinglePartNum(object sender, RoutedEventArgs e)
        {
            if (_current_selection is ToolboxFile)
            {                
                var filetableedit = _current_selection as ToolboxFile;
                var control = sender as CheckBox;
                filetableedit.ApplySpecialLengthUI = control.IsChecked.Value;

                var view = filetableedit.Solver.SolveTable.DefaultView as DataView;
                if (view != null)
                {
                    if (ConfigGrid.SetupFastenerSpecialHiddenDataFields(filetableedit, control.IsChecked.Value) > 0)
                    {
                        ConfigGrid.GenerateGridViewColumns(view);
                        if (control.IsChecked.Value)
                        {
                            ConfigGrid.SetupFastenerSpecialHiddenDataFields(filetableedit, false);
                        }
                    }
                }
                
            }
        }


        // This happens when the selection of the left hand tree view panels changes
        private void TreeSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Central selection handler. It stores the new TreeViewItem in Tag, checks the
            // outgoing file and refuses to switch while it has errors, frees the outgoing solve
            // table, then binds the lists and panels to the new item and, for a file with rules,
            // shows its table or starts solving it.
            Storyboard sb = (Storyboard)Resources["showFolders"];
            Storyboard sb2 = (Storyboard)Resources["hideFolders"];

            // Tag is set before the check, so a blocked switch leaves Tag on the new node while
            // _current_selection stays on the old file.
            Standards_Tree.Tag = e.OriginalSource;
            ConfigGrid.ItemsSource = null;

            // Release the reference to the current custom property application
            // so the definition can be updated
            if ((_current_selection != null) && (_current_selection.CustomPropertyApplications != null))
            {
                _current_selection.CustomPropertyApplications.Release();
            }

            // The outgoing file is not checked while it is being removed or while a solve runs.
            if ((_current_selection != null) && (_current_selection.IsGettingRemoved == false) && (_current_selection is ToolboxFile) && (_worker_thread.IsBusy == false))
            {
                ToolboxFile file = _current_selection as ToolboxFile;

                ToolboxFile file1 = _current_selection as ToolboxFile;

                SolveErrors errors = new SolveErrors(file1);

                if (file1.Solver != null)
                {

                    // Checks
                    var haspartnumberErrors = file1.checkPartNunmbers(errors);
                    var hasConfigErrors = file1.Solver.checkConfigName(file1, errors);

                    if (haspartnumberErrors || hasConfigErrors)
                    {
                        for (var itr = 0; itr < errors.errorCount(); itr++)
                        {
                            var err = errors.getError(itr);
                            if (err.DataErrorType == DataErrorType_e.DuplicateConfig)
                            {
                                string duplicateConfigNameerrormsg = App.GetResourceString(ResourceStrings.textDuplicateConfigName);
                                err.setErrorStr(duplicateConfigNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.DuplicatePartName)
                            {
                                string duplicatePartNameerrormsg = App.GetResourceString(ResourceStrings.textDuplicatePartName);
                                err.setErrorStr(duplicatePartNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.InvalidConfig)
                            {
                                string invalidConfigNameerrormsg = App.GetResourceString(ResourceStrings.textInvalidConfigName);
                                // Adding a list of characters that are not valid for config names (same as sw but also including @)
                                invalidConfigNameerrormsg = invalidConfigNameerrormsg + " \\ / : * ? \" < > | @";
                                err.setErrorStr(invalidConfigNameerrormsg);
                            }
                            else if (err.DataErrorType == DataErrorType_e.EmptyConfigName)
                            {
                                string emptyConfigNameerrormsg = App.GetResourceString(ResourceStrings.textEmptyConfigName);
                                err.setErrorStr(emptyConfigNameerrormsg);
                            }

                        }

                        duplicateConfigPartnameErrorWindow_c duplicateConfignamewindow = new duplicateConfigPartnameErrorWindow_c(errors, file1);
                        duplicateConfignamewindow.ShowDialog();

                        // Returning here keeps _current_selection and the outgoing file's table as
                        // they were.
                        e.Handled = true;
                        return;
                    }
                }

                if (file1.Solver != null)
                {
                    // The outgoing file's table is disposed; coming back to the file later takes
                    // the solve branch below when the solver reports no rows.
                    file1.Solver.DisposeSolveTable();
                }
            }

            TreeViewItem tvItem = e.OriginalSource as TreeViewItem;

            // A node whose children were never generated is expanded and the dispatcher is waited
            // on at Background priority, so its child containers exist before they are used.
            if (tvItem.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.NotStarted)
            {
                tvItem.IsExpanded = true;
                WaitForPriority.Wait(System.Windows.Threading.DispatcherPriority.Background);
            }

            _current_selection = tvItem.DataContext as ToolboxItemBase;

            // The stage list shows the new item's children and the properties list its
            // configurable items.
            lbStage.ItemsSource = _current_selection.Children;
            ConfigurableItems.ItemsSource = _current_selection.ConfigurableItems;

            // changed the FastenerConfigurations to an is check instead of an as check.
            if ((_current_selection is ToolboxFile) && ((ToolboxFile)_current_selection).HasRules)
            {
                // Only a file with rules shows the configuration panel.
                ConfigGrid.DataContext = _current_selection;
                ConfigurationsPanel.Visibility = System.Windows.Visibility.Visible;
                ConfigurableItems.SelectedIndex = 0;
            }
            else
            {
                ConfigurationsPanel.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (_current_selection != null)
            {
                if (_current_selection is ToolboxDirectory)
                {
                    ToolboxDirectory dir = _current_selection as ToolboxDirectory;

                    // get the latest files
                    ErrorEnums error = dir.GetLatestFiles();
                    // For a folder GetLatestFiles runs on every selection; an error is reported
                    // but the selection still goes ahead.
                    if (error != ErrorEnums.NoError)
                    {
                        TbMessageBox.Show("Error getting files from PDM: " + error.ToString());
                    }
                }

                if (_current_selection is ToolboxFile)
                {
                    // Entering a file from a non-file item plays hideFolders once and shows the
                    // edit button.
                    if (_isFastenerGridShowing == false)
                    {
                        sb2.Begin(this);
                        _isFastenerGridShowing = true;

                        // if the dynamic change settings button is clicked it is false by default
                        ToolboxFile showbtn = _current_selection as ToolboxFile;
                        showbtn.ShowEditToolBoxDataButton = true;

                    }

                    if (_current_selection is ToolboxFile)
                    {
                        ToolboxFile file = (ToolboxFile)_current_selection;
                        ConfigGrid.GridDataChanged += new DynamicGridView.GridDataChangedHandler(ConfigGrid_GridDataChanged);

                        // No solved rows yet: for a file with rules the configuration view is
                        // hidden and the worker started, or a restart queued. With rows, the
                        // existing table is bound directly without solving.
                        if (file.Solver == null || file.Solver.SolveTableCount == 0)
                        {
                            if (file.HasRules)
                            {
                                // Select first property toggle and update configuration count
                                ConfigurableItems.SelectedIndex = 0;

                                if (_worker_thread.IsBusy)
                                {
                                    _worker_thread.CancelAsync();
                                    _regen_table = true;
                                    return;
                                }

                                // HideConfigs here pairs with ShowConfigs in the completion
                                // handler.
                                Storyboard sb1 = (Storyboard)Resources["HideConfigs"];
                                sb1.Begin(this);
                                _regen_table = false;

                                file.OnToolboxFileDataChanged += new ToolboxFile.ToolboxFileDataChangedHandler(ToolboxFileDataChanged);
                                changeEditToolboxData(false);                                

                                _worker_thread.RunWorkerAsync(file);
                            }
                        }
                        else
                        {
                            if (file.HasRules)
                            {
                                if (_worker_thread.IsBusy)
                                {
                                    _worker_thread.CancelAsync();
                                    _regen_table = true;
                                    return;
                                }

                                // And display them in the config grid
                                DataTable table2 = file.Solver.SolveTable;

                                if (table2 != null)
                                {
                                    ConfigGrid.ItemsSource = table2.DefaultView;
                                }
                            }
                        }
                    }
                }
                else if (_isFastenerGridShowing)
                {
                    // Moving from a file to a folder plays showFolders and re-enables the edit
                    // button.
                    sb.Begin(this);
                    _isFastenerGridShowing = false;

                    changeEditToolboxData(true);
                }
            }
           
            // Each path that reaches this point ends with the first configurable item selected.
            ConfigurableItems.SelectedIndex = 0;
        }

        /// <summary>
        /// Any edit in the grid marks the file's part numbers dirty, and also its custom
        /// configuration names or designations when those options are on.
        /// </summary>
        void ConfigGrid_GridDataChanged()
        {
            ToolboxFile file = Standards_Tree.SelectedItem as ToolboxFile;
            {
                if (file.PartNumbers != null)
                {
                    file.PartNumbers.Dirty = true;
                }
                if (file.AllowCustomConfigName == true)
                {
                    file.CustomConfigNames.Dirty = true;
                }
                if (file.AllowCustomDesignation == true)
                {
                    file.CustomDesignations.Dirty = true;
                }
            }
        }

        /// <summary>
        /// Nearest visual ancestor that is a TreeViewItem, starting above container; null for a
        /// top-level node, whose ancestor is the TreeView.
        /// </summary>
        private TreeViewItem getParent(TreeViewItem container)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(container);
            while (parent != null && !(parent is TreeViewItem))
                parent = VisualTreeHelper.GetParent(parent);

            return parent as TreeViewItem;
        }
        /// <summary>
        /// Raised by the selected file when its data changes and ignored unless the tree selection
        /// is a file. bRegenRules is kept in _regen_rules so a queued restart can reset the solver
        /// once the cancelled solve completes; otherwise the solver is reset here when needed and
        /// solving starts.
        /// </summary>
        void ToolboxFileDataChanged(bool bRegenRules)
        {
            if (Standards_Tree.SelectedItem == null)
            {
                return;
            }

            if (Standards_Tree.SelectedItem is ToolboxFile == false)
            {
                return;
            }
            _regen_rules = bRegenRules;

            if (_worker_thread.IsBusy)
            {
                _worker_thread.CancelAsync();
                _regen_table = true;
                return;
            }

            Storyboard sb1 = (Storyboard)Resources["HideConfigs"];
            sb1.Begin(this);
            _regen_table = false;

            // This is almost guaranteed to be a file belonging to a library


            ToolboxFile file = _current_selection as ToolboxFile;

            if (_regen_rules)
            {
                file.ResetSolver();
            }

            _worker_thread.RunWorkerAsync(file);
        }

        // Searches visual ancestry of a backing UI element
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Climbs from source through its visual parents until the runtime type is exactly T;
            // returns null when there is no such ancestor.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        } 

        /// <summary>
        /// Depth-first search for the first descendant of type T whose Name equals name; returns
        /// null when none is found.
        /// </summary>
        private T FindChildFromName<T>(DependencyObject parent,string name) where T : FrameworkElement
        {
            var _r = default(T);
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
            {
                var _element = (FrameworkElement)VisualTreeHelper.GetChild(parent, i);
                        
                T _find_element = _element as T;

                if (_find_element != null && _find_element.Name == name)
                {
                    _r = _find_element;
                    break;
                }
                else
                {
                    _r = FindChildFromName<T>(_element, name);
                    if(_r != null)
                    {
                        break;
                    }
                }
            }
            return _r;      
        }      

        /// <summary>
        /// Finds the TreeViewItem of a data item at any depth: first among the top-level
        /// containers, then recursively through generated child containers. Items whose containers
        /// were never generated are not found and null is returned.
        /// </summary>
        static TreeViewItem ContainerFromItem(TreeView treeView, object item)
        {
            TreeViewItem containerThatMightContainItem = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);
            if (containerThatMightContainItem != null)
                return containerThatMightContainItem;
            else return ContainerFromItem(treeView.ItemContainerGenerator, treeView.Items, item);
        }

        /// <summary>
        /// Recursive step: for each generated container at this level, its direct children are
        /// checked before descending into it.
        /// </summary>
        static TreeViewItem ContainerFromItem(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, object item)
        {
            foreach (object curChildItem in itemCollection)
            {
                TreeViewItem parentContainer = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(curChildItem);
                if (parentContainer != null)
                {
                    TreeViewItem containerThatMightContainItem = (TreeViewItem)parentContainer.ItemContainerGenerator.ContainerFromItem(item);
                    if (containerThatMightContainItem != null)
                        return containerThatMightContainItem;
                    TreeViewItem recursionResult = ContainerFromItem(parentContainer.ItemContainerGenerator, parentContainer.Items, item);
                    if (recursionResult != null)
                        return recursionResult;
                }
            }
            return null;
        }
        #endregion
        /// <summary>
        /// Switches the drop-down to its import face (ImportExportBtn1 and borderTG visible, the
        /// export ones collapsed) and records the choice in the page and in the app-wide flag. Any
        /// exception from the lookups is caught and ignored, and sender is not used.
        /// </summary>
        private void updateImportImage(object sender)
        {
            if (_dropDownMenuSP != null)
            {
                try
                {
                    Border borderTG = (Border)_dropDownMenuSP.FindName("borderTG");
                    Border borderTG3 = (Border)_dropDownMenuSP.FindName("borderTG3");
                    Button ImportExportBtn1 = (Button)_dropDownMenuSP.FindName("ImportExportBtn1");
                    Button ImportExportBtn2 = (Button)_dropDownMenuSP.FindName("ImportExportBtn2");
                    ImportExportBtn1.Visibility = System.Windows.Visibility.Visible;
                    ImportExportBtn2.Visibility = System.Windows.Visibility.Collapsed;
                    borderTG.Visibility = System.Windows.Visibility.Visible;
                    borderTG3.Visibility = System.Windows.Visibility.Collapsed;
                    ImportExportBtn1.UpdateLayout();
                    _importSelected = true;
                    App._TB_importSelected = true;
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Counterpart of updateImportImage for the export face.
        /// </summary>
        private void updateExportImage(object sender)
        {
            if (_dropDownMenuSP != null)
            {
                try
                {
                    Border borderTG = (Border)_dropDownMenuSP.FindName("borderTG");
                    Border borderTG3 = (Border)_dropDownMenuSP.FindName("borderTG3");
                    Button ImportExportBtn1 = (Button)_dropDownMenuSP.FindName("ImportExportBtn1");
                    Button ImportExportBtn2 = (Button)_dropDownMenuSP.FindName("ImportExportBtn2");
                    ImportExportBtn1.Visibility = System.Windows.Visibility.Collapsed;
                    ImportExportBtn2.Visibility = System.Windows.Visibility.Visible;
                    borderTG.Visibility = System.Windows.Visibility.Collapsed;
                    borderTG3.Visibility = System.Windows.Visibility.Visible;
                    ImportExportBtn2.UpdateLayout();
                    _importSelected = false;
                    App._TB_importSelected = false;
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Caches the drop-down panel when it loads and shows the face matching _importSelected.
        /// </summary>
        private void HoverPanelLoaded(object sender, RoutedEventArgs e)
        {
            StackPanel _stackPanel = sender as StackPanel;
            if (_stackPanel != null)
            {
                #region screen menu updation
                _dropDownMenuSP = _stackPanel;
                Button ImportExportBtn1 = (Button)_dropDownMenuSP.FindName("ImportExportBtn1");
                Button ImportExportBtn2 = (Button)_dropDownMenuSP.FindName("ImportExportBtn2");
                Border borderTG = (Border)_stackPanel.FindName("borderTG");
                Border borderTG3 = (Border)_stackPanel.FindName("borderTG3");
                Border borderTG2 = (Border)_stackPanel.FindName("borderTG2");

                if (_importSelected)
                {
                    borderTG.Visibility = System.Windows.Visibility.Visible;
                    ImportExportBtn1.Visibility = System.Windows.Visibility.Visible;
                    borderTG3.Visibility = System.Windows.Visibility.Collapsed;
                    ImportExportBtn2.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    borderTG.Visibility = System.Windows.Visibility.Collapsed;
                    ImportExportBtn1.Visibility = System.Windows.Visibility.Collapsed;
                    borderTG3.Visibility = System.Windows.Visibility.Visible;
                    ImportExportBtn2.Visibility = System.Windows.Visibility.Visible;

                }
                #endregion
            }
        }

        #region drop_down_menu_custom_control_events
        /// <summary>
        /// Mouse leaving the drop-down puts the PanelBorder brush from
        /// ToolBoxResourceDictionary.xaml back on the current face's border and on borderTG2.
        /// </summary>
        private void OnDropDownMouseLeaveFunction(object sender, MouseEventArgs e)
        {
            // reset the colors back to normal
            DropDownButton thisDropDownButton = sender as DropDownButton;

            DataTemplate dt = this.Resources["AddToolboxConfigRowHeaderTemplate"] as DataTemplate;
            Border borderTG = null;
            Border borderTG3 = null;
            Border borderTG2 = null;
            ResourceDictionary rd = (ResourceDictionary)Application.LoadComponent(new Uri("ToolBoxResourceDictionary.xaml", UriKind.Relative));
            try
            {
                StackPanel _stackPanel = getStackPanel(thisDropDownButton);
                // The borders are looked up only when the row header template resource exists and
                // the sender sits inside a StackPanel.
                if (dt != null && _stackPanel != null)
                {
                    borderTG = (Border)_stackPanel.FindName("borderTG");
                    borderTG3 = (Border)_stackPanel.FindName("borderTG3");
                    borderTG2 = (Border)_stackPanel.FindName("borderTG2");
                }
            }
            catch (Exception)
            {
                return;
            }
            SolidColorBrush sc = (SolidColorBrush)rd["PanelBorder"];


            if (_importSelected)
            {
                borderTG.BorderBrush = sc;
                borderTG.UpdateLayout();
            }
            else
            {
                borderTG3.BorderBrush = sc;
                borderTG3.UpdateLayout();
            }

            borderTG2.BorderBrush = sc;
            borderTG2.UpdateLayout();

        }

        /// <summary>
        /// Mouse entering the drop-down caches its panel, makes the current face's border visible
        /// and paints it and borderTG2 black.
        /// </summary>
        private void OnDropDownMousenterFunction(object sender, MouseEventArgs e)
        {
            // stack on mouse blacken function
            DropDownButton thisDropDownButton = sender as DropDownButton;
            DataTemplate dt = this.Resources["AddToolboxConfigRowHeaderTemplate"] as DataTemplate;
            Border borderTG = null;
            Border borderTG3 = null;
            Border borderTG2 = null;
            ResourceDictionary rd = (ResourceDictionary)Application.LoadComponent(new Uri("ToolBoxResourceDictionary.xaml", UriKind.Relative));


            try
            {
                StackPanel _stackPanel = getStackPanel(thisDropDownButton);
                if (dt != null && _stackPanel != null)
                {
                    _dropDownMenuSP = _stackPanel;

                    borderTG = (Border)_stackPanel.FindName("borderTG");
                    borderTG3 = (Border)_stackPanel.FindName("borderTG3");
                    borderTG2 = (Border)_stackPanel.FindName("borderTG2");

                    Button ImportExportBtn1 = (Button)_dropDownMenuSP.FindName("ImportExportBtn1");
                    Button ImportExportBtn2 = (Button)_dropDownMenuSP.FindName("ImportExportBtn2");
                    var v1 = ImportExportBtn1.Visibility;
                    var v2 = ImportExportBtn2.Visibility;

                }
            }
            catch (Exception)
            {
                return;
            }

            if (_importSelected)
            {
                if (borderTG.Visibility == System.Windows.Visibility.Collapsed)
                {
                    borderTG.Visibility = System.Windows.Visibility.Visible;
                }
                if (borderTG3.Visibility == System.Windows.Visibility.Visible)
                {
                    borderTG3.Visibility = System.Windows.Visibility.Collapsed;
                }

                borderTG.BorderBrush = new SolidColorBrush(Colors.Black);
                borderTG.UpdateLayout();
            }
            else
            {
                borderTG.Visibility = System.Windows.Visibility.Collapsed;
                if (borderTG3.Visibility == System.Windows.Visibility.Collapsed)
                {
                    borderTG3.Visibility = System.Windows.Visibility.Visible;
                }
                borderTG3.BorderBrush = new SolidColorBrush(Colors.Black);
                borderTG3.UpdateLayout();
            }

            borderTG2.BorderBrush = new SolidColorBrush(Colors.Black);
            borderTG2.UpdateLayout();
        }

        /// <summary>
        /// Same as OnDropDownMouseLeaveFunction, for a plain Button inside the panel.
        /// </summary>
        private void OnButtonMouseLeaveFunction(object sender, EventArgs e)
        {
            Button thisbutton = sender as Button;

            DataTemplate dt = this.Resources["AddToolboxConfigRowHeaderTemplate"] as DataTemplate;
            Border borderTG = null;
            Border borderTG3 = null;
            Border borderTG2 = null;
            ResourceDictionary rd = (ResourceDictionary)Application.LoadComponent(new Uri("ToolBoxResourceDictionary.xaml", UriKind.Relative));
            try
            {
                StackPanel _stackPanel = getStackPanel(thisbutton);
                if (dt != null && _stackPanel != null)
                {
                    borderTG = (Border)_stackPanel.FindName("borderTG");
                    borderTG3 = (Border)_stackPanel.FindName("borderTG3");
                    borderTG2 = (Border)_stackPanel.FindName("borderTG2");
                }
            }
            catch (Exception)
            {
                return;
            }
            SolidColorBrush sc = (SolidColorBrush)rd["PanelBorder"];

            if (_importSelected)
            {
                borderTG.BorderBrush = sc;
                borderTG.UpdateLayout();
            }
            else
            {
                borderTG3.BorderBrush = sc;
                borderTG3.UpdateLayout();
            }

            borderTG2.BorderBrush = sc;
            borderTG2.UpdateLayout();
        }

        /// <summary>
        /// Same as OnDropDownMousenterFunction for a plain Button, except that the panel is not
        /// cached.
        /// </summary>
        private void OnButtonMousenterFunction(object sender, EventArgs e)
        {
            Button thisbutton = sender as Button;
            DataTemplate dt = this.Resources["AddToolboxConfigRowHeaderTemplate"] as DataTemplate;
            Border borderTG = null;
            Border borderTG3 = null;
            Border borderTG2 = null;
            ResourceDictionary rd = (ResourceDictionary)Application.LoadComponent(new Uri("ToolBoxResourceDictionary.xaml", UriKind.Relative));
            try
            {
                StackPanel _stackPanel = getStackPanel(thisbutton);
                if (dt != null && _stackPanel != null)
                {
                    borderTG = (Border)_stackPanel.FindName("borderTG");
                    borderTG3 = (Border)_stackPanel.FindName("borderTG3");
                    borderTG2 = (Border)_stackPanel.FindName("borderTG2");
                }
            }
            catch (Exception)
            {
                return;
            }

            if (_importSelected)
            {
                if (borderTG.Visibility == System.Windows.Visibility.Collapsed)
                {
                    borderTG.Visibility = System.Windows.Visibility.Visible;
                }
                if (borderTG3.Visibility == System.Windows.Visibility.Visible)
                {
                    borderTG3.Visibility = System.Windows.Visibility.Collapsed;
                }

                borderTG.BorderBrush = new SolidColorBrush(Colors.Black);
                borderTG.UpdateLayout();
            }
            else
            {
                borderTG.Visibility = System.Windows.Visibility.Collapsed;
                if (borderTG3.Visibility == System.Windows.Visibility.Collapsed)
                {
                    borderTG3.Visibility = System.Windows.Visibility.Visible;
                }
                borderTG3.BorderBrush = new SolidColorBrush(Colors.Black);
                borderTG3.UpdateLayout();
            }

            borderTG2.BorderBrush = new SolidColorBrush(Colors.Black);
            borderTG2.UpdateLayout();

        }

        /// <summary>
        /// Nearest StackPanel among the visual ancestors of obj, not counting obj itself; null when
        /// there is none.
        /// </summary>
        private StackPanel getStackPanel(DependencyObject obj)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null && !(parent is StackPanel))
                parent = VisualTreeHelper.GetParent(parent);

            return parent as StackPanel;
        }

        #endregion
        /// <summary>
        /// The running application cast to tbConfigureApp, or null if the current Application is of
        /// another type; every App reference in this page goes through it.
        /// </summary>
        tbConfigureApp App
        {
            get
            {
                return System.Windows.Application.Current as tbConfigureApp;
            }
        }
    }
}
