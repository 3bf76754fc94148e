using Microsoft.Win32;
using sldtoolboxdata;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Excel = Microsoft.Office.Interop.Excel;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for pageholewizard.xaml
    /// </summary>
    public partial class PageHoleWizard_c : System.Windows.Controls.Page
    {
        /// <summary>
        /// Data object of the tree node chosen last; it is set only in TreeSelectionChanged. Row
        /// deletion, import and export cast it to HwHoleItem, so they expect a hole item to be
        /// selected when they run.
        /// </summary>
        private HwBase _current_selection;
        /// <summary>
        /// Stays false until the first Loaded event has run, so the first standard is expanded and
        /// selected once only, even if Loaded is raised again later.
        /// </summary>
        private bool _window_loaded;
        /// <summary>
        /// Page-wide popup state that OnClickSmartFastener toggles and OnClosePopup clears. It is
        /// pushed into the selected hole item's PopupOpen, so it is not tracked per item.
        /// </summary>
        private bool _popup_open;
        /// <summary>
        /// True for import mode and false for export mode. The constructor restores it from the
        /// application, so a newly created page shows the same mode the user picked last.
        /// </summary>
        private bool _importSelected = true;

        public PageHoleWizard_c()
        {
            // The DataContext is set before InitializeComponent, so bindings in the markup resolve
            // against the application's top node as soon as they are created.
            this.DataContext = App.TopNode;
            InitializeComponent();
            _window_loaded = false;
            // Routes the two Excel commands to this page. Each handler swaps the visible button
            // for its mode and then runs the import or export at once.
            this.CommandBindings.Add(new CommandBinding(TbCommands.HWImportExcelCommand, OnHWImportExcel));
            this.CommandBindings.Add(new CommandBinding(TbCommands.HWExportExcelCommand, OnHWExportExcel));
            // Carries the last chosen mode into this instance. HoverPanelLoaded later reads it to
            // decide which button and border to show.
            _importSelected = App._HW_importSelected;
        }

        /// <summary>
        /// Current application cast to tbConfigureApp. The as-cast yields null for any other
        /// application type, and every member access through App depends on that cast succeeding.
        /// </summary>
        private tbConfigureApp App
        {
            get
            {
                return System.Windows.Application.Current as tbConfigureApp;
            }
        }

        /// <summary>
        /// Every key press marks the whole top node as needing a save, including keys that change
        /// nothing, and then passes the event on to the base handler.
        /// </summary>
        protected void OnKeydown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            App.TopNode.NeedsSave = true;
            base.OnKeyDown(e);
        }

        private void Window_Loaded(System.Object sender, System.EventArgs e)
        {
            if (!_window_loaded)
            {
                // ContainerFromIndex returns null while the first root container has not been
                // generated yet. In that case nothing is expanded or selected, and the flag below
                // is set anyway, so no later Loaded event retries.
                TreeViewItem std_tvi = Standards_Tree.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                if (std_tvi != null)
                {
                    std_tvi.IsExpanded = true;
                    // Selecting the container raises the tree's selection event, which fills the
                    // right-hand panels through TreeSelectionChanged.
                    std_tvi.IsSelected = true;
                    std_tvi.UpdateLayout();
                }
                _window_loaded = true;
            }
        }

        private void OnItemToolTipOpening(object sender, ToolTipEventArgs e)
        {
            TextBlock tblock = sender as TextBlock;
            if (tblock != null)
            {
                // Converts the text block's top-left corner to tree coordinates so that its right
                // edge can be compared with the tree's visible width.
                Point item_screen_pt = tblock.PointToScreen(new Point(0, 0));
                Point tree_pt = Standards_Tree.PointFromScreen(item_screen_pt);
                double max_x = tree_pt.X + tblock.ActualWidth;
                // When the text fits, the tooltip adds nothing, so it is cancelled by marking the
                // event handled. Example: a block at x 40 that is 120 wide in a tree 200 wide
                // gives max_x 160, so no tooltip; a width of 180 gives 220, so the tooltip shows.
                if (max_x < Standards_Tree.ActualWidth)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time, recursively, until it reaches an element
        /// whose runtime type equals the given type exactly, so subclasses do not match. It returns
        /// the element itself if that already matches, and null once the root is passed.
        /// </summary>
        public static DependencyObject GetAncestorByType(DependencyObject element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            return GetAncestorByType(System.Windows.Media.VisualTreeHelper.GetParent(element), type);
        }

        private void OnClickCopyStandard(System.Object sender, System.EventArgs e)
        {
            // Opens the name popup and focuses the text box. The create button stays disabled
            // while the box is empty; its image opacity is only updated on key presses.
            popupNewStandardName.IsOpen = true;
            textNewStandardName.Focus();
            if (string.IsNullOrEmpty(textNewStandardName.Text))
            {
                buttonCreateStandard.IsEnabled = false;
            }
        }

        protected void OnKeyStandardName(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape closes the popup and clears the text. Control then falls through to the
            // empty-text check below, which disables the create button again.
            if (e.Key == Key.Escape)
            {
                //Escape button was pressed so close popup
                popupNewStandardName.IsOpen = false;
                textNewStandardName.Text = string.Empty;
            }
            // The create button and its image track whether a name has been typed: disabled at 0.4
            // opacity when empty, enabled at full opacity otherwise.
            if (string.IsNullOrEmpty(textNewStandardName.Text))
            {
                buttonCreateStandard.IsEnabled = false;
                buttonCreateStandardImage.Opacity = 0.4;
            }
            else
            {
                buttonCreateStandard.IsEnabled = true;
                buttonCreateStandardImage.Opacity = 1.0;
            }
        }


        private void CreateStandard(string stdName)
        {
            // Requires the selected tree node to be an HwStandard whose Parent is an HwStandards.
            // The copy is created by that parent collection under the typed name.
            HwStandard cur_standard = Standards_Tree.SelectedItem as HwStandard;
            HwStandards parent = cur_standard.Parent as HwStandards;

            parent.CopyStandard(cur_standard, stdName);
        }

        private void OnCreateStandard(object sender, System.Windows.RoutedEventArgs e)
        {
            // The popup is closed and the dispatcher is pumped at Render priority before the copy
            // runs, so the popup is gone from the screen during the copy. The text is cleared
            // afterwards, so the next copy starts with an empty box.
            popupNewStandardName.IsOpen = false;
            AllowUIToUpdate();
            CreateStandard(textNewStandardName.Text);
            textNewStandardName.Text = string.Empty;
        }

        /// <summary>
        /// Keeps the table usable: the last row in the view is never deleted, a disabled row may
        /// otherwise always go, and an enabled row may go only if at least two enabled rows exist.
        /// Example: enabled values true, false, true with a true row to delete reach a count of 2
        /// on the third row, giving true; true, false, false stop at 1, giving false.
        /// </summary>
        private bool canDeleteRow(DataRowView dv)
        {
            bool canDelete = false;
            int count = 0;

            // DataView.Count counts only the rows the view currently shows, so rows already marked
            // deleted do not count toward the minimum of two.
            if (dv.DataView.Count <= 1)
            {
                return false;
            }

            if (Convert.ToBoolean(dv["enabled"]) == false)
            {
                // is disabled so can move
                return true;
            }
            // the one to delete is enabled - make sure we have at least one more enabled
            foreach (DataRowView tableRow in dv.DataView)
            {
                // The row being deleted is counted among the enabled rows, so a second enabled row
                // has to exist anywhere in the view.
                if (Convert.ToBoolean(tableRow["enabled"]) == true)
                {
                    count++;
                }
                // The loop stops as soon as a second enabled row is found; the remaining rows do
                // not change the answer.
                if (count > 1)
                {
                    canDelete = true;
                    break;
                }
            }
            return canDelete;
        }

        private void OnClickDeleteStandard(System.Object sender, System.EventArgs e)
        {
            // Acts only when a standard, and not a hole item or another node, is selected in the
            // tree.
            if ((Standards_Tree.SelectedItem != null) && Standards_Tree.SelectedItem is HwStandard)
            {
                HwStandard cur_standard = Standards_Tree.SelectedItem as HwStandard;
                HwStandards parent = cur_standard.Parent as HwStandards;

                WindowDeleteStandardConfirmation conf = new WindowDeleteStandardConfirmation(cur_standard.Name);
                // Only a false dialog result aborts. The dialog's DeleteFiles flag is handed on to
                // the parent collection together with the standard to remove.
                bool? ret = conf.ShowDialog();
                if (ret == false)
                {
                    return;
                }
                // Lets the dialog finish closing on screen before the deletion runs on this same
                // thread.
                AllowUIToUpdate();
                parent.DeleteStandard(cur_standard, conf.DeleteFiles);
            }
        }

        //This funcction used to combat cursor and countdown issue when ProgressBar shows up and closes or error occurs
        private void AllowUIToUpdate()
        {
            // Pushes a nested dispatcher frame and queues a Render-priority callback that ends it.
            // PushFrame keeps pumping messages until that callback runs, so work queued at Render
            // priority or higher, such as layout and drawing, is done before the method returns.
            // Callers use it just before long synchronous work so that closed popups and dialogs
            // disappear first.
            var frame = new System.Windows.Threading.DispatcherFrame();
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new System.Windows.Threading.DispatcherOperationCallback(delegate (object parameter)
            {
                frame.Continue = false;
                return null;
            }), null);

            // This call blocks until the callback above clears frame.Continue; other queued input
            // can be handled during that time.
            System.Windows.Threading.Dispatcher.PushFrame(frame);

        }

        /// <summary>
        /// Handle the Click event from the "ADD NEW ROW" button on the right panel.
        /// Create dialog to specify a new size along with the values for each parameter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickAddNewRow(object sender, System.Windows.RoutedEventArgs e)
        {
            // The selected entry in the configurable-items list must be a hole-wizard data table.
            // The modal dialog receives that table and adds the new size row to it.
            CfgItemHoleWizDataTable cfg_data_table = ConfigurableItems.SelectedItem as CfgItemHoleWizDataTable;
            WindowNewDataRow new_row_window = new WindowNewDataRow(cfg_data_table);
            new_row_window.Title = App.GetResourceString(ResourceStrings.textTitleAddNewSize);
            new_row_window.ShowDialog();
        }


        ///<summary>
        ///Handle the Click event from the "X" button on the Size Table.
        ///When active delete the row where "X" was picked.
        ///</summary>
        ///<param name="sender"></param>
        ///<param name="e"></param>

        private void DeleteRowCellTemplate(object sender, System.Windows.RoutedEventArgs e)
        {
            CfgItemHoleWizDataTable cfg_data_table = ConfigurableItems.SelectedItem as CfgItemHoleWizDataTable;
            // The X button sits inside a list row template, so the visual tree is walked up from
            // the clicked element to its ListViewItem, whose DataContext is the table row.
            ListViewItem container = GetAncestorByType(e.OriginalSource as DependencyObject, typeof(ListViewItem)) as ListViewItem;

            if (container != null)
            {
                Button b = sender as Button;

                DataRowView dv = container.DataContext as DataRowView;

                // Deletion follows canDeleteRow's rule: at least one row, and one enabled row,
                // must remain.
                bool canDelete = this.canDeleteRow(dv);
                if (canDelete)
                {
                    // DataRow.Delete removes a row added since the last accepted changes at once
                    // and otherwise marks it Deleted. Both the table and the selected hole item
                    // are flagged dirty so that the change is saved; this expects a hole item to
                    // be the current selection.
                    dv.Row.Delete();
                    cfg_data_table.IsDirty = true;
                    HwHoleItem item = _current_selection as HwHoleItem;
                    item.IsDirty = true;
                    this.UpdateLayout();
                }
                else
                {
                    // Tells the user why the row stayed when the rule blocks its deletion.
                    TbMessageBox.ShowByKey(ResourceStrings.errAllValuesDelete);
                }
            }
        }

        private void OnClickBackupLevel(System.Object sender, System.EventArgs e)
        {
            // Tag holds the container of the last selected tree node, as stored by
            // TreeSelectionChanged; before any selection it is null and the click is ignored.
            TreeViewItem standard_item = Standards_Tree.Tag as TreeViewItem;
            if (standard_item == null)
            {
                return;
            }
            HwBase parent = standard_item.DataContext as HwBase;
            // Top-level nodes have no data parent, so nothing happens for them. Otherwise the
            // enclosing tree container is selected, which runs TreeSelectionChanged for the
            // parent.
            if (parent.Parent != null)
            {
                TreeViewItem new_tv = getParent(standard_item);
                if (new_tv != null)
                {
                    new_tv.IsSelected = true;
                }
            }
            return;
        }

        /// <summary>
        /// Select in the tree the item that was clicked in the file grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickFileGrid(object sender, System.Windows.RoutedEventArgs e)
        {
            ListViewItem sender_item = sender as ListViewItem;
            // The grid rows are bound to the children of the selected tree node, so the clicked
            // row's DataContext is one of those child objects.
            HwBase itemClicked = sender_item.DataContext as HwBase;

            TreeViewItem standard_item = Standards_Tree.Tag as TreeViewItem;
            if (standard_item == null)
            {
                return;
            }
            // Finds the clicked object among the selected node's children by reference. Its
            // container is selected, expanded and scrolled into view; if the container has not
            // been generated, nothing changes.
            foreach (HwBase child in standard_item.Items)
            {
                if (child == itemClicked)
                {
                    TreeViewItem new_tv = standard_item.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem;
                    if (new_tv != null)
                    {
                        new_tv.IsSelected = true;
                        new_tv.IsExpanded = true;
                        new_tv.BringIntoView();
                    }
                    break;
                }
            }
            // The event is marked handled even when no match is found, so it does not travel
            // further up the element tree.
            e.Handled = true;
        }

        private void OnSelchangeStandardProperties(System.Object sender, System.Windows.Controls.SelectionChangedEventArgs args)
        {
            // Changes that only remove items, such as when the list's source is replaced, leave
            // the info pane as it is. Otherwise the newly selected configurable item is shown
            // there.
            if (args.AddedItems.Count > 0)
            {
                ListBox lb = sender as ListBox;
                ConfigurableItemBase item = lb.SelectedItem as ConfigurableItemBase;
                infoPaneControl.Content = item;
            }
        }

        private void OnFocusStandardProperties(object sender, System.EventArgs e)
        {
            // Putting focus back on the list shows its selected item in the info pane again.
            if (ConfigurableItems.SelectedItem != null)
            {
                infoPaneControl.Content = ConfigurableItems.SelectedItem;
            }
        }

        //tristate workaround as per instructions at:
        //MSDN - Handling ToggleButton State Changes - http://msdn.microsoft.com/en-us/library/ms752347.aspx
        private void OnCheckTristate(object sender, System.Windows.RoutedEventArgs e)
        {
            // Whatever state the event's checkbox reached, it is set to unchecked here.
            CheckBox checkBox = e.OriginalSource as CheckBox;
            checkBox.IsChecked = false;
        }

        ///<summary>
        ///Event handle used to determine what was picked in the Standards_Tree.
        ///</summary>
        private void TreeSelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // Stores the selected container for OnClickBackupLevel and OnClickFileGrid;
            // OriginalSource is the TreeViewItem that was selected.
            Standards_Tree.Tag = (e.OriginalSource);
            TreeViewItem TVI = e.OriginalSource as TreeViewItem;

            // While the node's child containers have not been created, the node is expanded and
            // WaitForPriority.Wait is called at Background priority before its data is read.
            if (TVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.NotStarted)
            {
                TVI.IsExpanded = true;
                WaitForPriority.Wait(System.Windows.Threading.DispatcherPriority.Background);
            }

            // A container whose DataContext is not an HwBase leaves this null, and the reads of
            // Children and ConfigurableItems below need it set.
            _current_selection = TVI.DataContext as HwBase;

            // Hole items show the properties-and-grid panel with the second banner. Every other
            // node shows the stage list of its children with the bottom line instead.
            if (_current_selection is HwHoleItem)
            {
                PropsNGrid.Visibility = System.Windows.Visibility.Visible;
                lbStage.Visibility = System.Windows.Visibility.Collapsed;
                ItemBanner2.Visibility = System.Windows.Visibility.Visible;
                ItemBottomLine1.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                PropsNGrid.Visibility = System.Windows.Visibility.Collapsed;
                lbStage.Visibility = System.Windows.Visibility.Visible;
                ItemBanner2.Visibility = System.Windows.Visibility.Collapsed;
                ItemBottomLine1.Visibility = System.Windows.Visibility.Visible;
            }

            // The stage list always shows the selected node's children, even while it is collapsed
            // for hole items.
            lbStage.ItemsSource = _current_selection.Children;
            //reload the available properties values
            ConfigurableItems.ItemsSource = _current_selection.ConfigurableItems;
            // Selecting the first configurable item raises the list's selection change, which puts
            // it into the info pane. With an empty list the index stays at -1.
            ConfigurableItems.SelectedIndex = 0;
        }

        /// <summary>
        /// Set Popup to be open or closed based on whether it is already open
        /// Called when Smart Fastener Button is clicked
        /// </summary>

        private void OnClickSmartFastener(object sender, System.Windows.RoutedEventArgs e)
        {
            // Flips the page-wide flag on every click. The new value reaches the item only when a
            // hole item is selected; otherwise only the flag changes.
            if (_popup_open) //If Popup already open
                _popup_open = false;
            else
                _popup_open = true;
            HwHoleItem cur_item = _current_selection as HwHoleItem;

            if (cur_item != null)
            {
                cur_item.PopupOpen = _popup_open;
            }
        }

        #region Import
        private void OnHWImportExcel(object sender, ExecutedRoutedEventArgs e)
        {
            // Use buttons to show which is importing and update data below it
            HwHoleItem current_item = _current_selection as HwHoleItem;
            // Shows the import button and its border and hides the export ones, so the shared
            // button now reads as import.
            ImportExportBtn1.Visibility = System.Windows.Visibility.Visible;
            ImportExportBtn2.Visibility = System.Windows.Visibility.Collapsed;
            borderTG.Visibility = System.Windows.Visibility.Visible;
            borderTG3.Visibility = System.Windows.Visibility.Collapsed;
            // Forces a layout pass so that the swapped buttons are on screen before the import's
            // modal dialogs appear.
            ImportExportBtn1.UpdateLayout();

            // The mode is stored both here and in the application, so later instances of the page
            // open in import mode.
            _importSelected = true;
            App._HW_importSelected = true;

            // once importing the button from import should be displayed - so needs to be set uniqly for each hole wiz page
            ClickImportFastener();
        }

        private void onEIBtnSourceUpdate(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            Button b = sender as Button;
        }

        private void HoverPanelLoaded(object sender, RoutedEventArgs e)
        {
            // Runs when the hover panel loads and makes the visible button and border match the
            // stored mode, because the markup alone cannot know which mode was chosen last.
            StackPanel sp = sender as StackPanel;

            if (sp != null)
            {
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
            }
        }

        ///<summary>
        ///  Used to reset the border color on the Expert Header Panel
        ///</summary>

        private void OnDropDownMouseLeaveFunction(object sender, MouseEventArgs e)
        {
            // The PanelBorder brush is loaded from the resource dictionary anew on each call and
            // used to restore the normal border colour.
            ResourceDictionary resource = (ResourceDictionary)Application.LoadComponent(new Uri("ToolBoxResourceDictionary.xaml", System.UriKind.Relative));
            SolidColorBrush brush = (SolidColorBrush)resource["PanelBorder"];

            // Only the border of the current mode is reset, together with borderTG2, which is
            // shared by both modes.
            if (_importSelected)
            {
                borderTG.BorderBrush = brush;
                borderTG.UpdateLayout();
            }
            else
            {
                borderTG3.BorderBrush = brush;
                borderTG3.UpdateLayout();
            }

            borderTG2.BorderBrush = brush;
            borderTG2.UpdateLayout();
        }

        ///<summary>
        ///  Used to outline and enclose the Expert Header Panel in a black border
        ///</summary>

        private void OnDropDownMousenterFunction(object sender, MouseEventArgs e)
        {
            DropDownButton dd_button = sender as DropDownButton;

            // Before outlining, the border of the current mode is made visible and the other one
            // collapsed, then both it and borderTG2 are painted black. In export mode borderTG is
            // collapsed without first checking its state.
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

        private void OnButtonMouseLeaveFunction(object sender, EventArgs e)
        {
            // Same reset as the drop-down leave handler, applied when the pointer leaves the
            // button.
            ResourceDictionary resource = (ResourceDictionary)Application.LoadComponent(new Uri("ToolBoxResourceDictionary.xaml", System.UriKind.Relative));
            SolidColorBrush brush = (SolidColorBrush)resource["PanelBorder"];

            if (_importSelected)
            {
                borderTG.BorderBrush = brush;
                borderTG.UpdateLayout();
            }
            else
            {
                borderTG3.BorderBrush = brush;
                borderTG3.UpdateLayout();
            }

            borderTG2.BorderBrush = brush;
            borderTG2.UpdateLayout();
        }

        private void OnButtonMousenterFunction(object sender, EventArgs e)
        {
            Button smart_fastener_button = sender as Button;
            ResourceDictionary resource = (ResourceDictionary)Application.LoadComponent(new Uri("ToolBoxResourceDictionary.xaml", System.UriKind.Relative));

            // Same outline logic as the drop-down enter handler, so hovering either control frames
            // the whole header panel in black.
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


        #endregion // Import

        #region Export
        private void OnHWExportExcel(object sender, ExecutedRoutedEventArgs e)
        {
            // Mirrors the import command: the export button and border become visible, and the
            // mode is set to export on the page and in the application before the export runs.
            HwHoleItem current_item = _current_selection as HwHoleItem;

            // needed for the same reason as in the import (that they are bound together and move UI)
            ImportExportBtn1.Visibility = System.Windows.Visibility.Collapsed;
            ImportExportBtn2.Visibility = System.Windows.Visibility.Visible;
            borderTG.Visibility = System.Windows.Visibility.Collapsed;
            borderTG3.Visibility = System.Windows.Visibility.Visible;
            // Forces layout so that the export button is showing before the save dialog opens.
            ImportExportBtn2.UpdateLayout();

            _importSelected = false;
            App._HW_importSelected = false;
            ClickExportFastener();

        }

        private void OnClickImportFastener(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        private void ClickImportFastener()
        {
            // Expects a hole item to be selected; its configurable items decide which sheets and
            // tables the workbook must provide.
            HwHoleItem cur_item = _current_selection as HwHoleItem;
            // Excel counts as installed when the Excel.Application key exists under
            // HKEY_CLASSES_ROOT. Without it the user is told so and nothing is read.
            RegistryKey excel_key = Registry.ClassesRoot;
            RegistryKey excel_key_subkey = excel_key.OpenSubKey("Excel.Application");
            bool isExcelInstalled = (excel_key_subkey != null);
            if (!isExcelInstalled)
            {
                System.Windows.MessageBox.Show("Microsoft Excel/Office is not installed on machine");
                return;
            }


            OpenFileDialog openDlg = new OpenFileDialog();//Microsoft.Win32.OpenFileDialog

            // The dialog lists only .xls and .xlsx files.
            openDlg.Filter = "Excel Workbook (*.xls;*.xlsx;*)|*.xls;*.xlsx";

            Nullable<bool> result = openDlg.ShowDialog();
            if ((result == true))
            {

                try
                {
                    string filename = openDlg.FileName;
                    String connectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filename + ";Extended Properties=\"Excel 12.0;  HDR=YES;TypeGuessRows=0;ImportMixedTypes=Text; IMEX=0\"";
                    //IMEX=0 : on import and export operation try to guess the datatype automatically
                    //     =1 :on Import when a mixture of data in a column, does get all values those are according to column datatype
                    //     =2 : export all values to string datatype column
                    //TypeGuessRows specifies the maximum number of rows to scan for contiguous values in order to determine if a column is numeric. Valid range 0-16. When value set to zero, the first 16 rows will be scanned.
                    //ImportMixedTypes is specifies how the text in mixed data columns are returned. Choose Text or Majority Type for mixed sized columns. Majority type
                    // enables the data access provider to scan a number of rows (see Advanced Operations below for registry key MaxScanRows) and select the majority type. A column consisting of both numeric and string values will be considered numeric if numeric is the majority type. If there is a tie, the text takes precedence. When the Text value is used for this key, instead of the majority data type, the column data is scanned for a number of data types and the majority type is written into the schema.Ini file. This is the default setting.
                    List<String> sheetNameList = new List<string>();
                    bool worksheetExist = false;

                    List<String> excelSheetNames = new List<string>();
                    // Starts a hidden Excel instance to read the worksheet names in workbook
                    // order; that order matters for the checks that follow.
                    getExcelSheetNames(filename, excelSheetNames);

                    // The number of configurable items is the number of sheets the workbook is
                    // expected to provide.
                    int Actual_NoSheets = cur_item.ConfigurableItems.Count; // 3 if "Sizes", "Thread Data", "Screw Clearances" is hardcoded in new holewizardpage.created

                    // if not a standard sized file
                    importDataTableError errorDesciptionSheeetNm = new importDataTableError();
                    // Sheet-name problems are collected into errorDesciptionSheeetNm. If any exist
                    // they are shown and the import stops before any table is touched.
                    bool noorderno = CheckSheetNameListOnImport(excelSheetNames, errorDesciptionSheeetNm, Actual_NoSheets, cur_item);
                    if (errorDesciptionSheeetNm.ErrorEntries.Count > 0)
                    {
                        importdataTableErrorWindow_c win = new importdataTableErrorWindow_c(errorDesciptionSheeetNm, cur_item);
                        win.ShowDialog();
                        return;
                    }


                    List<Boolean> isSheetNameAdded = new List<Boolean>(); //uses to check whether sheet name already added or not to sheetName

                    //collect the sheet names without the trailing "$", skipping default "Sheet" names
                    for (int pCnt = 0; pCnt < excelSheetNames.Count; pCnt++)
                    {
                        string name = excelSheetNames[pCnt];
                        if (!name.StartsWith("Sheet"))
                        {
                            if (name.EndsWith("$"))
                            {
                                name = name.Substring(0, name.Length - 1); // trim the end  "$"
                            }

                            sheetNameList.Add(name);
                            isSheetNameAdded.Add(true); //initially make it true
                        }
                    }

                    importDataTableError errorDesciption = new importDataTableError();
                    ObservableCollection<DataTableEdit> data = new ObservableCollection<DataTableEdit>();

                    // Builds one working entry per configurable item with a Copy of its table,
                    // meaning schema and rows, plus its display name and table name. The progress
                    // dialog fills these copies, so the live tables change only after the user
                    // confirms below. Each configurable item is expected to be a hole-wizard data
                    // table.
                    foreach (ConfigurableItemBase item in cur_item.ConfigurableItems)
                    {
                        DataTableEdit dt = new DataTableEdit();

                        CfgItemHoleWizDataTable holeDt = item as CfgItemHoleWizDataTable;
                        DataTable sqlDataTable = holeDt.DataTable;
                        dt.DatabaseTables = sqlDataTable.Copy();
                        dt.DataTableHeaderText = holeDt.Name;
                        dt.datatext = sqlDataTable.TableName;
                        data.Add(dt);
                    }

                    int rejectedTableCnt = 0;
                    bool success = false;

                    // The progress dialog reads the workbook into the working copies and records
                    // problems in errorDesciption; rejectedTableCnt is passed by value.
                    holeWizardImportProgressBar_c importProgressBar = new holeWizardImportProgressBar_c(cur_item, isSheetNameAdded, sheetNameList, data, rejectedTableCnt, errorDesciption, filename, out success);
                    importProgressBar.ShowDialog();

                    // Any problem found while reading rows aborts the import after showing the
                    // list, again before the live tables change.
                    if (errorDesciption.ErrorEntries.Count > 0)
                    {
                        importdataTableErrorWindow_c win = new importdataTableErrorWindow_c(errorDesciption, cur_item);
                        win.ShowDialog();
                        return;
                    }

                    //If primary key is none or error
                    if (errorDesciption.ErrorEntries.Count > 0)
                    {
                        importdataTableErrorWindow_c win = new importdataTableErrorWindow_c(errorDesciption, cur_item);
                        win.ShowDialog();
                        return;
                    }

                    holeWizImportDataDialog holeWizmessage = new holeWizImportDataDialog();
                    // Only a true result goes on; replaceData then picks between replacing the
                    // existing rows and appending to them.
                    bool? replaceExisting = holeWizmessage.ShowDialog();

                    if ((replaceExisting == true))
                    {
                        bool replaceOldExcdata = holeWizmessage.replaceData();

                        if (replaceOldExcdata == true)                              //checkbox - Don't import and replace data 
                        {
                            int cnt = cur_item.ConfigurableItems.Count; //m_propertyList -every sheet

                            for (int j = 0; j < data.Count; j++)
                            {
                                DataTableEdit data_in = data[j]; //m_propertyList - Which sheet (cell are being proccess                            

                                DataTable indata = data_in.DatabaseTables;


                                foreach (ConfigurableItemBase items in cur_item.ConfigurableItems)
                                {
                                    CfgItemHoleWizDataTable oItemDt = items as CfgItemHoleWizDataTable;
                                    string configurableItemName = oItemDt.Name;


                                    // Imported tables are matched to configurable items by name,
                                    // ignoring case; tables without a matching item are ignored.
                                    if (configurableItemName.ToUpper().Equals(data_in.DataTableHeaderText.ToUpper()))
                                    {
                                        bool hasKeycolumn = false;
                                        bool isRowAdded = false;
                                        int row_cnt;
                                        // For a table that has been edited and holds rows in the
                                        // Added state, the table is rebuilt from the rows that
                                        // come before the first Added row. Clone copies only the
                                        // schema, and ImportRow keeps each row's values and state.
                                        // Example: rows Unchanged, Modified, Added, Unchanged keep
                                        // only the first two.
                                        if (oItemDt.IsDirty)
                                        {
                                            // user may reset the datatable datatype because of reading the excel sheet
                                            if (oItemDt.DataTable.Columns.Contains("key"))
                                            {
                                                hasKeycolumn = true;
                                            }

                                            for (int k = 0; k < oItemDt.DataTable.Rows.Count; k++)
                                            {
                                                if (oItemDt.DataTable.Rows[k].RowState == DataRowState.Added)
                                                {
                                                    isRowAdded = true;
                                                    break;
                                                }
                                            }

                                            if (isRowAdded)
                                            {
                                                DataTable dataTableModified = oItemDt.DataTable.Clone();
                                                for (int rowIdx = 0; rowIdx < oItemDt.DataTable.Rows.Count; rowIdx++)
                                                {
                                                    if (oItemDt.DataTable.Rows[rowIdx].RowState == DataRowState.Added)
                                                    {
                                                        break;
                                                    }
                                                    dataTableModified.ImportRow(oItemDt.DataTable.Rows[rowIdx]);
                                                }
                                                oItemDt.DataTable = dataTableModified;
                                            }
                                        }

                                        // Marks every remaining existing row deleted, so that
                                        // after the rows are added below the table holds only the
                                        // imported data; rows that are already Deleted are left as
                                        // they are.
                                        for (int k = 0; k < oItemDt.DataTable.Rows.Count; k++)
                                        {
                                            if (oItemDt.DataTable.Rows[k].RowState != DataRowState.Deleted)
                                            {
                                                oItemDt.DataTable.Rows[k].Delete();
                                            }
                                        }

                                        // Each imported row is copied into a new row column by
                                        // column by name, so every imported column has to exist in
                                        // the target table.
                                        for (int k = 0; k < data_in.DatabaseTables.Rows.Count; k++)
                                        {
                                            DataRow newRow = oItemDt.DataTable.NewRow();

                                            for (int j1 = 0; j1 < data_in.DatabaseTables.Columns.Count; j1++)
                                            {

                                                string columnName = data_in.DatabaseTables.Columns[j1].ColumnName;

                                                // The enabled column is converted when the target is
                                                // Boolean. Boolean input is copied; Int64 input
                                                // becomes false for 0 and true for any other value,
                                                // so 5 becomes true; text becomes false only for
                                                // exactly "0" or "false", so "False" becomes true.
                                                // Other input types leave the column's default, and
                                                // a non-Boolean target gets the raw value.
                                                if (columnName.ToLower().Equals("enabled"))
                                                {
                                                    Type dataType = indata.Columns[j1].DataType;
                                                    Type newRowType = newRow.Table.Columns[columnName].DataType;

                                                    //values read from database as DBNull so Datatype is "System.DBNull" Not the declared type.

                                                    if (!newRowType.Name.Equals("DBNull"))
                                                    {
                                                        if (newRowType.Name.Equals("Boolean") || dataType.Name.Equals("Boolean")) //bool datatable, so excel or datatable any has Boolean type that needs to be convert bool
                                                        {
                                                            if (newRowType.Name.Equals("Boolean")) // mean no conversation - DB read value should be set, normal file (both Boolean)
                                                            {
                                                                if (dataType.Name.Equals("Boolean"))
                                                                {
                                                                    newRow[columnName] = indata.Rows[k][j1];
                                                                }
                                                                else  //database datatype is not boolean but its enabled and need conversation
                                                                {
                                                                    if (dataType.Name.Equals("Int64"))
                                                                    {
                                                                        string enabledData = indata.Rows[k][j1].ToString();
                                                                        long value = Convert.ToInt64(enabledData);

                                                                        if (value == 0)
                                                                        {
                                                                            newRow[columnName] = false;
                                                                        }
                                                                        else
                                                                        {
                                                                            newRow[columnName] = true;
                                                                        }
                                                                    }
                                                                    else if (dataType.Name.Equals("String"))
                                                                    {
                                                                        string value = indata.Rows[k][j1].ToString();

                                                                        if (value.Equals("0")|| value.Equals("false"))
                                                                        {
                                                                            newRow[columnName] = false;
                                                                        }
                                                                        else
                                                                        {
                                                                            newRow[columnName] = true;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                newRow[columnName] = indata.Rows[k][j1];
                                                            }
                                                        }
                                                        else
                                                        {
                                                            newRow[columnName] = indata.Rows[k][j1];
                                                        }
                                                    }
                                                    else
                                                    {
                                                        newRow[columnName] = indata.Rows[k][j1];
                                                    }
                                                }
                                                else
                                                {

                                                    newRow[columnName] = data_in.DatabaseTables.Rows[k][j1];
                                                }

                                            }
                                            oItemDt.DataTable.Rows.Add(newRow);
                                        }

                                        row_cnt = oItemDt.DataTable.Rows.Count;

                                    }// if(itemName.Equals etc
                                } //m_propertyList for each
                            } // for- i<data.count

                            // Resetting ItemsSource refreshes the configurable-items list after
                            // its tables changed, and the info pane is redrawn when something is
                            // selected.
                            ConfigurableItems.ItemsSource = _current_selection.ConfigurableItems;
                            if (ConfigurableItems.SelectedItem != null)
                            {
                                infoPane.InvalidateVisual();
                            }


                        }//replace checkbox option selected
                        else // append the imported rows to the existing data
                        {
                            // Append mode adds the imported rows after the existing ones without
                            // deleting anything; matching by name works as in replace mode.
                            int cnt = cur_item.ConfigurableItems.Count; //m_propertyList -every sheet

                            for (int j = 0; j < data.Count; j++)
                            {
                                DataTableEdit data_in = data[j]; //m_propertyList - Which sheet (cell are being proccess

                                DataTable newDBTable = data_in.DatabaseTables;

                                foreach (ConfigurableItemBase items in cur_item.ConfigurableItems)
                                {
                                    CfgItemHoleWizDataTable oItemDt = items as CfgItemHoleWizDataTable;
                                    string itemName = oItemDt.Name;


                                    if (itemName.ToUpper().Equals(data_in.DataTableHeaderText.ToUpper()))
                                    {
                                        for (int k = 0; k < newDBTable.Rows.Count; k++)
                                        {
                                            DataRow newRow = oItemDt.DataTable.NewRow();

                                            for (int j1 = 0; j1 < newDBTable.Columns.Count; j1++)
                                            {

                                                string columnName = newDBTable.Columns[j1].ColumnName;

                                                // Here the target type is taken from the new row's
                                                // current value rather than from the column, so a
                                                // column whose default is DBNull gets the raw
                                                // imported value. With a Boolean default, Int64
                                                // input is mapped 0 to false and anything else to
                                                // true, and input that is neither Int64 nor Boolean
                                                // leaves the default.
                                                if (columnName.ToLower().Equals("enabled"))
                                                {
                                                    Type dataType = newDBTable.Columns[j1].DataType;
                                                    Type newRowType = newRow[columnName].GetType();

                                                    if (newRowType.Name.Equals("Boolean") || dataType.Name.Equals("Boolean"))
                                                    {
                                                        if (newRowType.Name.Equals("Boolean"))
                                                        {
                                                            if (dataType.Name.Equals("Boolean"))
                                                            {
                                                                newRow[columnName] = newDBTable.Rows[k][j1];
                                                            }
                                                            else if (dataType.Name.Equals("Int64"))
                                                            {

                                                                string enabledData = newDBTable.Rows[k][j1].ToString();
                                                                long value = Convert.ToInt64(enabledData);
                                                                if (value == 0)
                                                                {
                                                                    newRow[columnName] = false;
                                                                }
                                                                else
                                                                {
                                                                    newRow[columnName] = true;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            newRow[columnName] = newDBTable.Rows[k][j1];
                                                        }
                                                    }
                                                    else
                                                    {
                                                        newRow[columnName] = newDBTable.Rows[k][j1];
                                                    }
                                                }
                                                else if (!columnName.ToLower().EndsWith("key"))
                                                {
                                                    newRow[columnName] = newDBTable.Rows[k][j1];
                                                }

                                            }
                                            oItemDt.DataTable.Rows.Add(newRow);
                                        }
                                    }// if(itemName.Equals etc
                                } //m_propertyList for each
                            } // for- j<data.count
                        }

                        // The item is flagged dirty after either mode so that the imported data is
                        // saved, and the UI is pumped once so that the closed dialogs leave the
                        // screen.
                        cur_item.IsDirty = true;
                        AllowUIToUpdate();

                    }
                }

                catch (Exception error)
                {
                    // Any exception in the steps above ends up here with its message. Rows already
                    // changed before the failure stay changed.
                    System.Windows.MessageBox.Show("Failed to load Table  with following exception " + error.Message);
                }
            }
        }

        /// <summary>
        /// Carries the key of each old row over to the matching new row. The filter fields are
        /// chosen by table name: Sizes uses DIAMETER and Pitch, Thread Data uses THD_DIA and
        /// ADVANCE, Screw Clearances uses Diameter, and each falls back to Size. A key is copied
        /// only when exactly one new row matches.
        /// </summary>
        private void copyKeyColumnValue(String tableName, DataTable oldDataTable, DataTable newDataTable)
        {
            if (oldDataTable.Columns.Contains("key"))
            {
                //set key value  for each row begin
                String rowDelString = "";
                if (tableName.Equals("Sizes")) //reference key for columns - diameter,thdpitch, advance
                {

                    for (int oldRows = 0; oldRows < oldDataTable.Rows.Count; oldRows++)
                    {
                        rowDelString = "";
                        if (oldDataTable.Columns.Contains("DIAMETER"))
                        {
                            string diameter = oldDataTable.Rows[oldRows]["DIAMETER"].ToString();
                            // A filter built here reads, for example, DIAMETER ='0.25' followed by
                            // the pitch condition; each value is compared as quoted text.
                            rowDelString = "DIAMETER ='" + diameter + "'";
                        }
                        if (oldDataTable.Columns.Contains("Pitch"))
                        {
                            string pitch = oldDataTable.Rows[oldRows]["Pitch"].ToString();
                            rowDelString += "and PITCH = '" + pitch + "'";
                        }

                        // The Size column is used only when none of the table's own filter columns
                        // exist. If no filter can be built at all, Select with an empty string
                        // returns every row, so a key is copied only when the new table has
                        // exactly one row.
                        if (string.IsNullOrEmpty(rowDelString) && oldDataTable.Columns.Contains("Size")) // in sizes table we need to use diamter and pitch combination but that's a workaround (means b31.7-imperial hole wizard belongs to this condition
                        {
                            String size_cellVal = oldDataTable.Rows[oldRows]["Size"].ToString();
                            rowDelString = "SIZE = '" + size_cellVal + "'";
                        }

                        DataRow[] rows = newDataTable.Select(rowDelString);

                        if (rows.Length == 1)
                        {
                            int rowPos = newDataTable.Rows.IndexOf(rows[0]);

                            newDataTable.Rows[rowPos]["key"] = oldDataTable.Rows[oldRows]["key"];
                        }
                    }
                }

                if (tableName.Equals("Thread Data")) //reference key for columns -  THD_DIA,ADVANCE
                {

                    for (int oldRows = 0; oldRows < oldDataTable.Rows.Count; oldRows++)
                    {
                        rowDelString = "";
                        if (oldDataTable.Columns.Contains("THD_DIA"))
                        {
                            string diameter = oldDataTable.Rows[oldRows]["THD_DIA"].ToString();
                            rowDelString = "THD_DIA ='" + diameter + "'";
                        }
                        if (oldDataTable.Columns.Contains("ADVANCE"))
                        {
                            string pitch = oldDataTable.Rows[oldRows]["ADVANCE"].ToString();
                            rowDelString += "and ADVANCE = '" + pitch + "'";
                        }
                        if (string.IsNullOrEmpty(rowDelString) && oldDataTable.Columns.Contains("Size")) // in sizes table we need to use diamter and pitch combination but that's a workaround (means b31.7-imperial hole wizard belongs to this condition
                        {
                            String size_cellVal = oldDataTable.Rows[oldRows]["Size"].ToString();
                            rowDelString = "SIZE = '" + size_cellVal + "'";
                        }

                        DataRow[] rows = newDataTable.Select(rowDelString);

                        if (rows.Length == 1)
                        {
                            int rowPos = newDataTable.Rows.IndexOf(rows[0]);
                            newDataTable.Rows[rowPos]["key"] = oldDataTable.Rows[oldRows]["key"];
                        }
                    }
                }

                if (tableName.Equals("Screw Clearances")) // reference key for columns -  diameter
                {
                    for (int oldRows = 0; oldRows < oldDataTable.Rows.Count; oldRows++)
                    {
                        rowDelString = "";
                        if (oldDataTable.Columns.Contains("Diameter"))
                        {
                            string diameter = oldDataTable.Rows[oldRows]["Diameter"].ToString();
                            rowDelString = "Diameter ='" + diameter + "'";
                        }
                        if (string.IsNullOrEmpty(rowDelString) && oldDataTable.Columns.Contains("Size")) // in sizes table we need to use diamter and pitch combination but that's a workaround (means b31.7-imperial hole wizard belongs to this condition
                        {
                            String size_cellVal = oldDataTable.Rows[oldRows]["Size"].ToString();
                            rowDelString = "SIZE = '" + size_cellVal + "'";
                        }
                        DataRow[] rows = newDataTable.Select(rowDelString);

                        if (rows.Length == 1) //after select if any previous selection has key attribute used it, not the newly selected row key
                        {
                            int rowPos = newDataTable.Rows.IndexOf(rows[0]);

                            newDataTable.Rows[rowPos]["key"] = oldDataTable.Rows[oldRows]["key"];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the first totRow values of the column parse as double. Values
        /// containing '.' or ',' are parsed with the current culture. A value starting with '0',
        /// longer than one character and without a separator ends the scan: all zeros such as "00"
        /// give true, anything else such as "01" gives false. Any value that fails to parse,
        /// including an empty one, gives false.
        /// </summary>
        public bool isDoubleType(DataTable indata, DataColumn col, int colIndex, int totRow)
        {
            string value;
            double temp, temp1;
            bool error_found = false;
            for (int row = 0; row < totRow; row++)
            {
                try
                {
                    value = indata.Rows[row][colIndex].ToString();
                    if ((value.Contains(".") || value.Contains(","))) // second one is for "," .ex 1,2
                    {
                        temp = Convert.ToDouble(value);
                    }
                    else
                    {
                        if ((value.Trim().StartsWith("0")) && (value.Trim().Length > 1))
                        {
                            temp1 = Convert.ToDouble(value);
                            if (temp1 == 0)
                            {
                                error_found = false;
                                break;
                            }

                            else
                            {
                                error_found = true;   //a leading zero such as 01 is kept as string
                                break;
                            }
                        }
                        else
                        {
                            double temp0 = Convert.ToDouble(value);
                        }
                    }
                }
                catch
                {
                    error_found = true;
                    break;
                }
            }

            if (error_found == false)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Values longer than one character that do not start with '0' have to parse as Int32, so
        /// "12" and "300" pass. The first short or zero-led value decides at once: "0" returns true
        /// and anything else, such as "01" or "7", returns false. A failed parse returns false, and
        /// checking every row without a decision returns true.
        /// </summary>
        public bool isInt32Type(DataTable indata, DataColumn col, int colIndex, int totRow)
        {
            string value;

            for (int row = 0; row < totRow; row++)
            {
                try
                {
                    value = indata.Rows[row][colIndex].ToString();
                    if ((value.Trim().Length > 1) && (!value.Trim().StartsWith("0")))
                    {
                        int temp = Convert.ToInt32(value); //No conversation, just check if cell value really an int or column data type is already an int datatype
                    }
                    else
                    {
                        if (string.Equals(value.Trim(), "0"))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same checks as isInt32Type but parsed as Int64, so values beyond the Int32 range, such
        /// as "3000000000", still pass.
        /// </summary>
        public bool isInt64Type(DataTable indata, DataColumn col, int colIndex, int totRow)
        {
            string value;
            for (int row = 0; row < totRow; row++)
            {
                try
                {
                    value = indata.Rows[row][colIndex].ToString();
                    if ((value.Trim().Length > 1) && (!value.Trim().StartsWith("0"))) // 0 value we suppose to use as a bool
                    {
                        long temp = Convert.ToInt64(value);
                    }
                    else
                    {
                        if (string.Equals(value.Trim(), "0"))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Convert.ToBoolean on a string accepts only "True" or "False", ignoring case and
        /// surrounding whitespace. A value such as "1" or "yes" therefore makes the whole column
        /// fail.
        /// </summary>
        public bool isBoolType(DataTable indata, DataColumn col, int colIndex, int totRow)
        {
            string value;
            for (int row = 0; row < totRow; row++)
            {
                try
                {
                    value = indata.Rows[row][colIndex].ToString();
                    bool brokenValue = Convert.ToBoolean(value); //No conversation, just check if cell value really a bool or column already a bool datatype
                }

                catch
                {
                    return false;
                }
            }
            return true;
        }

        //Read the names of all worksheets in the workbook
        private void getExcelSheetNames(string Filestrpath, List<String> excelSheetNames)
        {
            // A hidden instance with alerts turned off opens the workbook without showing any
            // window or prompt.
            Excel.Application excelApp = new Excel.ApplicationClass();

            excelApp.Visible = false;
            excelApp.DisplayAlerts = false;
            Excel.Workbooks excelWorkBooks = excelApp.Workbooks;
            Excel.Workbook excelWorkBook = excelApp.Workbooks._Open(Filestrpath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // Worksheets are 1-based in the interop model. The names are read through the
            // application's Worksheets, which belong to the workbook just opened.
            for (int sheetCnt = 1; sheetCnt <= excelWorkBook.Worksheets.Count; sheetCnt++)
            {
                Excel.Worksheet excelWorkSheet = excelApp.Worksheets[sheetCnt] as Excel.Worksheet;

                excelSheetNames.Add(excelWorkSheet.Name);
            }

            // The workbooks are closed and each COM wrapper is released before Quit, so the Excel
            // process is not kept alive by references held here.
            excelWorkBooks.Close();

            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelWorkBook);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelWorkBooks);

            excelApp.Quit();
            // ReleaseComObject returns the remaining reference count, so the loop drops every
            // reference to the application object.
            while (System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp) != 0)
            {
            }
            excelApp = null;
            excelWorkBook = null;
            excelWorkBooks = null;
        }

        /// <summary>
        /// Works in two passes. The first flags sheet names that do not start with "Sheet" and
        /// contain a forbidden character (* @ ? &lt; &gt; | { } ^ ! # % : ' ( ) / \) or a double
        /// quote, and returns true when it finds any. The second checks names by position against
        /// the configurable items; its errors only go into the error list, and the method then
        /// returns false. Callers act on the error count.
        /// </summary>
        public bool CheckSheetNameListOnImport(List<String> sheetsName, importDataTableError errorDesciptionSheeetNm, int Actual_NoSheets, HwHoleItem hwItem)
        {
            bool noorderno = false;
            int NoSheets = sheetsName.Count;


            for (int i = 0; i < NoSheets; i++)
            {
                string sheet_nm = sheetsName[i].ToString();
                if (!sheet_nm.StartsWith("Sheet"))
                {
                    Regex containsSpChar = new Regex("[*@?<>|{}^!#%:'()/\\\\]");
                    if (containsSpChar.IsMatch(sheet_nm))
                    {
                        string description = "Excel Sheet name can not contain ";
                        description += " \\ / : * ? \" ! @ # ^ % [ ] < > ( ) | @ ' { }";
                        string ssheettname = "Sizes";
                        String errorFile = "First Sheet";
                        // The expected name reported depends on the position: the first sheet
                        // should be Sizes, the second Thread Data and the third Screw clearance.
                        if (i == 1)
                        {
                            if (NoSheets == 1)
                            {
                                //If only one sheet exists .. we know the table name is...:
                                ssheettname = "Thread Data /Screw clearance";
                            }
                            else
                            {
                                ssheettname = "Thread Data";
                            }
                            errorFile = "Second Sheet";
                        }
                        if (i == 2)
                        {
                            ssheettname = "Screw clearance";
                            errorFile = "Third Sheet";
                        }
                        errorDesciptionSheeetNm.AddError("Sheet: unexpected name or order ", ssheettname, sheet_nm, errorFile);
                    }
                    else
                    {
                        if (sheet_nm.Contains("\""))
                        {
                            string description = "Excel Sheet name can not contain ";
                            description += " \\ / : * ? \" ! @ # ^ % [ ] < > ( ) | @ ' { }";
                            string ssheettname = "Sizes";
                            String errorFile = "First Sheet";
                            if (i == 1)
                            {
                                if (NoSheets == 1)
                                {
                                    //If only one sheet exists .. we know the table name is...:
                                    ssheettname = "Thread Data /Screw clearance";
                                }
                                else
                                {
                                    ssheettname = "Thread Data";
                                }
                                errorFile = "Second Sheet";
                            }
                            if (i == 2)
                            {
                                ssheettname = "Screw clearance";
                                errorFile = "Third Sheet";
                            }
                            errorDesciptionSheeetNm.AddError("Sheet: unexpected name or order ", ssheettname, sheet_nm, errorFile);
                        }
                    }
                }
            }

            if (errorDesciptionSheeetNm.ErrorEntries.Count > 0)
            {
                return true;
            }

            // With matching counts, "Sheet..." names are skipped. Position 0 must equal "sizes" in
            // any case or the localized Sizes text exactly, and positions 1 and 2 must equal the
            // item names exactly. Example: "SIZES", "Thread Data", "Screw Clearances" against
            // items with those names pass.
            if (NoSheets == Actual_NoSheets)
            {
                for (int i = 0; i < NoSheets; i++)
                {
                    string sheet_nm = sheetsName[i].ToString();
                    string cat_nm = hwItem.ConfigurableItems[i].Name;

                    if (!sheet_nm.StartsWith("Sheet"))
                    {
                        if (i == 0)
                        {
                            if (!(sheet_nm.ToLower()).Equals("sizes"))
                            {
                                String tableName = App.GetResourceString(ResourceStrings.textSizes);
                                if (!sheet_nm.Equals(tableName))
                                {
                                    string description = "Sheet: unexpected name or order";
                                    String key = "Sizes";
                                    String errorFile = "First Sheet";
                                    errorDesciptionSheeetNm.AddError(description, key, sheet_nm, errorFile);
                                }
                            }
                        }
                        if (i == 1)
                        {
                            if (!sheet_nm.Equals(cat_nm))
                            {
                                string description = "Sheet: unexpected name or order";
                                String key = cat_nm;
                                String errorFile = "Second Sheet";
                                errorDesciptionSheeetNm.AddError(description, key, sheet_nm, errorFile);
                            }
                        }
                        if (i == 2)
                        {
                            if (!sheet_nm.Equals(cat_nm))
                            {
                                string description = "Sheet: unexpected name or order";
                                String key = cat_nm;
                                String errorFile = "Third Sheet";
                                errorDesciptionSheeetNm.AddError(description, key, sheet_nm, errorFile);
                            }
                        }
                    }
                }
            }
            else
            {
                // With differing counts, only the expected number of positions is checked, and a
                // missing sheet is compared as an empty string, so it always gives an error.
                // Example: a workbook holding only "Sizes" with three items gives errors for the
                // second and third positions. Extra sheets are not checked.
                for (int i = 0; i < Actual_NoSheets; i++)
                {
                    string sheet_nm = "";
                    if (i < NoSheets)
                    {
                        sheet_nm = sheetsName[i].ToString();
                    }
                    string cat_nm = hwItem.ConfigurableItems[i].Name;

                    if (i == 0)
                    {
                        if (!(sheet_nm.ToLower()).Equals("sizes"))
                        {
                            String tableName = App.GetResourceString(ResourceStrings.textSizes);
                            if (!sheet_nm.Equals(tableName))
                            {
                                string description = "Sheet: unexpected name or order";
                                String key = "Sizes";
                                String errorFile = "First Sheet";
                                errorDesciptionSheeetNm.AddError(description, key, sheet_nm, errorFile);
                            }
                        }
                    }
                    if (i == 1)
                    {
                        if (!sheet_nm.Equals(cat_nm))
                        {
                            string description = "Sheet: unexpected name or order";
                            String key = cat_nm;
                            String errorFile = "Second Sheet";
                            errorDesciptionSheeetNm.AddError(description, key, sheet_nm, errorFile);
                        }
                    }
                    if (i == 2)
                    {
                        // The third position accepts "screw clearances" in any case. Otherwise it
                        // must equal the localized Screw Clearances text exactly.
                        if (!(sheet_nm.ToLower()).Equals("screw clearances"))
                        {
                            String tableName = App.GetResourceString(ResourceStrings.textScrewClearances);
                            if (!sheet_nm.Equals(tableName))
                            {
                                string description = "Sheet: unexpected name or order";
                                String key = cat_nm;
                                String errorFile = "Third Sheet";
                                errorDesciptionSheeetNm.AddError(description, key, sheet_nm, errorFile);
                            }
                        }
                    }
                }
            }

            return noorderno;
        }
        /// <summary>
        //To check has directory write permission or not
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool isDirectoryWriteable(string path)
        {
            bool bIsWreteable = false;
            try
            {
                //user have rights - force check on group
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                DirectorySecurity ds = Directory.GetAccessControl(path);
                var acl = ds.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));

                foreach (FileSystemAccessRule rule in acl)
                {
                    if (principal.IsInRole(((SecurityIdentifier)rule.IdentityReference)))
                    {
                        // The mask test keeps only the WriteData bit. For example, a rule granting
                        // Modify or Write includes that bit and counts, while ReadAndExecute does
                        // not and is ignored.
                        if ((int)(FileSystemRights.WriteData & rule.FileSystemRights) == (int)FileSystemRights.WriteData)
                        {
                            if (AccessControlType.Allow == rule.AccessControlType)
                            {
                                bIsWreteable = true;
                            }
                            else if (AccessControlType.Deny == rule.AccessControlType)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Only a refusal to read the rules is turned into false; other exceptions from
                // reading the access control reach the caller.
                return false;
            }
            if (bIsWreteable)
            {

                try
                {

                    // Creates a randomly named file with a 1-byte buffer that is deleted when the
                    // stream closes. Any failure to create it means the folder counts as not
                    // writable.
                    using (FileStream fs = File.Create(Path.Combine(path, Path.GetRandomFileName()),
                                                       1,
                                                       FileOptions.DeleteOnClose))
                    {
                    }

                }
                catch
                {

                    return false;

                }

            }
            return bIsWreteable;
        }

        #endregion

        private void onImportExportButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The shared import/export button runs whichever action matches the mode chosen last.
            if (_importSelected)
            {
                ClickImportFastener();
            }
            else
            {
                ClickExportFastener();
            }
        }

        private void OnClickExportFastener(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        private void ClickExportFastener()
        {
            // Expects a hole item to be selected; all of its configurable tables are exported.
            HwHoleItem cur_item = _current_selection as HwHoleItem;

            int cnt = cur_item.ConfigurableItems.Count; // 3- hw items - Sizes, Thread data, Screw closure

            RegistryKey excel_key = Registry.ClassesRoot;
            RegistryKey excel_key_subkey = excel_key.OpenSubKey("Excel.Application"); //Create Excel Application Key
            bool isExcelInstalled = (excel_key_subkey != null); //Check if Microsoft Office is installed
            if (!isExcelInstalled)
            {
                System.Windows.MessageBox.Show("Microsoft Excel/Office is not installed on machine");
                return;
            }
            //build the file name from the item and its parents
            HwBase parent = cur_item.Parent;
            string fileName = cur_item.Name;
            fileName = App.StringTranslator.TranslateString(fileName);

            // Builds the default name by prefixing each translated ancestor name and a backslash,
            // stopping at the top node or the standards collection. A name that already ends in a
            // backslash is used untranslated. Example: item "M6" under "Metric" under "Drill"
            // gives "Drill\Metric\M6".
            while ((parent != null) && !(parent is HwTopNode) && !(parent is HwStandards))
            {
                string pname = parent.Name;
                if (pname != null && !pname.EndsWith(@"\"))
                {
                    pname = App.StringTranslator.TranslateString(pname);
                    pname = pname + @"\";
                }
                fileName = pname + fileName;
                parent = parent.Parent;
            }

            // Backslashes become underscores, so "Drill\Metric\M6" becomes "Drill_Metric_M6", and
            // the result then passes through ValidateFilename with '-'.
            string fnameOut = fileName.Replace(@"\", "_");

            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.FileName = StringUtil.ValidateFilename(fnameOut, '-');

            Object defExt = ".xlsx";

            saveFileDialog.DefaultExt = (String)defExt;

            saveFileDialog.Filter =
                           "Excel Workbook (*.xlsx)|*.xlsx|Excel 97-2003 Workbook (*.xls)|*.xls";

            Nullable<bool> result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                String fullPath = saveFileDialog.FileName;
                String saveFolder = System.IO.Path.GetDirectoryName(fullPath);
                String onlyfileName = System.IO.Path.GetFileName(fullPath);

                {
                    bool vaultHasAddRights = false;

                    // When the vault helper initializes, is valid and resolves the chosen folder
                    // to a vault folder, the vault decides the folder's rights. Otherwise the
                    // folder's local access rules are checked.
                    PDMWEUtils pdmweutils = PDMWEInit.InitToPDMWE("");

                    if (pdmweutils != null && pdmweutils.IsValid())
                    {
                        var vaultpdmwFolder = pdmweutils.GetVaultFolder(saveFolder, false);
                        if (vaultpdmwFolder != null)
                        {
                            vaultHasAddRights = true;
                        }
                    }

                    if (!vaultHasAddRights)
                    {
                        // When the local check fails, the user is offered the profile folder
                        // instead. Yes switches the target folder and No cancels the export.
                        if (!isDirectoryWriteable(saveFolder))
                        { // user do not have write permission for specified directory
                            string defaultFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile); //for win 7 get c:/user/username
                            string errorMsg = App.GetResourceString(ResourceStrings.textNoWritePermission); // app write permission is missing
                            string question = App.GetResourceString(ResourceStrings.textAskAdminPermission); // contact administrator
                            string question2 = string.Format(App.GetResourceString(ResourceStrings.textAskSaveFolderLocation), defaultFolder); // Do you agree to save data at default folder location {0}?
                            string dispMsg = errorMsg + "\n" + question + "\n\n" + question2;
                            string caption = App.GetResourceString(ResourceStrings.textSaveAs);
                            MessageBoxButton button_yn = MessageBoxButton.YesNo;
                            MessageBoxImage icon_q = MessageBoxImage.Exclamation;
                            MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show(dispMsg, caption, button_yn, icon_q);

                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                saveFolder = defaultFolder;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        // refresh needed rights etc
                        pdmweutils.SetupFolderAndFileRights(saveFolder);
                        if (!(pdmweutils.FolderHasAddRight))
                        {
                            // user do not have write permission for specified directory
                            string defaultFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile); //for win 7 get c:/user/username
                            string errorMsg = App.GetResourceString(ResourceStrings.textNoWritePermission); // app write permission is missing
                            string question = App.GetResourceString(ResourceStrings.textAskAdminPermission); // contact administrator
                            string question2 = string.Format(App.GetResourceString(ResourceStrings.textAskSaveFolderLocation), defaultFolder); // Do you agree to save data at default folder location {0}?
                            string dispMsg = errorMsg + "\n" + question + "\n\n" + question2;
                            string caption = App.GetResourceString(ResourceStrings.textSaveAs);
                            MessageBoxButton button_yn = MessageBoxButton.YesNo;
                            MessageBoxImage icon_q = MessageBoxImage.Exclamation;
                            MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show(dispMsg, caption, button_yn, icon_q);

                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                saveFolder = defaultFolder;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }

                    // The path is rebuilt from the folder and the original file name, because the
                    // folder may have been switched to the profile folder. Example: "C:\Users\me"
                    // and "M6.xlsx" give "C:\Users\me\M6.xlsx".
                    if (!saveFolder.EndsWith(@"\"))
                    {
                        saveFolder = saveFolder + @"\";
                    }

                    fullPath = saveFolder + onlyfileName;
                    // The export progress dialog writes the workbook to the final path.
                    holeWizardExportProgressBar_c exportProgressbar = new holeWizardExportProgressBar_c(cur_item, fullPath);
                    exportProgressbar.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Event that closes popup when popup close is initiated
        /// </summary>
        private void OnClosePopup(object sender, EventArgs e)
        {
            // Clears the page-wide flag so that the next click on the smart-fastener button opens
            // the popup again instead of closing it.
            _popup_open = false; //Popup no longer open
        }

        private TreeViewItem getParent(TreeViewItem container)
        {
            // Starts from the container's visual parent, so the container itself is never
            // returned, and climbs until a TreeViewItem is found. A child's container sits inside
            // its parent item's visual tree, so this finds the parent node; top-level items yield
            // null.
            System.Windows.Media.Visual parent_visual = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetParent(container);
            while (parent_visual != null && !(parent_visual is TreeViewItem))
            {
                parent_visual = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetParent(parent_visual);
            }
            return parent_visual as TreeViewItem;
        }
    }
}
