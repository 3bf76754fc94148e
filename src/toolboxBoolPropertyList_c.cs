/*
 * Shows a modal list of two opposite choices and returns the text of the one picked. The
 * constructor's stringId chooses both the title and the pair: 1 or 2 give True/False, 3 gives
 * No/Yes, and any other value leaves the list empty and the title unset. Window_Loaded binds the
 * list and preselects its first entry, and SelectedItems returns the latest selection after the
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;

using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Boolean Property uses Type - Value
    /// </summary>
    public partial class toolboxBoolPropertyList_c : Window
    {
        private bool _window_loaded = false;
        private List<string> _partUnitsList;
        private String _selectedItem;

        private String iTitle = "";

        public toolboxBoolPropertyList_c(int stringId)
        {
            InitializeComponent();

            try
            {
                this.Owner = App.MainWindow;

                this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, this.HelpExecuted));

                // iTitle keeps a fixed English name while Title gets the localized string.
                if (stringId == 1)
                {
                    iTitle = "Smartfastener";
                    this.Title = App.GetResourceString(ResourceStrings.textSmartFastener);

                }
                else if (stringId == 2)
                {
                    iTitle = "Stack Component";
                    this.Title = App.GetResourceString(ResourceStrings.textToolBoxStackComponent);

                }
                else if (stringId == 3)
                {
                    iTitle = "Special Length";
                    this.Title = App.GetResourceString(ResourceStrings.textToolBoxSpecialLength);
                }

                if (_partUnitsList == null)
                {
                    _partUnitsList = new List<String>();
                    if (stringId == 1 || stringId == 2)
                    {
                        // Order matters: the first entry is preselected on load, so True is the
                        // default for ids 1 and 2 and No for id 3.
                        _partUnitsList.Add("True");
                        _partUnitsList.Add("False");
                    }
                    else if (stringId == 3)
                    {
                        _partUnitsList.Add("No");
                        _partUnitsList.Add("Yes");
                    }
                }
            }
            catch (Exception) { } 
        }

        void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            App.ShowHelp("HIDD_TOOLBOX_CUSTOM_PROPERTY.html");
        }

        public List<String> PartUnitEntries
        {
            get { return _partUnitsList; }
        }
        private void ItemListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast requires a ListBox sender with string items; a cleared selection stores
            // null.
            ListBox lb = (ListBox)sender;

            string text = (string)lb.SelectedItem;
            _selectedItem = text;
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_window_loaded)
            {
                setControlStates();
            }
        }
        private void setControlStates()
        {
            // ItemsSource is set before SelectedIndex so index 0 refers to the new list;
            // _selectedItem changes only through the selection handler.
            list.ItemsSource = _partUnitsList;
            list.SelectedIndex = 0;
        }
        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Callers read SelectedItems after a true DialogResult.
        /// </summary>
        private void OnSheetOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void OnSheetCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        public String SelectedItems
        {
            get { return _selectedItem; }
        }

        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        public String Titlename
        {
            get
            {
                return iTitle;
            }
            set
            {
                iTitle = value;
            }
        }
        /// <summary>
        /// Null when the running application is not a tbConfigureApp.
        /// </summary>
        private tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }
    }

}
