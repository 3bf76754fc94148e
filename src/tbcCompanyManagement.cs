/*
 * Shows a modal picker of toolbox component types, each a numeric code paired with a localized
 * name, and reports the code the user chose. The window constructor gathers eighteen localized
 * names in a fixed order; componentTypeList pairs them by position with the codes 10, 11, 20 to
 * 160 in steps of 10, and 999, and becomes the DataContext when the window loads. Selecting a row
 * stores that row's code, which SelectedComponent returns after OK closes the dialog with
 * DialogResult true. A caller may assign componentType before the window loads to supply its own
 * list.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using System.ComponentModel;
using System.Data;

using System.Windows.Input;
using System.Windows.Controls;

namespace ToolboxConfiguration
{
    public partial class ToolBoxComponentTypeList_c : Window
    {

        /// <summary>
        /// Guards Window_Loaded so the list is bound only once even if Loaded fires again.
        /// </summary>
        private bool _window_loaded = false;
        private sldtoolboxdata.ToolboxItemBase _current_selection;
        private sldtoolboxdata.ToolboxFile _the_fastener;

        /// <summary>
        /// Fixed English title kept apart from the localized window Title; Titlename reads and
        /// writes only this field.
        /// </summary>
        private String iTitle;
        private String headerCol;
        public componentTypeList componentType;

        /// <summary>
        /// Holds the code of the last selected row, not its name; null until a row is selected.
        /// </summary>
        private string iSelectedComponent;
        private List<string> iComponentname;
        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }
        public ToolBoxComponentTypeList_c(sldtoolboxdata.ToolboxFile theFastener, List<string> lComponentname)
        {
            InitializeComponent();
            // Any exception during setup is swallowed, leaving the window with whatever fields
            // were set before it.
            try
            {

                _the_fastener = theFastener;

                this.Owner = App.MainWindow;
                iComponentname = new List<string>();
                // The order of these names must match the code order in componentTypeList, which
                // pairs them purely by index; the trailing comments show the code each one
                // receives.
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxBolt));                    //10
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxCountersunkBolt));         //11
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxNut));                     //20
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxWasher));                  //30
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxBearing));                 //40
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxOring));                   //50
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxRetainingRing));           //60
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxPin));                     //70
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxJigBushing));              //80
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxPowerTransmission));       //90
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxSeal));                    //100
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxRivetStud));               //110
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxPemNut));                  //120
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxPemStandoff));             //130
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxPemStud));                 //140
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxKey));                     //150
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxStructuralSteel));         //160
                iComponentname.Add(App.GetResourceString(ResourceStrings.textTBoxOther));                   //999

                // Routes the Help command to HelpExecuted.
                this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, this.HelpExecuted));


                iTitle = "ToolBox Component Types";
                this.Title = App.GetResourceString(ResourceStrings.textTBoxComponentTypes);
                headerCol = App.GetResourceString(ResourceStrings.textTBoxComponentTypes);


            }

            catch (Exception) { } 



        }

        /// <summary>
        /// Opens the fixed help page for this dialog.
        /// </summary>
        void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {

            App.ShowHelp("HIDD_TOOLBOX_CUSTOM_PROPERTY.html");
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_window_loaded)
            {
                // access the dataset

                System.Data.DataSet ds = _the_fastener.ItemDataSet;

                // A componentType assigned by the caller before loading is kept as is.
                if (componentType == null)
                {
                    componentType = new componentTypeList(iComponentname, headerCol);
                }

                //this is dynamically changing so we bind 
                this.DataContext = componentType;
                // Applies the list view layout once the data context is in place.
                setControlStates();
                _window_loaded = true;

            }
        }
        void DragWindow(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button press starts a window drag.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();

            }
        }
        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
            setControlStates();
        }

        private void ItemListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListView lb = (ListView)sender;
            int ind = lb.SelectedIndex;

            // SelectedIndex is -1 when the selection is cleared, which keeps the previous code;
            // otherwise the index is used directly on ComponentTypeList, so the list view must
            // show rows in that order, e.g. index 2 yields code "20".
            if (ind > -1)
            {
                ToolBoxComponentTypeListItem tbcItem = componentType.ComponentTypeList[ind];
                iSelectedComponent = tbcItem.ComponentNo;
            }

        }

        private void OnSheetOK(object sender, RoutedEventArgs e)
        {
            // Closing with DialogResult true tells the caller to read SelectedComponent.
            DialogResult = true;
            Close();
        }
        public String SelectedComponent
        {
            get { return iSelectedComponent; }
        }
        private void OnSheetCancel(object sender, RoutedEventArgs e)
        {
            // Cancel leaves iSelectedComponent unchanged, so callers check DialogResult before
            // reading it.
            DialogResult = false;
            Close();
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

        private void setControlStates()
        {
            // Runs from both OnInitWindow and Window_Loaded; FindResource throws if the ViewValue
            // key is not found, and a resource of another type yields a null view.
            ValueGrid.View = ValueGrid.FindResource("ViewValue") as ViewBase;
            return;
        }
        private tbConfigureApp App
        {
            // Null when the running application is not a tbConfigureApp.
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }


        #region Setting Model Template Selector
        public class SettingsTemplateSelector : DataTemplateSelector
        {
            public DataTemplate CheckBoxTemplate
            {
                get;
                set;
            }

            public DataTemplate TextBoxTemplate
            {
                get;
                set;
            }

            /// <summary>
            /// Every item gets TextBoxTemplate; this selector never returns CheckBoxTemplate.
            /// </summary>
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                FrameworkElement element = container as FrameworkElement;

                return TextBoxTemplate;
            }
        }
        #endregion Setting Model Template Selector
    }


    /// <summary>
    /// One row of the picker; ComponentNo holds the numeric code as text.
    /// </summary>
    public class ToolBoxComponentTypeListItem
    {
        public String ComponentNo { get; set; }
        public String ComponentName { get; set; }

        public ToolBoxComponentTypeListItem(string no, string name)
        {
            ComponentNo = no;
            ComponentName = name;
        }
    }

    public class componentTypeList
    {

        private List<ToolBoxComponentTypeListItem> iComponentType;
        
        private String iTBoxComponentHeader;
        /// <summary>
        /// componentNames needs at least eighteen entries or the indexer throws; name i goes to the
        /// i-th code below, so the first name gets "10" and the eighteenth gets "999".
        /// </summary>
        public componentTypeList(List<string> componentNames, string header)
        { 
            iTBoxComponentHeader = header;
            if (iComponentType == null)
            {
                iComponentType = new List<ToolBoxComponentTypeListItem>();
                int i = 0;

                iComponentType.Add(new ToolBoxComponentTypeListItem("10", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("11", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("20", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("30", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("40", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("50", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("60", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("70", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("80", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("90", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("100", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("110", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("120", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("130", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("140", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("150", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("160", componentNames[i++]));
                iComponentType.Add(new ToolBoxComponentTypeListItem("999", componentNames[i++]));
            }


        }

        /// <summary>
        /// Column header text passed in by the window.
        /// </summary>
        public String TBoxComponentHeader
        {
            get {return iTBoxComponentHeader;}
        }
        public List<ToolBoxComponentTypeListItem> ComponentTypeList
        {
            get { return iComponentType;}
        }

    }
}
