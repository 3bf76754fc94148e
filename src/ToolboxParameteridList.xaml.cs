/*
 * A dialog that lets the user tick parameter ids from a fixed list and hands back the choice as
 * one comma-separated string. The constructor stores the starting id string and the display names.
 * Window_Loaded pairs each name with a hard-coded id in a componentparameterList, ticks the rows
 * whose id is already in the string, and binds that list as the DataContext. OnItemChecked then
 * adds or removes ids in the working string, which SelectedComponent returns once OK has set
 * DialogResult to true. ContainsParameterId matches whole, trimmed entries, so an id such as "2"
 * is never found inside "21".
 */
using sldtoolboxconfigureaddin;
using sldtoolboxdata;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for ToolBoxParameterIdList_c.xaml
    /// The ToolBoxParameterId_c form is used by the design library when
    /// adding and configuring a component in the design library.
    /// It provides controls to accept the user's choice on the id number
    /// </summary>
    /// 
    
   
    public partial class ToolBoxParameterIdList_c : Window
    {
        /// <summary>
        /// Guards Window_Loaded so the list is built and bound only once, even if Loaded is raised
        /// again.
        /// </summary>
        private bool _window_loaded = false;         // Window   loaded event variable
        /// <summary>
        /// Working comma-separated id list. It is seeded from the constructor argument and edited
        /// by OnItemChecked. Ids keep the order in which they were added, and a removal keeps the
        /// rest in place.
        /// </summary>
        private string newSelectedStr = "";
        private sldtoolboxdata.ToolboxItemBase _current_selection;
        private sldtoolboxdata.ToolboxFile _the_fastener;

        private string iTitle = "";
        private string headerCol;
        /// <summary>
        /// If a caller sets this before the window loads, Window_Loaded binds it as given. It is
        /// then neither rebuilt nor synced with the starting string.
        /// </summary>
        public componentparameterList  componentType=null;
        private string iSelectedComponent;
        /// <summary>
        /// Display names matched by position to the ids in the componentparameterList constructor.
        /// It must hold at least 26 entries, in that order.
        /// </summary>
        private List<string > iComponentname;
        private string SelectedValues;
        /// <summary>
        /// onCloseWindow - Close event from 'x' button
        /// </summary>
        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }
        
        /// <summary>
        /// ToolBoxParameterIdList_c - Constructor
        /// </summary>
        /// <param name="theFastener">The toolbox file being configured</param>
        /// <param name="rowval">Comma separated list of the selected parameter ids</param>
        public ToolBoxParameterIdList_c(sldtoolboxdata.ToolboxFile theFastener,String  rowval)
        {
            InitializeComponent();
            SelectedValues = rowval;
            // newSelectedStr is the copy that gets edited and returned. A null or empty rowval
            // starts an empty selection, since every check on it uses IsNullOrEmpty.
            newSelectedStr = rowval;
           
            try
            {
                _the_fastener = theFastener;
                this.Owner = App.MainWindow;
                // Order matters here. The nth name pairs with the nth id, so "Size" gets "501" and
                // "Bolt Diameter", the third name, gets "21".
                iComponentname = new List<string>();
                iComponentname.Add("Size");
                iComponentname.Add("BaseSize");
                iComponentname.Add("Bolt Diameter");
                iComponentname.Add("Bolt Head Size");
                iComponentname.Add("Bolt Head Height");
                iComponentname.Add("Bolt Length");
                iComponentname.Add("Bolt Head Angle");
                iComponentname.Add("Nut Diameter");
                iComponentname.Add("Nut Head Size");
                iComponentname.Add("Nut Head Height");
                iComponentname.Add("Washer Inside Diameter");
                iComponentname.Add("Washer outside Diameter");
                iComponentname.Add("Washer Thickness");
                iComponentname.Add("Bearing inside Diameter");
                iComponentname.Add("Bearing outside Diameter");
                iComponentname.Add("Bearing Thickness");
                iComponentname.Add("Oring inside Diameter");
                iComponentname.Add("Oring outside Diameter");
                iComponentname.Add("Pin Diameter");
                iComponentname.Add("Pin Length");
                iComponentname.Add("Bolt Head Contact Diameter");
                iComponentname.Add("Part Name");
                iComponentname.Add("Standard");
                iComponentname.Add("Specification");
                iComponentname.Add("Internal Diameter");
                iComponentname.Add("External Diameter");
                // Routes the Help command, such as F1, to HelpExecuted so it opens this dialog's
                // help page.
                this.CommandBindings.Add( new CommandBinding( ApplicationCommands.Help, HelpExecuted ) );
                this.iTitle = "ToolBox Component Types";
                // The visible title comes from a resource string. iTitle keeps separate fixed
                // text, which is reachable only through Titlename.
                this.Title = App.GetResourceString(ResourceStrings.textTBoxParameterTypes);
                // The same resource text becomes the column header, through
                // componentparameterList.TBoxComponentHeader.
                headerCol = App.GetResourceString(ResourceStrings.textTBoxParameterTypes);
            }
            catch (System.Exception ex)
            {
            }
        }
        private void HelpExecuted( object sender, ExecutedRoutedEventArgs e )
        {
            App.ShowHelp("HIDD_TOOLBOX_CUSTOM_PROPERTY.html");
        }

        /// <summary>
        /// ContainsParameterId - Whether the comma separated id list holds the given id
        /// </summary>
        private static bool ContainsParameterId(string idList, string parameterId)
        {
            if (string.IsNullOrEmpty(idList))
                return false;
            // Each comma-separated part is trimmed and compared exactly. For example, "21, 501"
            // contains "501" but not "50" or "1". A null or empty list has no ids and gives false.
            return idList.Split(',').Any(part => part.Trim() == parameterId);
        }

        /// <summary>
        /// The id is taken from the Text of the first child of the checkbox's StackPanel. That
        /// first child must be a TextBlock holding the id. textCount stops later children from
        /// being read.
        /// </summary>
        private void OnItemChecked(object sender, RoutedEventArgs e)
        {
            CheckBox theItem = sender as CheckBox;
            StackPanel stack = theItem.Content as StackPanel;
            int textCount = 0;
            foreach ( object element in  LogicalTreeHelper.GetChildren( stack ) )
            {
                if (textCount == 0)
                {
                    TextBlock textBlock = element as TextBlock;

                    string tempString = textBlock.Text;

                    // IsChecked is a nullable bool. Only true counts as ticked; false, and null
                    // too, takes the removal path.
                    if (theItem.IsChecked == true)
                    {
                        // Skips duplicates, so ticking "21" when the string is already "21,501"
                        // leaves it unchanged.
                        if (!ContainsParameterId(this.newSelectedStr, tempString))
                        {
                            if (string.IsNullOrEmpty(newSelectedStr))
                            {
                                this.newSelectedStr = tempString;
                            }
                            else
                            {
                                // New ids are appended at the end. Ticking "501" on "21" gives
                                // "21,501".
                                this.newSelectedStr = this.newSelectedStr + "," + tempString;
                            }
                        }
                    }
                    else
                    {
                        if (ContainsParameterId(this.newSelectedStr, tempString))
                        {
                            // If the list is exactly this one id, it is cleared straight away
                            // instead of being split and rebuilt.
                            if (this.newSelectedStr.Equals(tempString))
                            {
                                this.newSelectedStr = "";
                            }
                            else
                            {
                                char delI = ',';
                                int subStringLength = newSelectedStr.Length;
                                string[] ruleParts = newSelectedStr.Split(delI);
                                string newruleString = "";
                                // The string is rebuilt from the entries that do not trim-match
                                // the id, and kept entries keep their original spacing. Unticking
                                // "501" in "21, 501,22" gives "21,22". Any repeats of the id are
                                // dropped too.
                                for (int i = 0; i < ruleParts.Length; i++)
                                {
                                    if (!ruleParts[i].Trim().Equals(tempString))
                                    {
                                        if (string.IsNullOrEmpty(newruleString))
                                        {
                                            newruleString = ruleParts[i];
                                        }
                                        else
                                        {
                                            newruleString = newruleString + "," + ruleParts[i];
                                        }
                                    }
                                }
                                this.newSelectedStr = newruleString;
                            }
                        }
                    }
                    textCount++;
                }
            }
        }
        /// <summary>
        /// Window_Loaded - Loads the window
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_window_loaded)
            {
                DataSet data_set = _the_fastener.ItemDataSet;

                if (componentType == null)
                {
                    componentType = new componentparameterList (iComponentname,headerCol);
                    // Syncs each row's IsSelected with the starting string so the boxes open with
                    // the right ticks. With rowval "501,22", only "Size" and "Bolt Head Size" are
                    // ticked.
                    for (int i = 0; i < (componentType.ToolBoxParameterList).Count; i++)
                    {
                        string parstr =(componentType.ToolBoxParameterList[i]).ParameterId;
                        if (ContainsParameterId(newSelectedStr, parstr))
                        {
                            (componentType.ToolBoxParameterList[i]).IsSelected = true;
                        }
                        else
                        {
                            (componentType.ToolBoxParameterList[i]).IsSelected = false;
                        }
                    }
                }
                // The XAML bindings resolve against this list, for the rows and the header.
                this.DataContext = componentType;
                // Reapplies the list view. Without it, ValueGrid keeps whatever view the XAML gave
                // it.
                setControlStates();
                _window_loaded = true;
            }
        }

        private void DragWindow( object sender, MouseButtonEventArgs e )
        {
            if ( e.ChangedButton == MouseButton.Left )
                DragMove();
        }

        /// <summary>
        /// OnInitWindow - Initializing the window
        /// </summary>
        private void OnInitWindow(object sender, RoutedEventArgs e)
        {
            // The sender is expected to be the ListView. Its selection is cleared so no row starts
            // out highlighted.
            setControlStates();
            ListView theObject = sender as ListView;
            int selectedI = theObject.SelectedIndex;
            theObject.SelectedIndex = -1;
        }

        private void ItemListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListView theObject = sender as ListView;
            int selectedIndex = theObject.SelectedIndex;
            if (selectedIndex > -1)
            {
                // The selected index is used straight into ToolBoxParameterList, so the displayed
                // rows must be in the same order as the list.
                ToolBoxParameterListItem theitem = (this.componentType.ToolBoxParameterList[selectedIndex]);
                iSelectedComponent = theitem.ParameterId;
            }
        }
        private void OnSheetOK(object sender, RoutedEventArgs e)
        {
            // Closes the modal dialog with a true result. The caller should read SelectedComponent
            // only in that case.
            this.DialogResult = true;
            Close();
        }
        public string SelectedComponent
        {
            get
            {
                // Returns the working string as it stands. After Cancel it still holds any edits
                // made before cancelling, so callers must check DialogResult first.
                return this.newSelectedStr;
            }
        }


        private void OnSheetCancel(object sender, RoutedEventArgs e)
        {
            // A false result tells the caller to keep the id string it already had.
            this.DialogResult = false;
            Close();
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
        /// setControlStates - Sets the view of the value list.
        /// </summary>
        private void setControlStates()
        {
            // FindResource throws if no resource with the key "ViewValue" can be found from
            // ValueGrid upward.
            this.ValueGrid.View = ValueGrid.FindResource("ViewValue") as ViewBase;
        }

        /// <summary>
        /// Gets the item of the tbConfigureApp type application
        /// </summary>
        private tbConfigureApp App
        {
            get
            {
                // Null if the running application is not a tbConfigureApp. Every App.* call in
                // this window would then throw.
                return System.Windows.Application.Current as tbConfigureApp;
            }
        }
        /// <summary>
        /// Chooses the cell template for a list item. SelectTemplate returns TextBoxTemplate for
        /// every item, whatever the item or its container.
        /// </summary>
        public class SettingsTemplateSelector : DataTemplateSelector
        {
            public DataTemplate CheckBoxTemplate { get; set; }
            public DataTemplate TextBoxTemplate { get; set; }

            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                FrameworkElement element = container as FrameworkElement;


                return TextBoxTemplate;
            }
        }
    }
    /// <summary>
    /// One row of the list: an id, its display name and a tick state.
    /// </summary>
    public class ToolBoxParameterListItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="no">Parameter id</param>
        /// <param name="name">Name of the parameter</param>
        public ToolBoxParameterListItem(String  no, String name)
        {
            this.ParameterId = no;
            this.ParameterIdName = name;
            this.IsSelected = false;
        }

        /// <summary>
        /// Gets the parameter id
        /// </summary>
        public string ParameterId { get; set; }

        /// <summary>
        /// Gets the parameter name
        /// </summary>
        public string ParameterIdName { get; set; }
        /// <summary>
        /// Window_Loaded sets this from the starting string. OnItemChecked edits newSelectedStr
        /// rather than this flag. The class has no change notification, so setting this after
        /// binding does not update the view.
        /// </summary>
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// This class is the list of ToolBoxParameterListItems that populates the 
    /// list view in the parameter id list window
    /// </summary>
    public class componentparameterList
    {
        /// <summary>
        /// Built once in the constructor. The null check always passes there, because the field
        /// starts out null.
        /// </summary>
        private List<ToolBoxParameterListItem> iParameterType;
        private String iTBoxComponentHeader;
        /// <summary>
        /// componentparameterList - Constructor
        /// </summary>
        public componentparameterList( List<String> componentNames,String header)
        {
            iTBoxComponentHeader = header;
            if (iParameterType == null)
            {
                iParameterType = new List<ToolBoxParameterListItem>();
                // counter walks componentNames in step with the hard-coded ids. Fewer than 26
                // names throws ArgumentOutOfRangeException, and extra names are ignored. Rows
                // appear in this order, not in numeric id order.
                int counter = 0;
                iParameterType.Add(new ToolBoxParameterListItem("501", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("502", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("21", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("22", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("23", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("24", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("25", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("41", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("42", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("43", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("61", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("62", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("63", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("1", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("2", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("3", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("81", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("82", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("121", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("122", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("321", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("313", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("312", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("314", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("601", componentNames[counter++]));
                iParameterType.Add(new ToolBoxParameterListItem("602", componentNames[counter++]));
            }
        }
        /// <summary>
        /// Column header text given to the constructor; the view reads it through the DataContext.
        /// </summary>
        public string TBoxComponentHeader
        {
            get { return this.iTBoxComponentHeader; }
        }
        /// <summary>
        /// Gets the parameter items
        /// </summary>
        public List<ToolBoxParameterListItem> ToolBoxParameterList
        {
            get { return this.iParameterType; }
        }
    }
}
