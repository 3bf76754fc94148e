using sldtoolboxconfigureaddin;
using sldtoolboxdata;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for ToolboxPartUnitList.xaml
    /// The ToolBoxPartUnitList_c form is used when
    /// adding and configuring a component in the Toolbox library.
    /// It provides controls to accept the user's choice on the part units
    /// </summary>
  
    public partial class ToolBoxPartUnitList_c : Window
    {
        /// <summary>
        /// Guards Window_Loaded against a repeated Loaded event.
        /// </summary>
        private bool _window_loaded = false;         // Window   loaded event variable
        private string iTitle = "";
        private List<String> _partUnitsList;
        private String _selectedItem;
       
        /// <summary>
        /// ToolBoxPartUnitList_c - Constructor
        /// </summary>
        public ToolBoxPartUnitList_c()
        {
            InitializeComponent();
            try
            {
                // Needed for CenterOwner placement over the main window.
                this.Owner = App.MainWindow;
                this.CommandBindings.Add( new CommandBinding( ApplicationCommands.Help, HelpExecuted ) );
                this.iTitle = "ToolBox Part Units";
                this.Title = App.GetResourceString(ResourceStrings.texttoolBoxUnits);
                if (_partUnitsList == null)
                {
                    // "MM" is first, and setControlStates selects index 0, so millimetres is the
                    // default.
                    _partUnitsList = new List<string>();
                    _partUnitsList.Add("MM");
                    _partUnitsList.Add("INCH");
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void HelpExecuted( object sender, ExecutedRoutedEventArgs e )
        {
            App.ShowHelp("HIDD_TOOLBOX_CUSTOM_PROPERTY.html");
        }

        /// <summary>
        /// PartUnitEntries - Gets the part unit entries
        /// </summary>
        public List<string> PartUnitEntries
        {
            get { return this._partUnitsList; }
        }
        private void ItemListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox theObject = sender as ListBox;
            // SelectedItem is null when nothing is selected, and the cast then yields null.
            String selctedItem = (String)theObject.SelectedItem;
            _selectedItem = selctedItem;
        }
        /// <summary>
        /// Window_Loaded - Loads the window
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_window_loaded)
            {
                setControlStates();
            }
        }
        private void setControlStates()
        {
            // Setting SelectedIndex after ItemsSource raises SelectionChanged. As a result,
            // _selectedItem already holds "MM" if the user never clicks.
            this.list.ItemsSource = _partUnitsList;
            this.list.SelectedIndex = 0;
        }
        /// <summary>
        /// OnInitWindow - Initializing the window
        /// </summary>
        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
        }
        private void OnSheetOK(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal dialog and makes ShowDialog return true.
            this.DialogResult = true;
            Close();
        }
        private void OnSheetCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        /// <summary>
        /// Holds a single unit string, "MM" or "INCH", even after Cancel. Callers must check the
        /// dialog result before using it.
        /// </summary>
        public string SelectedItems
        {
            get { return _selectedItem; }
        }
        /// <summary>
        /// onCloseWindow - Close event from 'x' button
        /// </summary>
       
        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            Close( );
        }
        /// <summary>
        /// Titlename - The title of window
        /// </summary>
        public string Titlename 
        { 
            get
            { 
                return this.iTitle; 
            }
            set 
            { 
                this.iTitle = value; 
            } 
        }

        /// <summary>
        /// Gets the item of the tbConfigureApp type application
        /// </summary>
        private tbConfigureApp App 
        { 
            get 
            { 
                // Null when the running application is not a tbConfigureApp.
                return System.Windows.Application.Current as tbConfigureApp; 
            }
        }
    }
}
