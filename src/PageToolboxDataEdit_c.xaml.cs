/*
 * Edits a toolbox component's data tables in a WPF window, one tab per table, and writes them back
 * to the component on OK or on a confirmed close. Window_Loaded copies the component's DataSet
 * into iDatabaseTables, normalising and filtering some rows on the way. Grid, header and tab
 * handlers then change those copies through cell edits, picker dialogs and context menus told
 * apart by menu Uid, and they find the table being edited through _selectedtabIndex, which
 * OnSelectionChanged keeps in step with the tab control. Import and export go through Excel
 * interop and progress dialogs, and CheckValidDataTable runs the config, value-list, dependency
 * and empty-value checks before any save. Saving copies tab names into TableName, marks the
 * component source, rebuilds the DataSet with restoreDataTables and re-runs the component's
 * solver.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Win32;

using sldtoolboxdata;
using StandardPropertyType = sldtoolboxdata.StandardPropertyType;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Xml;

namespace ToolboxConfiguration
{
	/// <summary>
	/// Interaction logic for PageToolboxDataEdit.xaml
	/// </summary>
	public partial class PageToolboxDataEdit_c : Window
	{
		// Private data
		private ToolboxItemBase _current_selection;
		private ToolboxItemBase _previous_current_selection;
		private ToolboxItemBase _current_cut_copy_selection;
		private bool _cut_mode;
        private bool _isFastenerGridShowing;
        private bool _regen_rules;
        private bool _regen_table;
        /// <summary>
        /// Guards Window_Loaded so the tab collection is built at most once for this window.
        /// </summary>
        private bool _window_loaded = false;
        private bool _tableChangedOnImport = false;
		private BackgroundWorker _worker_thread;
		private string m_strInput;
		private StandardPropertyType _StdPropType;
		/// <summary>
		/// The component being edited; its ItemDataSet is read when the window loads and is
		/// replaced by restoreDataTables when changes are saved.
		/// </summary>
		private ToolboxFile _the_fastener;
		/// <summary>
		/// Index of the selected tab and, because iDatabaseTables is the tab control's ItemsSource,
		/// also the index into iDatabaseTables that the handlers use to find the table being
		/// edited.
		/// </summary>
		private int _selectedtabIndex;
		/// <summary>
		/// Only stores the component and sets up the window; the tables are not read until
		/// Window_Loaded. If a step in the try throws, the empty catch leaves the later steps
		/// undone and the window still opens.
		/// </summary>
		public PageToolboxDataEdit_c(ToolboxFile theFastener)
		{
			InitializeComponent();

            try
            {
                _the_fastener = theFastener;
                // Making the main window the Owner keeps this window above it and ties minimising
                // and closing to it.
                Owner = App.MainWindow;

                _selectedtabIndex = 0;
                _tableChangedOnImport = false;

                // The Help command (F1 by default) runs HelpExecuted, which opens the help file at
                // a fixed topic.
                CommandBindings.Add(new CommandBinding(ApplicationCommands.Help,HelpExecuted));
            }
            catch (Exception)
            {

            }
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Builds one DataTableEdit per table of the component's DataSet and binds them to the tab
		/// control. Each tab gets its own copy of the table, so edits stay out of the component
		/// until OK or a confirmed close; config and properties are adjusted on the way in, and the
		/// two lists that lock property cells are filled here.
		/// </summary>
		private void Window_Loaded(object sender,RoutedEventArgs e)
		{
			if (!_window_loaded)
			{
				// Holds the upper-cased names of tables that already have a tab, so a second table
				// whose name differs only in case gets no tab.
				HashSet<string> additionalTableOtherthanTable = new HashSet<string>();
				// Get all tables along with its data from the tables

				DataSet databasetables = _the_fastener.ItemDataSet;
				foreach (DataTable table in databasetables.Tables)
				{
					// Created on the first table; a DataSet with no tables leaves iDatabaseTables
					// null.
					if (iDatabaseTables == null)
					{
						iDatabaseTables = new ObservableCollection<DataTableEdit>();
					}
					// Userlib_data and partnumbers are not given tabs here; restoreDataTables
					// copies them back from the component's dataset when saving.
					if (!(table.TableName.Equals("Userlib_data", StringComparison.CurrentCultureIgnoreCase)) &&
						!(table.TableName.Equals("partnumbers", StringComparison.CurrentCultureIgnoreCase)) &&
						(!additionalTableOtherthanTable.Contains(table.TableName.ToUpper()))
						)
					{
						additionalTableOtherthanTable.Add(table.TableName.ToUpper());
						DataTableEdit site = new DataTableEdit();
						// Container to store single table (its name & contents)

						if (table.TableName.Equals("config", StringComparison.CurrentCultureIgnoreCase))
						{
							// Normalises the Grid_Item_Type spelling in the component's own config
							// table, before any copy is made, so the values match the combo box
							// entries; e.g. "hidden" becomes "Hidden", "string_combo" becomes
							// "STRING_COMBO".
							for (int i = 0; i < table.Rows.Count; i++)
							{
								int index = table.Columns.IndexOf("Grid_Item_Type");
								string val = table.Rows[i][index].ToString();
								if (val.ToUpper().Equals("HIDDEN"))
								{
									table.Rows[i][index] = "Hidden";
								}
								
								if (val.ToUpper().Equals("DISABLED"))
								{
									table.Rows[i][index] = "Disabled";
								}
								if (val.ToUpper().Equals("EDIT"))
								{
									table.Rows[i][index] = "Edit";
								}
                                if (val.ToUpper().Equals("STRING_COMBO"))
                                {
                                    table.Rows[i][index] = "STRING_COMBO";
                                }
                                if (val.ToUpper().Equals("STRING_EDIT_COMBO"))
                                {
                                    table.Rows[i][index] = "STRING_EDIT_COMBO";
                                }
                                if (val.ToUpper().Equals("NUMERIC_EDIT_COMBO"))
                                {
                                    table.Rows[i][index] = "NUMERIC_EDIT_COMBO";
                                }
                                if (val.ToUpper().Equals("NUMERIC_COMBO"))
                                {
                                    table.Rows[i][index] = "NUMERIC_COMBO";
                                }
								if (val.ToUpper().Equals("DISABLED_GREYED"))
								{
									table.Rows[i][index] = "DISABLED_GREYED";
								}
                                // A conditional value starting with {$IF$ is reduced to one plain
                                // type: Hidden when the text contains HIDDEN anywhere, otherwise
                                // STRING_COMBO when it contains that; any other conditional value
                                // is left as it is.
                                if (val.ToUpper().StartsWith("{$IF$"))
                                {
                                    if(val.ToUpper().Contains("HIDDEN"))
                                        table.Rows[i][index] = "Hidden";
                                    else if (val.ToUpper().Contains("STRING_COMBO"))
                                        table.Rows[i][index] = "STRING_COMBO";
                                }
							}
						}

						// The properties tab gets a clone without the TBOX_BaseStandard,
						// TBOX_StandardPrefix and TBOX_Version rows, so they cannot be edited;
						// restoreDataTables appends those three rows again from the component's
						// table when saving.
						if (table.TableName.Equals("properties", StringComparison.CurrentCultureIgnoreCase))
						{
							// Clone copies only the schema, so the kept rows are built one by one
							// below.
							DataTable orgtable = table.Clone();
							// now make a copy of the table to store the property values
							for (int i = 0; i < table.Rows.Count; i++)
							{
								DataRow row = table.Rows[i];
								int nameix = table.Columns.IndexOf("name");
								if (!(row.ItemArray[nameix].Equals("TBOX_BaseStandard")) &&
									!(row.ItemArray[nameix].Equals("TBOX_StandardPrefix")) &&
									!(row.ItemArray[nameix].Equals("TBOX_Version")))
								{
									DataRow copyrow = orgtable.NewRow();
									for (int j = 0; j < table.Columns.Count; j++)
									{
										// Only the TBOX_ComponentSource row is changed: its value
										// is upper-cased when it already equals the checked
										// literal ignoring case; every other cell, and every other
										// row, is copied as it is.
										if (row.ItemArray[nameix].Equals("TBOX_ComponentSource"))
										{
											int ix = table.Columns.IndexOf("value");
											if (row.ItemArray[ix].ToString().ToUpper().Equals("SOLIDWORKS"))
											{
												if (j == ix)
													copyrow[j] = row[j].ToString().ToUpper();
												else
													copyrow[j] = row[j];
											}
											else
												copyrow[j] = row[j];
										}
										else
											copyrow[j] = row[j];
									}
									orgtable.Rows.Add(copyrow);
								}
							}
                            site.DatabaseTables = orgtable;
						}
						else
                        {
                            // Reads TBOX_ComponentSource from the component's properties table to
                            // decide how config is copied; IsUserPart stays empty when that row is
                            // absent.
                            DataTable temptable = _the_fastener.ItemDataSet.Tables["properties"];
                            string IsUserPart = "";
                            for (int i = 0; i < temptable.Rows.Count; i++)
                            {
                                DataRow row = temptable.Rows[i];
                                int nameix = temptable.Columns.IndexOf("name");
                                if (row.ItemArray[nameix].Equals("TBOX_ComponentSource"))
                                {
                                    int valueix = temptable.Columns.IndexOf("value");
                                    IsUserPart = row.ItemArray[valueix] as string;
                                    break;
                                }
                            }
                            // For a component whose source is UserAddedWithoutData, config is
                            // rebuilt instead of copied: row 1 gets fixed defaults with a Hidden
                            // type and Controller true, row 998 is copied cell by cell, row 999
                            // becomes the "Configuration Name" edit row, and a row with any other
                            // number is added with no values set.
                            if (table.TableName.Equals("config", StringComparison.CurrentCultureIgnoreCase) &&
                                IsUserPart.Equals("UserAddedWithoutData"))
                            {
                                try
                                {
                                    DataTable newtable = table.Clone();
                                    for (int i = 0; i < table.Rows.Count; i++)
                                    {
                                        DataRow row = table.Rows[i];
                                        // Grid_Item_Number is read from the first column with an
                                        // int cast; if a cast or column name fails, the empty
                                        // catch leaves site.DatabaseTables unset for this tab.
                                        int Grid_Item_Number = (int)row.ItemArray[0];
                                        DataRow newrow = newtable.NewRow();

                                        DataRow orgRow = table.Rows[i];
                                        if (Grid_Item_Number == 1)
                                        {
                                            newrow["Grid_Item_Number"] = 1;
                                            newrow["Grid_Item_Name"] = "";
                                            newrow["Grid_Item_Type"] = "Hidden";
                                            newrow["controller"] = true;
                                            newrow["NoUnitConversion"] = false;
                                            newrow["AltDataSource"] = "";
                                            newrow["ValueList"] = ""; 

                                        }

                                        else if (Grid_Item_Number == 998)
                                        {
                                            for (int k = 0; k < table.Columns.Count; k++)
                                            {
                                                newrow[k] = orgRow[k];
                                            }
                                        }
                                        else if (Grid_Item_Number == 999)
                                        {
                                            newrow["Grid_Item_Number"] = 999;
                                            newrow["Grid_Item_Name"] = "Configuration Name";
                                            newrow["Grid_Item_Type"] = "Edit";
                                            newrow["NoUnitConversion"] = false;
                                            newrow["AltDataSource"] = "";
                                            newrow["ValueList"] = "";
                                            newrow["ParameterID"] = "999";

                                        }

                                        newtable.Rows.Add(newrow);
                                    }

                                    site.DatabaseTables = newtable;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {
                                // Every other table is a Copy, rows included, so edits do not
                                // touch the component's DataSet until saved.
                                site.DatabaseTables = table.Copy();
                            }
						}
						// Header text starts out as the table name; renaming a tab changes only
						// the header until resetTableNames copies it into TableName on save.
						site.DataTableHeaderText = table.TableName;
						site.datatext = table.TableName;
						iDatabaseTables.Add(site);
					}
				}

				// The collection is both the tab source and the window's DataContext, so bindings
				// in the window resolve against the list of tables.
				_myTabControl.ItemsSource = iDatabaseTables;
				this.DataContext = iDatabaseTables;
				// Both branches select the first tab; with no tabs nothing is selected.
				if (_myTabControl.Items.Count > 1)
				{
					_myTabControl.SelectedIndex = 0;
				}
				else if (_myTabControl.Items.Count == 1)
				{
					_myTabControl.SelectedIndex = 0;
				}

				// Built-in property names whose name cell cannot be edited; dataGrid_BeingingEdit
				// cancels edits of the name column for these rows, so user-added properties keep
				// editable names.
				if (staticPropertyTableItems == null)
				{
					staticPropertyTableItems = new List<string>();
					staticPropertyTableItems.Add("TBOX_Title");
					staticPropertyTableItems.Add("TBOX_PartNumberID");
					staticPropertyTableItems.Add("TBOX_Enabled");
					staticPropertyTableItems.Add("TBOX_BaseStandard");
					staticPropertyTableItems.Add("TBOX_StandardPrefix");
					staticPropertyTableItems.Add("TBOX_ComponentType");
					staticPropertyTableItems.Add("TBOX_Version");
					staticPropertyTableItems.Add("TBOX_IsUserPart");
					staticPropertyTableItems.Add("TBOX_IsSmartFastener");
					staticPropertyTableItems.Add("TBOX_IsStackComponent");
					staticPropertyTableItems.Add("TBOX_Obsolete");
                    staticPropertyTableItems.Add("TBOX_Unit");
                    staticPropertyTableItems.Add("IsToolboxPart");
                    staticPropertyTableItems.Add("TBOX_Standard");
                    staticPropertyTableItems.Add("TBOX_ComponentSource");
                    staticPropertyTableItems.Add("TBOX_ApplySpecialLengthUI");
                    staticPropertyTableItems.Add("TBOX_CustomConfigName");
                    staticPropertyTableItems.Add("TBOX_CustomDesignation");
				}
                // Properties whose value cell cannot be typed into; dataGrid_BeingingEdit cancels
                // value edits for these rows.
                if (nonEditablePropertyItems == null)
                {
                    nonEditablePropertyItems = new List<string>();
                    nonEditablePropertyItems.Add("TBOX_PartNumberID");
                    nonEditablePropertyItems.Add("TBOX_Enabled");
                    nonEditablePropertyItems.Add("TBOX_Version");
                    nonEditablePropertyItems.Add("TBOX_IsUserPart");
                    nonEditablePropertyItems.Add("TBOX_Obsolete");
                    nonEditablePropertyItems.Add("IsToolboxPart");
                    nonEditablePropertyItems.Add("TBOX_ComponentSource");
                    nonEditablePropertyItems.Add("TBOX_CustomConfigName");
                    nonEditablePropertyItems.Add("TBOX_CustomDesignation");
                }
				_window_loaded = true;
			}
		}

		/// <summary>
		/// Declared here under the same name as the window's layout width, so inside this class the
		/// name yields the primary screen's width instead.
		/// </summary>
		private double ActualWidth
		{
			get
			{
				double screenWidth = SystemParameters.PrimaryScreenWidth;
				return screenWidth;
			}
		}

		/// <summary>
		/// Returns the Height property as set, not the rendered height.
		/// </summary>
		public double RealHeight1
		{
			get
			{
				double screenHeight = this.Height;
				return screenHeight;

			}
		}

        /// <summary>
        /// Height less a fixed 110 units; e.g. a window 800 high gives 690.
        /// </summary>
        public double RealHeight
        {
            get
            {
                double screenHeight = this.Height - 110;
                return screenHeight;
            }
        }
        
        /// <summary>
        /// Runs for each column the DataGrid generates from its table and adjusts it by header
        /// name. The table is taken to be the selected tab's, through _selectedtabIndex, so columns
        /// are expected to be generated while their tab is selected; config gets check boxes, a
        /// type combo box and validation rules, other tables get an enabled check box.
        /// </summary>
        private void dataGrid1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
			DataGrid dataGrid = sender as DataGrid;
			if (dataGrid == null)
				return;
			string s = e.Column.Header as string;

			// Helper columns named sort_<name> are hidden on every table;
			// MyTabeHeaderCliclEvent_loaded renames them together with their partner column.
			if ((!string.IsNullOrEmpty(s) && s.StartsWith("sort_")))
			{
				e.Column.Visibility = Visibility.Hidden;
			}

			// On config, editable check-box columns (Boolean columns) are hidden; NoUnitConversion
			// still shows because its column object is replaced below, and the new column has
			// default visibility.
			if ((e.Column is DataGridCheckBoxColumn) && !e.Column.IsReadOnly)
			{
				if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
					e.Column.Visibility = Visibility.Hidden;
			}

			// The header is used without a null check from here on, so every generated header is
			// expected to be a string.
			if (s.Equals("Controller"))
			{
				if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
					e.Column.Visibility = Visibility.Hidden;
			}

			// On config, NoUnitConversion is rebuilt as a template column holding a centred check
			// box. With no editing template the check box itself is the editor, and
			// UpdateSourceTrigger.PropertyChanged writes each click straight into the row.
			if (s.Equals("NoUnitConversion"))
			{
				if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
				{
					FrameworkElementFactory box_factory = new FrameworkElementFactory(typeof(System.Windows.Controls.CheckBox));
					box_factory.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);
					box_factory.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);

					box_factory.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
						new Binding(e.PropertyName) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
					box_factory.SetValue(System.Windows.Controls.Primitives.ToggleButton.IsThreeStateProperty,
						false);
					// IsTabStop false keeps Tab moving from cell to cell instead of stopping on
					// each check box.
					box_factory.SetValue(Control.IsTabStopProperty,
						false);

					e.Column = new DataGridTemplateColumn
					{
						Header = e.Column.Header,

						CellTemplate = new DataTemplate { VisualTree = box_factory },
						SortMemberPath = e.Column.SortMemberPath
					};
				}
			}
			// On every table but config, the enabled column gets the same centred check-box
			// template.
			if (s.Equals("enabled"))
			{
				if (!iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
				{
					FrameworkElementFactory box_factory = new FrameworkElementFactory(typeof(System.Windows.Controls.CheckBox));
					box_factory.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);
					box_factory.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);

					box_factory.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
						new Binding(e.PropertyName) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
					box_factory.SetValue(System.Windows.Controls.Primitives.ToggleButton.IsThreeStateProperty,
						false);
					box_factory.SetValue(Control.IsTabStopProperty,
						false);

					e.Column = new DataGridTemplateColumn
					{
						Header = e.Column.Header,

						CellTemplate = new DataTemplate { VisualTree = box_factory },
						SortMemberPath = e.Column.SortMemberPath
					};

					// The Click handler is added to the factory, so every check box created from
					// the template gets it.
					box_factory.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent,
							new System.Windows.RoutedEventHandler(this.DTenabledCol_Checked));
				}
			}

			// On config, Grid_Item_Type is rebuilt as a non-editable combo box used for both
			// display and editing, so the type can only be picked from the list.
			if (s.Equals("Grid_Item_Type"))
			{
				if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
				{
				   FrameworkElementFactory box_factory = new FrameworkElementFactory(typeof(System.Windows.Controls.ComboBox));
					box_factory.SetValue(System.Windows.Controls.ComboBox.HorizontalAlignmentProperty,
						System.Windows.HorizontalAlignment.Stretch);
					box_factory.SetValue(System.Windows.Controls.ComboBox.VerticalAlignmentProperty, VerticalAlignment.Center);
					double boxheight = 21;
					box_factory.SetValue(HeightProperty, boxheight);

					// The list is created once and shared by every type combo in every config
					// grid; its eight entries use the same spellings that Window_Loaded and
					// checkConfigTable normalise to.
					if (configItemTypeSource == null)
					{
						configItemTypeSource = new ObservableCollection<string>();
						configItemTypeSource.Add("STRING_COMBO");
						configItemTypeSource.Add("NUMERIC_COMBO");
						configItemTypeSource.Add("Hidden");
						configItemTypeSource.Add("Disabled");
						configItemTypeSource.Add("Edit");
                        configItemTypeSource.Add("STRING_EDIT_COMBO");
                        configItemTypeSource.Add("NUMERIC_EDIT_COMBO");
                        configItemTypeSource.Add("DISABLED_GREYED");
					}
					box_factory.SetValue(ItemsControl.ItemsSourceProperty, configItemTypeSource);
					// A two-way SelectedValue binding writes the picked type back into the row;
					// DTconfigItem_Type_Changed also writes it through the table.
					var binding = new Binding(e.PropertyName);
					binding.Mode = BindingMode.TwoWay;
					box_factory.SetValue(Selector.SelectedValueProperty, binding);
					box_factory.AddHandler(Selector.SelectionChangedEvent,
							new SelectionChangedEventHandler(this.DTconfigItem_Type_Changed));
					// Not editable, so a value outside the list cannot be typed in.
					box_factory.SetValue(ComboBox.IsEditableProperty, false);

					DataGridTemplateColumn cmbColumn = new DataGridTemplateColumn();
					cmbColumn.Header = e.Column.Header;
					// create DataTemplate for combo box
					DataTemplate cmbDataTemplate = new DataTemplate();
					// set graph to DataTemplate
					cmbDataTemplate.VisualTree = box_factory;
					// set sort path to DataTemplate column
					cmbColumn.SortMemberPath = e.Column.SortMemberPath;
					// set control template to cell
					cmbColumn.CellTemplate = cmbDataTemplate;
					// set DataTemplate when cell changes to edit mode
					// if you set CellTemplate and not CellEditingTemplate instead of combo box
					// you will have other control displayed
					cmbColumn.CellEditingTemplate = cmbDataTemplate;
					// Assigning e.Column makes the grid use the combo column in place of the
					// generated text column.
					e.Column = cmbColumn;

				}
			}

			// Validation rules are attached only to generated text columns on config; each rule
			// object receives the selected config table when the column is generated.
			if (e.Column is DataGridTextColumn)
			{
				if (s.Equals("Grid_Item_Number"))
				{
					if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
					{

						DataGridTextColumn txtColumn = e.Column as DataGridTextColumn;
						if (txtColumn != null)
						{
							if (txtColumn.Binding == null)
							{
								var binding = new Binding(e.PropertyName);
								binding.ValidatesOnDataErrors = true;
								binding.ValidationRules.Add(new ConfigItemNumberValidationRule(iDatabaseTables[_selectedtabIndex].DatabaseTables));
								binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
								txtColumn.Binding = binding;
							}
							else
							{
								var b = txtColumn.Binding as Binding;
								b.ValidatesOnDataErrors = true;
								b.ValidationRules.Add(new ConfigItemNumberValidationRule(iDatabaseTables[_selectedtabIndex].DatabaseTables));
							}
						}
					}
				}

				if (s.Equals("Grid_Item_Name"))
				{
					if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
					{

						DataGridTextColumn txtColumn = e.Column as DataGridTextColumn;
						if (txtColumn != null)
						{
							if (txtColumn.Binding == null)
							{
								var binding = new Binding(e.PropertyName);
								binding.ValidatesOnDataErrors = true;
								binding.ValidationRules.Add(new ConfigItemNameValidationRule(iDatabaseTables[_selectedtabIndex].DatabaseTables));
								binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
								txtColumn.Binding = binding;
							}
							else
							{
								var b = txtColumn.Binding as Binding;
								b.ValidatesOnDataErrors = true;
								b.ValidationRules.Add(new ConfigItemNameValidationRule(iDatabaseTables[_selectedtabIndex].DatabaseTables));
							}
						}
					}
				}

				if ((e.Column is DataGridTextColumn))
				{
                    // ValueList and RelationField both get a ConfigValueListValidationRule, which
                    // takes no table.
                    if (s.Equals("ValueList") || s.Equals("RelationField"))
					{
						if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
						{

							DataGridTextColumn txtColumn = e.Column as DataGridTextColumn;
							if (txtColumn != null)
							{
								if (txtColumn.Binding == null)
								{
									var binding = new Binding(e.PropertyName);
									binding.ValidatesOnDataErrors = true;
									binding.ValidationRules.Add(new ConfigValueListValidationRule());
									binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
									txtColumn.Binding = binding;
								}
								else
								{
									var b = txtColumn.Binding as Binding;
									b.ValidatesOnDataErrors = true;
									b.ValidationRules.Add(new ConfigValueListValidationRule());
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the type picked in a Grid_Item_Type combo into the config table. It climbs the
		/// visual tree from the combo to its cell and row; the edited row's second column
		/// (Grid_Item_Name) then decides the path: a DBNull name writes nothing, an empty name
		/// writes by grid index, and a named row with a number is matched against the table by
		/// Grid_Item_Number.
		/// </summary>
		private void DTconfigItem_Type_Changed(object sender, SelectionChangedEventArgs e)
		{
            
            DependencyObject parent = (DependencyObject)e.OriginalSource;

            // iteratively traverse the visual tree
            while ((parent != null) &&
                  !(parent is System.Windows.Controls.DataGridCell) &&
                  !(parent is DataGridColumnHeader) &&
                  !(parent is DataGridRowHeader))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            if (parent is DataGridCell)
            {
                DataGridCell cell = parent as DataGridCell;
                while ((parent != null) && !(parent is DataGridRow))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
				DataGridRow row = parent as DataGridRow;
				int selRow = FindRowIndex(row);
				DataTable seltable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
				ComboBox cmb = sender as ComboBox;
				string sel = cmb.SelectedItem as string;
				if (!string.IsNullOrEmpty(sel))
				{
					int ncol = seltable.Columns.IndexOf("Grid_Item_Type");
					// An index at or past the row count is the grid's new-item placeholder row,
					// which has no table row to write to.
					if (selRow >= seltable.Rows.Count)
						return;
					foreach (object x in e.AddedItems)
					{
						if (selRow <= seltable.Rows.Count)
						{
							DataRowView dataRowView = row.DataContext as DataRowView;

							if (dataRowView != null)
							{
								DataRow dataRow = dataRowView.Row;

								for (int i = 0; i < seltable.Rows.Count; i++)
								{
									Type rrtype = dataRow.ItemArray[1].GetType();
									if (!rrtype.Name.Equals("DBNull"))
									{
										if (!string.IsNullOrEmpty((string)dataRow.ItemArray[1]))
										{
											if (!dataRow.ItemArray[0].GetType().Name.Equals("DBNull"))
											{
												string val = dataRow.ItemArray[0].ToString();
												// The edited row's number is compared with each
												// table row's number until one matches; e.g. an
												// edited row numbered 20 sets the type on the table
												// row whose first cell converts to 20, and the loop
												// stops there.
												int val1 = System.Convert.ToInt32(val);
												Type rtype = seltable.Rows[i][1].GetType();
												if (!rtype.Name.Equals("DBNull"))
												{
													if (!string.IsNullOrEmpty((string)seltable.Rows[i][1]))
													{
														int val2 = System.Convert.ToInt32(seltable.Rows[i][0]);
														if (val1 == val2)
														{
															seltable.Rows[i][ncol] = sel;
															break;
														}
													}
												}
											}
											else
											{
												seltable.Rows[selRow][ncol] = sel;
											}
										}
										else
										{
											seltable.Rows[selRow][ncol] = sel;
										}
									}
								}
							}
						}
					}
				}
			}
			// Handled stops SelectionChanged from bubbling up to the tab control, where
			// OnSelectionChanged would see it.
			e.Handled = true;
		}

		private void DTenabledCol_Checked(object sender, RoutedEventArgs e)
		{

		}

		/// <summary>
		/// Keeps at most one Controller box checked in config: checking a row clears Controller on
		/// every other row, and unchecking the last checked row checks row 0 again. Checking the
		/// placeholder row unchecks the box, and a row whose first cell is empty is set back to
		/// false.
		/// </summary>
		private void DTconfigControler_Checked(object sender, RoutedEventArgs e)
		{
			DependencyObject parent = (DependencyObject)e.OriginalSource;

			// iteratively traverse the visual tree
			while ((parent != null) &&
				  !(parent is System.Windows.Controls.DataGridCell) &&
				  !(parent is DataGridColumnHeader) &&
				  !(parent is DataGridRowHeader))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}
			if (parent is DataGridCell)
			{
				DataGridCell cell = parent as DataGridCell;
				while ((parent != null) && !(parent is DataGridRow))
				{
					parent = VisualTreeHelper.GetParent(parent);
				}
				DataGridRow row = parent as DataGridRow;
				int selRow = FindRowIndex(row);
				DataTable seltable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
				CheckBox checkbox = sender as CheckBox;
				if (checkbox.IsChecked == true)
				{
					int ncol = seltable.Columns.IndexOf("Controller");
					if (selRow >= seltable.Rows.Count)
					{
						checkbox.IsChecked = false;
						return;
					}

					// A row with no Grid_Item_Number cannot be the controller.
					if (string.IsNullOrEmpty(seltable.Rows[selRow][0].ToString()))
					{
						seltable.Rows[selRow][ncol] = false;
						return;
					}
					for (int i = 0; i < seltable.Rows.Count; i++)
					{
						if (selRow != i)
						{
							seltable.Rows[i][ncol] = false;
						}
					}
				}
				else
				{
					int ncol = seltable.Columns.IndexOf("Controller");
					bool sel = false;
					for (int i = 0; i < seltable.Rows.Count; i++)
					{
						// The cast expects each Controller cell to hold a Boolean.
						if ((bool)seltable.Rows[i][ncol] == true)
						{
							sel = true;
							break;
						}
					}
					// When no row is left checked, the first row becomes the controller again.
					if (!sel)
					{
						seltable.Rows[0][ncol] = true;
					}
				}
			}
		}

		/// <summary>
		/// Decides whether a cell may enter edit mode, and for some cells runs a picker dialog
		/// instead. Setting e.Cancel keeps the cell in display mode, while a dialog's result is
		/// written straight into the table. Rules depend on the selected tab's header: config
		/// routes ParameterID to a picker and locks the first row's number; properties locks rows
		/// by name and routes several values to pickers.
		/// </summary>
		private void dataGrid_BeingingEdit(object sender, DataGridBeginningEditEventArgs e)
		{
			DataGridRow row = e.Row;
			string col = e.Column.Header as string;
			if (row != null)
			{
				if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
				{
					DataTable seltable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
					// ParameterID is never typed in: the picker shows the current value, OK writes
					// the picked value, and the edit is cancelled either way.
					if (col.Equals("ParameterID"))
					{
						int rIndex = FindRowIndex(row);
						DataRow selrow = seltable.Rows[rIndex];
						string curentVal = selrow[col].ToString();

						ToolBoxParameterIdList_c dia = new ToolBoxParameterIdList_c(_the_fastener, curentVal);
						
						if (dia.ShowDialog() == true)
						{
							string res = dia.SelectedComponent;

							DataTable dttable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
							dttable.Rows[rIndex]["ParameterID"] = res;
						}
						e.Cancel = true;
					}
				}
				if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("properties"))
				{
					int rIndex = FindRowIndex(row);
					DataRowView dataRowView = row.DataContext as DataRowView;

					if (dataRowView != null)
					{
						DataRow dataRow = dataRowView.Row;

						// TBOX_Obsolete is never edited here.
						if (dataRow.ItemArray[0].ToString().Equals("TBOX_Obsolete"))
						{
							e.Cancel = true;
						}
						
						// TBOX_IsUserPart can be edited only while its value is true; a value that
						// is not a Boolean makes the cast throw, the empty catch swallows it, and
						// the edit goes ahead.
						if (dataRow.ItemArray[0].ToString().Equals("TBOX_IsUserPart"))
						{
							try
							{
								bool result = (bool)dataRow.ItemArray[1];
								if (!result)
								{
									e.Cancel = true;
								}
							}
							catch
							{

							}
						}
						// The three Boolean-like properties use the same dialog, each passing its
						// own number (1, 2 or 3); the dialog's SelectedItems text becomes the
						// value.
						if (dataRow.ItemArray[0].ToString().Equals("TBOX_IsSmartFastener"))
						{
							toolboxBoolPropertyList_c dia = new toolboxBoolPropertyList_c(1);
							if (dia.ShowDialog() == true)
							{
								string res = dia.SelectedItems;

								DataTable dttable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
								// The value is written by finding the row with the matching name,
								// not through the grid index.
								for (int i = 0; i < dttable.Rows.Count; i++)
								{
									int NameIndex = dttable.Columns.IndexOf("name");
									int ValueIndex = dttable.Columns.IndexOf("value");

									if (dttable.Rows[i][NameIndex].Equals("TBOX_IsSmartFastener"))
									{
										dttable.Rows[i][ValueIndex] = res;
										break;
									}
								}
							}
							e.Cancel = true;
						}
						if (dataRow.ItemArray[0].ToString().Equals("TBOX_IsStackComponent"))
						{
							toolboxBoolPropertyList_c dia = new toolboxBoolPropertyList_c(2);
							if (dia.ShowDialog() == true)
							{
								string res = dia.SelectedItems;

								DataTable dttable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
								for (int i = 0; i < dttable.Rows.Count; i++)
								{
									int NameIndex = dttable.Columns.IndexOf("name");
									int ValueIndex = dttable.Columns.IndexOf("value");

									if (dttable.Rows[i][NameIndex].Equals("TBOX_IsStackComponent"))
									{
										dttable.Rows[i][ValueIndex] = res;
										break;
									}
								}
							}
							e.Cancel = true;
						}
                        if (dataRow.ItemArray[0].ToString().Equals("TBOX_ApplySpecialLengthUI"))
                        {
                            toolboxBoolPropertyList_c dia = new toolboxBoolPropertyList_c(3);
                            if (dia.ShowDialog() == true)
                            {
                                string res = dia.SelectedItems;

                                DataTable dttable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
                                for (int i = 0; i < dttable.Rows.Count; i++)
                                {
                                    int NameIndex = dttable.Columns.IndexOf("name");
                                    int ValueIndex = dttable.Columns.IndexOf("value");

                                    if (dttable.Rows[i][NameIndex].Equals("TBOX_ApplySpecialLengthUI"))
                                    {
                                        dttable.Rows[i][ValueIndex] = res;
                                        break;
                                    }
                                }
                            }
                            e.Cancel = true;
                            // Returns at once, so the name and value lock checks further down do
                            // not run for this row; its edit is already cancelled.
                            return;
                        }
                        // TBOX_Unit is chosen from a unit dialog rather than typed.
                        if (dataRow.ItemArray[0].ToString().Equals("TBOX_Unit"))
                        {
                            ToolBoxPartUnitList_c dia = new ToolBoxPartUnitList_c();
                            if (dia.ShowDialog() == true)
                            {
                                string res = dia.SelectedItems;

                                DataTable dttable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
                                for (int i = 0; i < dttable.Rows.Count; i++)
                                {
                                    int NameIndex = dttable.Columns.IndexOf("name");
                                    int ValueIndex = dttable.Columns.IndexOf("value");

                                    if (dttable.Rows[i][NameIndex].Equals("TBOX_Unit"))
                                    {
                                        dttable.Rows[i][ValueIndex] = res;
                                        break;
                                    }
                                }
                            }
                            e.Cancel = true;
                        }
						// TBOX_ComponentType is chosen from the fixed list of component type names
						// below; OK writes the chosen name as the value.
						if (dataRow.ItemArray[0].ToString().Equals("TBOX_ComponentType"))
						{
                            List<string> componenttype = new List<string>();
                            componenttype.Add("Bolt");
                            componenttype.Add("CountersunkBolt");
                            componenttype.Add("Nut");
                            componenttype.Add("Washer");
                            componenttype.Add("Bearing");
                            componenttype.Add("Oring");
                            componenttype.Add("RetainingRing");
                            componenttype.Add("Pin");
                            componenttype.Add("JigBushing");
                            componenttype.Add("PowerTransmission");
                            componenttype.Add("Seal");
                            componenttype.Add("RivetStud");
                            componenttype.Add("PemNut");
                            componenttype.Add("PemStandoff");
                            componenttype.Add("PemStud");
                            componenttype.Add("Key");
                            componenttype.Add("StructuralSteel");
                            componenttype.Add("Other");

                            ToolBoxComponentTypeList_c dia = new ToolBoxComponentTypeList_c(_the_fastener, componenttype);

							if (dia.ShowDialog() == true)
							{
								string res = dia.SelectedComponent;

								DataTable dttable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
								for (int i = 0; i < dttable.Rows.Count; i++)
								{
									int NameIndex = dttable.Columns.IndexOf("name");
									int ValueIndex = dttable.Columns.IndexOf("value");

									if (dttable.Rows[i][NameIndex].Equals("TBOX_ComponentType"))
									{
										dttable.Rows[i][ValueIndex] = res;
										break;
									}
								}
							}
							e.Cancel = true;
						}
						if (dataRow.ItemArray[0].ToString().Equals("TBOX_Version"))
						{
							e.Cancel = true;
						}
						if (dataRow.ItemArray[0].ToString().Equals("TBOX_PartNumberID"))
						{
							e.Cancel = true;
						}
                        if (dataRow.ItemArray[0].ToString().Equals("TBOX_ComponentSource"))
                        {
                            e.Cancel = true;
                        }
                        if (dataRow.ItemArray[0].ToString().Equals("TBOX_CustomConfigName"))
                        {
                            e.Cancel = true;
                        }
                        if (dataRow.ItemArray[0].ToString().Equals("TBOX_CustomDesignation"))
                        {
                            e.Cancel = true;
                        }
					}
				}

				if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("properties"))
				{
					// The name cell is locked for built-in properties listed in
					// staticPropertyTableItems.
					if (col == "name")
					{
						DataRowView dataRowView = row.DataContext as DataRowView;
						if (dataRowView != null)
						{
							DataRow dataRow = dataRowView.Row;
							if (staticPropertyTableItems.Contains(dataRow.ItemArray[0].ToString()))
							{
								e.Cancel = true;
							}
						}
					}
					else if (col == "value")
					{
						// The value cell is locked for properties in nonEditablePropertyItems,
						// which also covers rows whose values are set only through dialogs above.
						DataRowView dataRowView = row.DataContext as DataRowView;
						if (dataRowView != null)
						{
							DataRow dataRow = dataRowView.Row;
                            if (nonEditablePropertyItems.Contains(dataRow.ItemArray[0].ToString()))
                            {
                                e.Cancel = true;
                            }
						}
					}
				}

                if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
                {
                    // disable grid item number 1 from editing
                    if (col == "Grid_Item_Number")
                    {
                        // The lock is by grid position, so whatever row shows first cannot have
                        // its number edited.
                        int rIndex = FindRowIndex(row);
                        if (rIndex == 0)
                        {
                            e.Cancel = true;
                        }
                    }
                }
			}
		}

		/// <summary>
		/// Filters the Delete key before the DataGrid removes the selected rows; setting Handled
		/// stops the grid's own delete. Properties rows are never deleted this way; config keeps
		/// its first row and the rows numbered 1, 998 and 999; a data table is never left without
		/// rows.
		/// </summary>
		private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Delete)
			{
				DataGrid dataGrid = sender as DataGrid;
				DataRowView dataRowView = dataGrid.SelectedItem as DataRowView;
				if (dataRowView == null)
				{
					dataRowView = dataGrid.CurrentItem as DataRowView;
				}
				if (dataRowView != null)
				{
					// SelectedIndex is the first selected item, so on config a selection starting
					// at the first row blocks the delete.
					int selRow = dataGrid.SelectedIndex;
					DataRow dataRow = dataRowView.Row;
					if (dataRow.Table.TableName.Equals("properties"))
					{
						e.Handled = true;
						return;
					}
					else if (dataRow.Table.TableName.Equals("config"))
					{
						if (selRow == 0)
						{
							e.Handled = true;
							return;
						}

						// The int cast expects Grid_Item_Number to hold Int32 values.
						int Grid_Item_Number = (int)dataRow.ItemArray[0];
                        if (Grid_Item_Number == 999 || (Grid_Item_Number == 998) || (Grid_Item_Number == 1))
						{
							e.Handled = true;
							return;
						}
						
					}
				}
				// Every selected row is checked: a single properties row or protected config row
				// in the selection blocks the whole delete.
				if (dataGrid.SelectedItems.Count >= 1)
				{

					bool haseditedRow = false;
					for (int i = 0; i < dataGrid.SelectedItems.Count; i++)
					{
						DataRowView selrowView = dataGrid.SelectedItems[i] as DataRowView;
						if (selrowView != null)
						{
							DataRow selrow = selrowView.Row;
							if (selrow.Table.TableName.Equals("properties"))
							{
								haseditedRow = true;
								break;
							}
							else if (selrow.Table.TableName.Equals("config"))
							{
								int Grid_Item_Number = (int)selrow["Grid_Item_Number"];
								if (Grid_Item_Number == 1 || (Grid_Item_Number == 998) || (Grid_Item_Number == 999))
								{
									haseditedRow = true;
									break;
								}
							}
						}
					}
					if (haseditedRow)
					{
						e.Handled = true;
						return;
					}
					if (dataRowView != null)
					{
						DataRow dataRow = dataRowView.Row;
						// Counts rows still shown; rows in Deleted state stay in Rows until
						// changes are accepted, but the grid does not list them.
						int displayedtotalrow = 0;
						for (int i = 0; i < dataRow.Table.Rows.Count; i++)
						{
							if (dataRow.Table.Rows[i].RowState != DataRowState.Deleted)
							{
								displayedtotalrow++;
							}
						}
						// When the selection covers every shown row of a data table, only the row
						// at SelectedIndex is removed and a blank row is appended (enabled true
						// when that column exists), and the key is handled. Example: 3 rows, all
						// selected, SelectedIndex 0: row 0 goes, a blank row is added, 3 rows
						// remain.
						if (dataGrid.SelectedItems.Count == displayedtotalrow)
						{
							if (!dataRow.Table.TableName.Equals("properties") &&
								!dataRow.Table.TableName.Equals("config"))
							{
								DataTable seltable = dataRow.Table;

								int cellRow = dataGrid.SelectedIndex;

								if (cellRow < seltable.Rows.Count)
								{
									seltable.Rows.RemoveAt(cellRow);
								}
								DataRow row = seltable.NewRow();
								if (seltable.Columns.Contains("enabled"))
									row["enabled"] = true;
								seltable.Rows.Add(row);


								e.Handled = true;
							}
						}
					}
				}

			}
		}

        private void DataGrid_MouseRightDoucbleClick(object sender, MouseButtonEventArgs e)
        {
        }

		/// <summary>
		/// Commits a pending cell edit when keyboard focus leaves the grid, so typed text reaches
		/// the table even when the user clicks elsewhere in the window; a half-added new row is
		/// cancelled instead.
		/// </summary>
		protected void OnPreviewLostKeyboardFocus(object sender,
			KeyboardFocusChangedEventArgs e)
		{
			DataGrid grid = sender as DataGrid;
			if (grid != null)
			{
				// if moves within its child controls, do not commit the edit
				if (grid.IsAncestorOf(e.NewFocus as DependencyObject))
					return;

				// special case: click on context menu of the grid
				DependencyObject focusedControl = e.NewFocus as DependencyObject;
				if (focusedControl != null)
				{
					ContextMenu menu = e.NewFocus as ContextMenu;
					if (menu != null)
					{
						DependencyObject target = menu.PlacementTarget;
						// The context menu lives in its own popup, so IsAncestorOf above cannot
						// see it; its PlacementTarget links it back to the grid.
						if (grid.IsAncestorOf(target))
							return;
					}
				}
                // The grid's ItemCollection implements IEditableCollectionView, which tells
                // whether an item is being edited or added.
                System.ComponentModel.IEditableCollectionView items;
                items = grid.Items;
                if (items.IsEditingItem)
				{
					grid.CommitEdit();
				}
                else if (items.IsAddingNew)
				{
					items.CancelNew();
				}
			}
		}

		/// <summary>
		/// Marks Escape handled so handlers further along the route do not act on it.
		/// </summary>
		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
				e.Handled = true;
		}

		/// <summary>
		/// When focus leaves a cell of the grid's last row, marks the event handled. The outer loop
		/// runs at most once, because the inner loop moves parent up to the row, which is not a
		/// cell.
		/// </summary>
		private void dataGrid_lostKBFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			DataGrid grid = sender as DataGrid;
			if (grid != null)
			{
				DependencyObject parent = (DependencyObject)e.OriginalSource;

				while ((parent != null) && (parent is DataGridCell))
				{
					if (parent is DataGridCell)
					{
						while ((parent != null) && !(parent is DataGridRow))
						{
							parent = VisualTreeHelper.GetParent(parent);
						}
						DataGridRow row = parent as DataGridRow;
						int selRow = FindRowIndex(row);
						if (selRow == grid.Items.Count - 1)
						{
							e.Handled = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// A left-button drag moves the window; a maximised window is first restored to normal size
		/// and the resize toggle unchecked so its state matches.
		/// </summary>
		private void DragWindow(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				if (this.WindowState.ToString().Equals("Maximized"))
				{
					this.b_Resize.IsChecked = false;
					this.WindowState = WindowState.Normal;
				}
				this.DragMove();
			}
		}
		/// <summary>
		/// Keeps the resize toggle checked while the window is maximised.
		/// </summary>
		private void resizeWindow(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left && this.WindowState == WindowState.Maximized)
			{
				this.b_Resize.IsChecked = true;
			}
		}
        /// <summary>
        /// Drops the multi-row selection saved by DataGrid_MouseRightButtonUp once the row-header
        /// menu closes, so a later menu does not restore an old selection.
        /// </summary>
        private void MyTabeRowHeadermenu_closeded(object sender, RoutedEventArgs e)
        {

            ContextMenu contextMenu = sender as ContextMenu;
            if (contextMenu != null)
            {
                DataGridRowHeader dataGrid = contextMenu.PlacementTarget as DataGridRowHeader;
                DataRowView dataRowView = dataGrid.DataContext as DataRowView;

                DependencyObject parent = dataGrid;
                while ((parent != null) && !(parent is DataGrid))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
                if (parent != null && seletedItemsList != null)
                {
                    seletedItemsList.Clear();
                    seletedItemsList = null;
                }
            }
        }

        /// <summary>
        /// When the row-header menu opens, the rows saved by DataGrid_MouseRightButtonUp are added
        /// back to the grid's SelectedItems, so a menu command acts on the selection that existed
        /// when the header was right-clicked.
        /// </summary>
        private void MyTabeRowHeadermenu_opened(object sender, RoutedEventArgs e)
        {
            ContextMenu contextMenu = sender as ContextMenu;
            if (contextMenu != null)
            {
                DataGridRowHeader dataGrid = contextMenu.PlacementTarget as DataGridRowHeader;
                DataRowView dataRowView = dataGrid.DataContext as DataRowView;
                DependencyObject parent = dataGrid;
                while ((parent != null) && !(parent is DataGrid))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
                if (parent != null && seletedItemsList != null)
                {
                    DataGrid parentGrid = (parent as DataGrid);
                    // Restores only when more than one row was saved; the list is emptied here and
                    // set to null when the menu closes.
                    if (seletedItemsList.Count > 1)
                    {
                        for (int i = 0; i < seletedItemsList.Count; i++)
                        {
                            DataRowView Temprow = seletedItemsList[i];
                            parentGrid.SelectedItems.Add(Temprow);
                        }
                        seletedItemsList.Clear();
                    }
                }
            }
        }

		/// <summary>
		/// Runs the row-header menu commands, told apart by Uid: Delete removes the selected rows,
		/// Insert puts a new row above the clicked one, Add appends one. Each ends by updating
		/// layout and raising change notices so the tab and grid pick up rows changed outside the
		/// binding.
		/// </summary>
		private void MyTabeRowHeaderCliclEvent_loaded(object sender, RoutedEventArgs e)
		{
			MenuItem mnuItem = sender as MenuItem;
			if (mnuItem.Uid == "Delete")
			{
				ContextMenu cntMenu = mnuItem.Parent as ContextMenu;
				DataGridRowHeader dataGrid = cntMenu.PlacementTarget as DataGridRowHeader;

				DependencyObject parent = dataGrid;
				while ((parent != null) && !(parent is DataGrid))
				{
					parent = VisualTreeHelper.GetParent(parent);
				}
				if (parent != null)
				{
					DataGrid parentGrid = (parent as DataGrid);
					// Nothing is deleted without a selection.
					if (parentGrid.SelectedIndex >= 0)
					{
						// For a data table whose rows are all selected, a blank row is appended
						// first so at least one row survives the delete.
						if (!(iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config")) &&
							!(iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("properties")))
						{
							if (parentGrid.SelectedItems.Count == iDatabaseTables[_selectedtabIndex].DatabaseTables.Rows.Count)
							{
								int iSel = _selectedtabIndex;
								DataTable seltable = iDatabaseTables[iSel].DatabaseTables;
								DataRow row = seltable.NewRow();
								if (seltable.Columns.Contains("enabled"))
									row["enabled"] = true;
								seltable.Rows.Add(row);
							}
						}
						// Removes the row at SelectedIndex one at a time; a removed row leaves the
						// selection, so SelectedIndex moves to the next selected row and the loop
						// ends when none are left. Example: rows 2 and 4 selected: row 2 goes, the
						// old row 4 is now index 3 and goes next. On config the loop stops as soon
						// as the first row is the first selected.
						while (true)
						{

							int cellRow = parentGrid.SelectedIndex;
							if (cellRow == 0 && iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
							{
								return;
							}

							int selind = _selectedtabIndex;
							DataTable seltable = iDatabaseTables[selind].DatabaseTables;

							// An index at or past the row count is the placeholder row, which has
							// no table row to remove.
							if (cellRow < seltable.Rows.Count)
							{
								seltable.Rows.RemoveAt(cellRow);
							}

							if (parentGrid.SelectedItems.Count <= 0)
								break;
						}
						int totalrow = 0;
						DataTable Table = iDatabaseTables[_selectedtabIndex].DatabaseTables;
						for (int i = 0; i < Table.Rows.Count; i++)
						{
							if (Table.Rows[i].RowState != DataRowState.Deleted)
							{
								totalrow++;
							}
						}
						// If every row was removed, a blank row is added so the table never ends
						// empty.
						if (totalrow == 0)
						{
							DataRow newrow = Table.NewRow();
							if (Table.Columns.Contains("enabled"))
								newrow["enabled"] = true;
							Table.Rows.Add(newrow);
						}
					}

				}
			}
			else if (mnuItem.Uid == "Insert")
			{
				ContextMenu cntMenu = mnuItem.Parent as ContextMenu;
				DataGridRowHeader dataGrid = cntMenu.PlacementTarget as DataGridRowHeader;
				DataRowView dataRowView = dataGrid.DataContext as DataRowView;
				if (dataRowView != null)
				{
					DataRow dataRow = dataRowView.Row;
					int selInd = _selectedtabIndex;
					DataTable seltable = iDatabaseTables[selInd].DatabaseTables;

					// Position of the clicked row in Rows; InsertAt puts the new row there and
					// pushes the clicked row down.
					int index = seltable.Rows.IndexOf(dataRow);
					// Inserting of rows
					DataRow row = seltable.NewRow();
					// Boolean columns, enabled included, start false rather than DBNull, so the
					// check boxes and the bool casts elsewhere get a value.
					if (seltable.Columns.IndexOf("enabled") >= 0)
					{
						row["enabled"] = false;
					}
					for (int j = 0; j < seltable.Columns.Count; j++)
					{
						if (seltable.Columns[j].DataType == typeof(Boolean))
						{
							row[j] = false;
						}
					}
					// A config row inserted this way has an empty name, type Disabled and no
					// number.
					if (seltable.TableName.Equals("config"))
					{
						int ItemNameIndex = seltable.Columns.IndexOf("Grid_Item_Name");
						row[ItemNameIndex] = "";
						int ItemTypeIndex = seltable.Columns.IndexOf("Grid_Item_Type");
						row[ItemTypeIndex] = "Disabled";
					}
					seltable.Rows.InsertAt(row, index);
				}
			}
			else if (mnuItem.Uid == "Add")
			{
				ContextMenu cntMenu = mnuItem.Parent as ContextMenu;
				DataGridRowHeader dataGrid = cntMenu.PlacementTarget as DataGridRowHeader;
				DataRowView dataRowView = dataGrid.DataContext as DataRowView;
				if (dataRowView != null)
				{
					DataRow dataRow = dataRowView.Row;
					int selInd = _selectedtabIndex;
					DataTable seltable = iDatabaseTables[selInd].DatabaseTables;
					// adding of rows
					DataRow row = seltable.NewRow();
					if (seltable.Columns.IndexOf("enabled") >= 0)
					{
						row["enabled"] = false;
					}
					for (int j = 0; j < seltable.Columns.Count; j++)
					{
						if (seltable.Columns[j].DataType == typeof(Boolean))
						{
							row[j] = false;
						}
					}
					if (seltable.TableName.Equals("config"))
					{
						int ItemNameIndex = seltable.Columns.IndexOf("Grid_Item_Name");
						row[ItemNameIndex] = "";
						int Grid_Item_Number = seltable.Columns.IndexOf("Grid_Item_Number");
						// The appended config row's number is the last table row's number plus 10;
						// e.g. a last row numbered 40 gives 50. An empty last number leaves the
						// new row unnumbered with no type. IndexOf on a DataColumnCollection
						// ignores case, so "Grid_Item_type" finds Grid_Item_Type.
						int selrow = seltable.Rows.Count - 1;
						string val = seltable.Rows[selrow][Grid_Item_Number].ToString();
						if (!string.IsNullOrEmpty(val))
						{
							int ItemNumber = (int)seltable.Rows[selrow][Grid_Item_Number];
							row[Grid_Item_Number] = ItemNumber + 10;
							int Grid_Item_type = seltable.Columns.IndexOf("Grid_Item_type");
							row[Grid_Item_type] = "Disabled";
						}
					}

					seltable.Rows.Add(row);
				}
			}
			// Layout updates and both change notices make the tab control and grid rebind to rows
			// added or removed outside the binding.
			_myTabControl.UpdateLayout();
			OnPropertyChanged("DataTables");
			DataTables[_selectedtabIndex].OnPropertyValueChanged("DatabaseTables");
			WindowGrid.UpdateLayout();
		}
		// recursive function to find child object from name
		private T FindChildFromName<T>(DependencyObject parent, string name)
			 where T : FrameworkElement
		{
			// Searches depth-first: each child is tested and then its whole subtree before the
			// next sibling, so the first match in that order wins; default (null) comes back when
			// nothing matches.
			T childElement = default(T);

			int childNum = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < childNum; i++)
			{
				FrameworkElement child
					= VisualTreeHelper.GetChild(parent, i) as FrameworkElement;

				if (child is T && child.Name == name)
				{
					childElement = child as T;
					break;
				}
				else
				{
					childElement = FindChildFromName<T>(child, name);
					if (childElement != null)
					{
						break;
					}
				}
			}
			return childElement;
		}
		/// <summary>
		/// Runs the tab context-menu commands by Uid: Delete removes the clicked tab's table,
		/// Rename changes its header, Add Table opens the new-table dialog on the shared tab
		/// collection. Each ends by updating layout and raising a change notice.
		/// </summary>
		private void MyTabControlClicKEvent_loaded(object sender, RoutedEventArgs e)
		{
			MenuItem mnuItem = sender as MenuItem;
			if (mnuItem.Uid == "Delete")
			{
				ContextMenu cntMenu = mnuItem.Parent as ContextMenu;
				TabItem tabItem = cntMenu.PlacementTarget as TabItem;
				if (tabItem != null)
				{
					int tabIndex = -1;
					DataTableEdit itemName = tabItem.DataContext as DataTableEdit;
					string str = itemName.DataTableHeaderText;
					tabIndex = iDatabaseTables.IndexOf(itemName);
					// tabIndex > 0 keeps the first tab from being deleted.
					if (tabIndex > 0)
					{
						DataTable deletetable = iDatabaseTables[tabIndex].DatabaseTables;
						iDatabaseTables.RemoveAt(tabIndex);
						// The selected index stays the same unless the removed tab was the last;
						// e.g. with four tabs, deleting index 3 leaves three and selects index 2,
						// while deleting index 1 selects the tab that moved into index 1.
						if (tabIndex >= iDatabaseTables.Count)
						{
							_selectedtabIndex = tabIndex - 1;
						}
						_myTabControl.SelectedIndex = _selectedtabIndex;
						OnPropertyChanged("DataTables");
					}
				}

			}
			else if (mnuItem.Uid == "Rename")
			{
				ContextMenu cntMenu = mnuItem.Parent as ContextMenu;
				TabItem tabItem = cntMenu.PlacementTarget as TabItem;
				if (tabItem != null)
				{
					int tabIndex = -1;
					DataTableEdit itemName = tabItem.DataContext as DataTableEdit;
					string str = itemName.DataTableHeaderText;
					tabIndex = iDatabaseTables.IndexOf(itemName);
					if (tabIndex >= 0)
					{
						// The properties tab cannot be renamed.
						if (!(str.Equals("properties")))
						{
							string resTableName = "";
							// The other tabs' names go to the dialog upper-cased, the same form
							// Window_Loaded uses to spot duplicate names.
							HashSet<String> otherTablename = new HashSet<string>();
							for (int i = 0; i < iDatabaseTables.Count; i++)
							{
								if (!iDatabaseTables[i].DataTableHeaderText.ToUpper().Equals(str.ToUpper()))
									otherTablename.Add(iDatabaseTables[i].DataTableHeaderText.ToUpper());
							}
							newDataTableName_c dia = new newDataTableName_c(str, true, otherTablename);
							dia.Owner = this;
							if (dia.ShowDialog() == true)
							{
								resTableName = dia.ResponseDataTableText.Trim();
                                if (!string.IsNullOrEmpty(resTableName))
                                {
                                    // excel sheet name limitation.
                                    if (resTableName.Length > 31)
                                    {
                                        // A name over 31 characters is replaced by the old one, so
                                        // the rename is dropped and only the message shows; e.g. a
                                        // 32-character name leaves the tab as it was.
                                        resTableName = str;
                                        MessageBox.Show("Data table names should not exceed 31 characters in order " +
                                            "to export data to Microsoft Excel. \n \n");
                                    }
                                }
                                
							}
							if (!string.IsNullOrEmpty(resTableName))
							{
								// Only DataTableHeaderText changes here; the table's TableName
								// follows on save through resetTableNames.
								iDatabaseTables[tabIndex].DataTableHeaderText = resTableName;
								DataTables[tabIndex].OnPropertyValueChanged("DataTableHeaderText");
							}
						}
					}
				}
			}
			else if (mnuItem.Uid == "Add Table")
			{
				// The add-table dialog works on iDatabaseTables itself, so tables it adds appear
				// as tabs once the notices below are raised.
				PageToolboxDataTable_c dia;
				dia = new PageToolboxDataTable_c(_the_fastener, iDatabaseTables);
				dia.ShowDialog();

				_myTabControl.UpdateLayout();
				OnPropertyChanged("DataTables");
				DataTables[_selectedtabIndex].OnPropertyValueChanged("DatabaseTables");
				WindowGrid.UpdateLayout();
			}
			_myTabControl.UpdateLayout();
			OnPropertyChanged("DataTables");
			WindowGrid.UpdateLayout();
		}
		/// <summary>
		/// Runs the column-header menu commands on the selected tab's table by Uid: Delete, Insert,
		/// Rename and the String or Boolean conversions. The tab is then switched away and back,
		/// which makes the grid regenerate its columns from the changed table.
		/// </summary>
		private void MyTabeHeaderCliclEvent_loaded(object sender, RoutedEventArgs e)
		{
			MenuItem mnuItem = sender as MenuItem;
			if (mnuItem.Uid == "Delete")
			{
				ContextMenu cntMenu = mnuItem.Parent as ContextMenu;
				DataGridColumnHeader columnName = cntMenu.PlacementTarget as DataGridColumnHeader;
				if (columnName != null)
				{
					DataGridColumn dataGridcol = columnName.Column;
					int selInd = _selectedtabIndex;
					DataTable seltable = iDatabaseTables[selInd].DatabaseTables;
					string col = dataGridcol.Header as string;
					// The column is removed by header text, which equals the column name for
					// generated columns.
					seltable.Columns.Remove(col);
				}
			}
			else if (mnuItem.Uid == "Insert")
			{
				ContextMenu cntMenu = mnuItem.Parent as ContextMenu;
				DataGridColumnHeader columnName = cntMenu.PlacementTarget as DataGridColumnHeader;
				// Insert needs the clicked header; without it str stays empty and the name from
				// the dialog is not used.
				string str = "";
				if (columnName != null)
				{
					DataGridColumn dataGridcol = columnName.Column;
					str = dataGridcol.Header as string;
				}
				
				DataTable seltable = iDatabaseTables[_selectedtabIndex].DatabaseTables;

				HashSet<string> otherTablename = new HashSet<string>();
				for (int i = 0; i < seltable.Columns.Count; i++)
				{
					String colName = seltable.Columns[i].ColumnName;
					otherTablename.Add(colName.ToUpper());
				}

				// The dialog gets the table's column names upper-cased.
				newDataTableName_c dia = new newDataTableName_c(otherTablename);
				dia.Owner = this;
				if (dia.ShowDialog() == true)
				{
					string resTableName = dia.ResponseDataTableText.Trim();
					DataColumn newcol = new DataColumn(resTableName, typeof(System.String));
					if (!string.IsNullOrEmpty(str))
					{
						int selInd = _selectedtabIndex;
						DataTable insrttable1 = iDatabaseTables[selInd].DatabaseTables;

						int columnnameIndex = insrttable1.Columns.IndexOf(str);

						insrttable1.Columns.Add(newcol);
						// SetOrdinal puts the new column where the clicked one was and shifts the
						// clicked one right; e.g. inserting at column 2 gives the new column index
						// 2 and the old one index 3.
						insrttable1.Columns[resTableName].SetOrdinal(columnnameIndex);

						// need to fill the column with empty value
						foreach (System.Data.DataRow row in insrttable1.Rows)
						{
							// Only rows in Added state get an empty string; other rows keep DBNull
							// in the new column.
							if (row.RowState == DataRowState.Added)
							{
								row[resTableName] = "";
							}
						}
					}
				}
			}
			else if (mnuItem.Uid == "Rename")
			{
				ContextMenu cntMenu = mnuItem.Parent as ContextMenu;
				DataGridColumnHeader columnName = cntMenu.PlacementTarget as DataGridColumnHeader;
				string str = "";
				if (columnName != null)
				{
					DataGridColumn dataGridcol = columnName.Column;
					str = dataGridcol.Header as string;

					DataTable seltable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
					HashSet<string> otherTablename = new HashSet<string>();
					for (int i = 0; i < seltable.Columns.Count; i++)
					{
						String colName = seltable.Columns[i].ColumnName;
						if (!colName.ToUpper().Equals(str.ToUpper()))
							otherTablename.Add(colName.ToUpper());
					}

					newDataTableName_c dia = new newDataTableName_c(str, otherTablename);
					dia.Owner = this;
					if (dia.ShowDialog() == true)
					{
						string resTableName = dia.ResponseDataTableText.Trim();

						int selInd = _selectedtabIndex;
						DataTable renametable = iDatabaseTables[selInd].DatabaseTables;
						int nameIndex = renametable.Columns.IndexOf(str);
						bool sortColumntable = false;
						// A paired sort_<name> column is renamed with its column so the pair stays
						// linked by name; e.g. renaming Size to Dia also turns sort_Size into
						// sort_Dia.
						string sortcolnm = "sort_" + str;
						DataColumnCollection clctn = renametable.Columns;
						if (clctn.Contains(sortcolnm))
						{
							sortColumntable = true;
						}

						renametable.Columns[nameIndex].ColumnName = resTableName;
						// The header is set at once so the shown column matches before the grid
						// regenerates.
						columnName.Column.Header = resTableName;
						if (sortColumntable)
						{
							int sortcolIndex = renametable.Columns.IndexOf(sortcolnm);
							string sortcol1 = "sort_" + resTableName;
							renametable.Columns[sortcolIndex].ColumnName = sortcol1;
						}
					}
				}
			}
			else if (mnuItem.Uid == "String")
			{
				// String and Boolean sit in the Convert DataType submenu, so the context menu is
				// two parents up.
				MenuItem outerMenuItem = mnuItem.Parent as MenuItem;

				ContextMenu cntMenu = outerMenuItem.Parent as ContextMenu;
				DataGridColumnHeader columnName = cntMenu.PlacementTarget as DataGridColumnHeader;
				string str = "";
				if (columnName != null)
				{
					int selInd = _selectedtabIndex;
					DataGridColumn dataGridcol = columnName.Column;
					str = dataGridcol.Header as string;
					DataTable seltable = iDatabaseTables[selInd].DatabaseTables;
					// The converted table replaces the tab's table inside convertColToString.
					convertColToString(seltable, str, selInd);
				}
			}
			else if (mnuItem.Uid == "Boolean")
			{
				MenuItem outerMenuItem = mnuItem.Parent as MenuItem;

				ContextMenu cntMenu = outerMenuItem.Parent as ContextMenu;
				DataGridColumnHeader columnName = cntMenu.PlacementTarget as DataGridColumnHeader;
				string str = "";
				if (columnName != null)
				{
					DataGridColumn dataGridcol = columnName.Column;
					int selInd = _selectedtabIndex;
					str = dataGridcol.Header as string;

					DataTable seltable = iDatabaseTables[selInd].DatabaseTables;
					convertColToBool(seltable, str, selInd);
					OnPropertyChanged("DataTables");
					DataTables[_selectedtabIndex].OnPropertyValueChanged("DatabaseTables");
				}
			}
			// Toggling the selected tab makes the grid regenerate its columns. From tab 0 it moves
			// to tab 1 and back, which needs a second tab; otherwise it moves to the previous tab
			// and back, then restores _selectedtabIndex, which OnSelectionChanged changed on the
			// way.
			if (_myTabControl.SelectedIndex == 0)
			{
				_myTabControl.SelectedIndex = 1;
				_myTabControl.UpdateLayout();
				_myTabControl.SelectedIndex = 0;
				_myTabControl.UpdateLayout();
			}
			else
			{
				int seltab = _selectedtabIndex;
				_myTabControl.SelectedIndex = _selectedtabIndex - 1;
				_myTabControl.UpdateLayout();
				_myTabControl.SelectedIndex = seltab;
				_selectedtabIndex = seltab;
				_myTabControl.UpdateLayout();
			}
			_myTabControl.UpdateLayout();
			OnPropertyChanged("DataTables");
			DataTables[_selectedtabIndex].OnPropertyValueChanged("DatabaseTables");
			WindowGrid.UpdateLayout();
		}
		/// <summary>
		/// Turns a Boolean column into a string column holding "1" for true and "0" for false,
		/// DBNull or a non-Boolean value; a column of any other type is left as it is. A column's
		/// DataType cannot change once it holds data, so a clone with the new type is filled cell
		/// by cell and then replaces the tab's table. It returns true in every case.
		/// </summary>
		private bool convertColToString(DataTable seltable, string colName, int selIndex)
		{
			bool res = true;
			for (int i = 0; i < seltable.Columns.Count; i++)
			{
				if (seltable.Columns[i].ColumnName.Equals(colName))
				{
					
					DataTable newtable = seltable.Clone();
					newtable.Columns[colName].DataType = typeof(String);
					foreach (System.Data.DataRow row in seltable.Rows)
					{
						// Empty rows are created first so the loops below can fill them by
						// position k in table order.
						DataRow newrow = newtable.NewRow();
						newtable.Rows.Add(newrow);
					}
					// Only a Boolean column is converted; any other type leaves the table
					// unchanged.
					if (seltable.Columns[i].DataType == typeof(Boolean))
					{
						for (int j = 0; j < seltable.Columns.Count; j++)
						{
							for (int k = 0; k < seltable.Rows.Count; k++)
							{
								if (seltable.Columns[j].ColumnName.Equals(colName))
								{
									object val = seltable.Rows[k][j];
									bool val1 = false;
									if (!val.GetType().Name.Equals("DBNull"))
									{
										if (val.GetType().Name.Equals("Boolean"))
										{
											val1 = System.Convert.ToBoolean(val);
										}
									}
									if (!val1)
									{
										newtable.Rows[k][j] = "0";
									}
									else
									{
										newtable.Rows[k][j] = "1";
									}
								}
								else if (!seltable.Columns[j].ColumnName.StartsWith("sort_"))
								{
									// Columns named sort_... are not copied and stay DBNull in the
									// new table.
									newtable.Rows[k][j] = seltable.Rows[k][j];
								}
							}
						}
						// The old table is emptied and a Copy of the new one becomes the tab's
						// table; the grid shows it after the tab is toggled.
						seltable.Clear();
						iDatabaseTables[selIndex].DatabaseTables = newtable.Copy();
					}
					break;
				}
			}
			return res;
		}
		/// <summary>
		/// Turns a String or double column into a Boolean one when every cell is exactly "0" or
		/// "1"; an empty or other value stops the conversion with a message. e.g. "1","0","1"
		/// become true,false,true, while "1","2" leaves the column unchanged. Uses the same
		/// clone-and-refill approach as convertColToString and returns true in every case.
		/// </summary>
		private bool convertColToBool(DataTable seltable, string colName, int selIndex)
		{
			bool res = true;
			for (int i = 0; i < seltable.Columns.Count; i++)
			{
				if (seltable.Columns[i].ColumnName.Equals(colName))
				{
					if (seltable.Columns[i].DataType == typeof(String) ||
						seltable.Columns[i].DataType == typeof(double))
					{
						bool isvalConverted = true;
						// Any empty cell or value other than "0" and "1" rules out the conversion;
						// a double 1 reads as "1" here.
						for (int j = 0; j < seltable.Rows.Count; j++)
						{
							if (string.IsNullOrEmpty(seltable.Rows[j][i].ToString()))
							{
								isvalConverted = false;
								break;
							}
							if (!seltable.Rows[j][i].ToString().Equals("0") &&
								!seltable.Rows[j][i].ToString().Equals("1"))
							{
								isvalConverted = false;
								break;
							}
						}
						if (isvalConverted)
						{
							DataTable newtable = seltable.Clone();
							newtable.Columns[colName].DataType = typeof(Boolean);
							foreach (System.Data.DataRow row in seltable.Rows)
							{
								DataRow newrow = newtable.NewRow();
								newtable.Rows.Add(newrow);
							}

							for (int j = 0; j < seltable.Columns.Count; j++)
							{
								for (int k = 0; k < seltable.Rows.Count; k++)
								{
									if (seltable.Columns[j].ColumnName.Equals(colName))
									{
										if (seltable.Rows[k][j].ToString().Equals("0"))
										{
											newtable.Rows[k][j] = false;
										}
										else
										{
											// Every value other than "0" becomes true; the check
											// above already limited the values to "0" and "1".
											newtable.Rows[k][j] = true;
										}
									}
									else if (!seltable.Columns[j].ColumnName.StartsWith("sort_"))
									{
										newtable.Rows[k][j] = seltable.Rows[k][j];
									}
								}
							}
							seltable.Clear();
							iDatabaseTables[selIndex].DatabaseTables = newtable.Copy();
						}
						else
						{
							// Columns of other types get neither a conversion nor a message.
							MessageBox.Show("Cannot convert " + colName + " column to boolean.");
						}
						break;
					}
				}
			}
			return res;
		}
		/// <summary>
		/// Marks double-clicks on the tab strip handled so they go no further.
		/// </summary>
		private void TabControlTableName_MouseDoubleClick(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// Builds the tab's context menu on right-button release by climbing from the clicked
		/// element to its TabItem. Tabs after the first, except config, get Add Table; all of those
		/// but properties also get Delete and Rename.
		/// </summary>
		private void TabControlTableName_MouseRightButtonUp(object sender, RoutedEventArgs e)
		{
			DependencyObject parent = (DependencyObject)e.OriginalSource;

			// iteratively traverse the visual tree
			while ((parent != null) &&
				  !(parent is System.Windows.Controls.Primitives.TabPanel) &&
				  !(parent is TabItem))
			{
				// VisualTreeHelper.GetParent throws for elements that are not Visual or Visual3D,
				// such as text content; the catch ends the climb.
				try
				{
					parent = VisualTreeHelper.GetParent(parent);
				}
				catch (Exception )
				{
					parent = null;
				}
			}
			if (parent == null)
				return;

			if (parent is TabItem)
			{
				TabItem tabItem = parent as TabItem;

				DataTableEdit itemName = tabItem.DataContext as DataTableEdit;
				int tabIndex = -1;
				tabIndex = iDatabaseTables.IndexOf(itemName);
				if (tabIndex > 0 && !(itemName.DataTableHeaderText.Equals("config")))
				{
					// setup context menu for tabHeaders
					ContextMenu myContextMenu = new ContextMenu();

					string addTableNm = "Add Table";
					MenuItem mnu = new MenuItem { Header = addTableNm };
					mnu.Uid = "Add Table";
					mnu.Click += new RoutedEventHandler(this.MyTabControlClicKEvent_loaded);
					myContextMenu.Items.Add(mnu);

					if (!(itemName.DataTableHeaderText.Equals("properties")))
					{
						string delTableNm = "Delete";
						MenuItem mnu1 = new MenuItem { Header = delTableNm };
						mnu1.Uid = "Delete";
						mnu1.Click += new RoutedEventHandler(this.MyTabControlClicKEvent_loaded);
						myContextMenu.Items.Add(mnu1);

						string renameTableNm = "Rename";
						MenuItem mnu2 = new MenuItem { Header = renameTableNm };
						mnu2.Uid = "Rename";
						mnu2.Click += new RoutedEventHandler(this.MyTabControlClicKEvent_loaded);
						myContextMenu.Items.Add(mnu2);
					}

					// The menu is set on the tab just built, so it reflects the tab's current
					// name.
					tabItem.ContextMenu = myContextMenu;
					tabItem.ContextMenu.Visibility = System.Windows.Visibility.Visible;
				}
			}
		}

        private void DataGridColumnHeader_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
        }

		/// <summary>
		/// Builds a column-header context menu with Delete, Insert, Rename and Convert DataType. No
		/// menu is built on the first tab, on properties, or for the enabled column; a column with
		/// a sort_ partner gets no Delete or Rename, which keeps the pair together.
		/// </summary>
		private void DataGridColumnHeader_MouseRightButtonUp(object sender, RoutedEventArgs e)
		{
			DataGridColumnHeader header = sender as DataGridColumnHeader;
			if (_selectedtabIndex > 0 && header != null)
			{
				if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("properties"))
					return;
				DataGridColumn col = header.Column;
				string s = col.Header as string;
				if (!string.IsNullOrEmpty(s))
				{
					if (s.Equals("enabled"))
						return;
					// setup context menu for tabHeaders
					ContextMenu myContextMenu = new ContextMenu();

					bool sortColumntable = false;
					string sortcolnm = "sort_" + s;
					DataColumnCollection clctn = iDatabaseTables[_selectedtabIndex].DatabaseTables.Columns;
					if (clctn.Contains(sortcolnm))
					{
						sortColumntable = true;
					}

					if (!sortColumntable)
					{
						string delTableNm = "Delete";
						MenuItem mnu1 = new MenuItem { Header = delTableNm };
						mnu1.Uid = "Delete";
						mnu1.Click += new RoutedEventHandler(this.MyTabeHeaderCliclEvent_loaded);
						myContextMenu.Items.Add(mnu1);
					}
					string InserttableNm = "Insert";
					MenuItem mnuadd = new MenuItem { Header = InserttableNm };
					mnuadd.Uid = "Insert";
					mnuadd.Click += new RoutedEventHandler(this.MyTabeHeaderCliclEvent_loaded);
					myContextMenu.Items.Add(mnuadd);
					if (!sortColumntable)
					{
						string renametableNm = "Rename";
						MenuItem mnu1 = new MenuItem { Header = renametableNm };
						mnu1.Uid = "Rename";
						mnu1.Click += new RoutedEventHandler(this.MyTabeHeaderCliclEvent_loaded);
						myContextMenu.Items.Add(mnu1);
					}

					string converttablenm = "Convert DataType";
					MenuItem mnuconvert = new MenuItem { Header = converttablenm };

					string strnm = "String";
					MenuItem mnus1 = new MenuItem { Header = strnm };
					mnus1.Click += new RoutedEventHandler(this.MyTabeHeaderCliclEvent_loaded);
					mnus1.Uid = "String";
					mnuconvert.Items.Add(mnus1);

					string boolnm = "Boolean";
					MenuItem mnus2 = new MenuItem { Header = boolnm };
					mnus2.Uid = "Boolean";
					mnus2.Click += new RoutedEventHandler(this.MyTabeHeaderCliclEvent_loaded);
					mnuconvert.Items.Add(mnus2);

					myContextMenu.Items.Add(mnuconvert);

					header.ContextMenu = myContextMenu;
					header.ContextMenu.Visibility = System.Windows.Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// Handles right-button release anywhere in a grid: climbs to the nearest cell, column
		/// header or row header and builds the matching context menu. Column-header menus follow
		/// DataGridColumnHeader_MouseRightButtonUp, but their conversion entries are check items
		/// showing the column's current type; row headers get Delete, Insert and Append Row.
		/// </summary>
		private void DataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			DependencyObject parent = (DependencyObject)e.OriginalSource;

			// iteratively traverse the visual tree
			while ((parent != null) &&
				  !(parent is System.Windows.Controls.DataGridCell) &&
				  !(parent is DataGridColumnHeader) &&
				  !(parent is DataGridRowHeader))
			{
				// GetParent throws for non-visual elements such as text content; the catch ends
				// the climb there.
				try
				{
					parent = VisualTreeHelper.GetParent(parent);
				}
				catch (Exception)
				{
					parent = null;
				}
			}
			if (parent == null)
				return;

			if (parent is DataGridColumnHeader)
			{
				DataGridColumnHeader header = parent as DataGridColumnHeader;
				if (_selectedtabIndex > 0 && header != null)
				{
					if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("properties"))
						return;
					DataGridColumn col = header.Column;
					string s = col.Header as string;
					if (!string.IsNullOrEmpty(s))
					{
						if (s.Equals("enabled"))
							return;
						// setup context menu for tabHeaders
						ContextMenu myContextMenu = new ContextMenu();

						bool sortColumntable = false;
						string sortcolnm = "sort_" + s;
						DataColumnCollection clctn = iDatabaseTables[_selectedtabIndex].DatabaseTables.Columns;
						if (clctn.Contains(sortcolnm))
						{
							sortColumntable = true;
						}

						DataTable table = iDatabaseTables[_selectedtabIndex].DatabaseTables;
						// The column is found by header text, and its type decides which
						// conversion entry shows as checked.
						Type dtype = table.Columns[s].DataType;

						if (!sortColumntable)
						{
							string delTableNm = "Delete";
							MenuItem mnu1 = new MenuItem { Header = delTableNm };
							mnu1.Uid = "Delete";
							mnu1.Click += new RoutedEventHandler(this.MyTabeHeaderCliclEvent_loaded);
							myContextMenu.Items.Add(mnu1);
						}
						string InserttableNm = "Insert";
						MenuItem mnuadd = new MenuItem { Header = InserttableNm };
						mnuadd.Uid = "Insert";
						mnuadd.Click += new RoutedEventHandler(this.MyTabeHeaderCliclEvent_loaded);
						myContextMenu.Items.Add(mnuadd);
						if (!sortColumntable)
						{
							string renametableNm = "Rename";
							MenuItem mnu1 = new MenuItem { Header = renametableNm };
							mnu1.Uid = "Rename";
							mnu1.Click += new RoutedEventHandler(this.MyTabeHeaderCliclEvent_loaded);
							myContextMenu.Items.Add(mnu1);
						}

						string converttablenm = "Convert DataType";
						MenuItem mnuconvert = new MenuItem { Header = converttablenm };

						string strnm = "String";
						MenuItem mnus1 = new MenuItem { Header = strnm };
						mnus1.Click += new RoutedEventHandler(this.MyTabeHeaderCliclEvent_loaded);
						mnus1.IsCheckable = true;
						if (dtype.Name.Equals("String"))
						{
							mnus1.IsChecked = true;
						}
						else
						{
							mnus1.IsChecked = false;
						}
						
						mnus1.Uid = "String";
						mnuconvert.Items.Add(mnus1);

						string boolnm = "Boolean";
						MenuItem mnus2 = new MenuItem { Header = boolnm };
						mnus2.Uid = "Boolean";
						mnus2.IsCheckable = true;
						if (dtype.Name.Equals("Boolean"))
						{
							mnus2.IsChecked = true;
						}
						else
						{
							mnus2.IsChecked = false;
						}
						
						mnus2.Click += new RoutedEventHandler(this.MyTabeHeaderCliclEvent_loaded);
						mnuconvert.Items.Add(mnus2);

						myContextMenu.Items.Add(mnuconvert);

						header.ContextMenu = myContextMenu;
						header.ContextMenu.Visibility = System.Windows.Visibility.Visible;
					}
				}
			}
			// A cell click only computes the row index and builds no menu.
			if (parent is System.Windows.Controls.DataGridCell)
			{
				DataGridCell cell = parent as DataGridCell;
				while ((parent != null) && !(parent is DataGridRow))
				{
					parent = VisualTreeHelper.GetParent(parent);
				}
				DataGridRow row = parent as DataGridRow;
				int selRow = FindRowIndex(row);
			}
			if (parent is DataGridRowHeader)
			{
				DataGridRowHeader rowHeader = parent as DataGridRowHeader;
				DependencyObject rparent = rowHeader;
				while ((rparent != null) && !(rparent is DataGrid))
				{
					rparent = VisualTreeHelper.GetParent(rparent);
				}
				// On the first tab the first row's header gets no menu, so that row cannot be
				// deleted or have a row inserted above it from here.
				if (_selectedtabIndex == 0)
				{
					DataRowView dataRowView = rowHeader.DataContext as DataRowView;
					if (dataRowView != null)
					{
						DataRow dataRow = dataRowView.Row;
						int selInd = _selectedtabIndex;
						DataTable seltable = iDatabaseTables[selInd].DatabaseTables;
						int index = seltable.Rows.IndexOf(dataRow);
						if (index == 0)
						{
							return;
						}
					}
				}
               
				if (rparent != null)
				{
                    DataGrid rdataGrid = (rparent as DataGrid);
                    // With several rows selected they are saved so MyTabeRowHeadermenu_opened can
                    // add them back when the menu opens.
                    if (rdataGrid.SelectedItems.Count > 1)
                    {
                        seletedItemsList = new List<DataRowView>();
                        for (int i = 0; i < rdataGrid.SelectedItems.Count; i++)
                        {
                            seletedItemsList.Add(rdataGrid.SelectedItems[i] as DataRowView);
                        }
                    }
				}
				if (!iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("properties"))
				{
					// setup context menu for tabHeaders
					ContextMenu myContextMenu = new ContextMenu();
					string delTableNm = "Delete";
					bool showDeleteOption = true;
					// The config row numbered 999 gets no Delete entry; Insert and Append Row
					// stay.
					if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
					{
                        DataRowView rowView = rowHeader.DataContext as DataRowView;
                        if (rowView != null)
                        {
                            DataRow row = rowView.Row;
                            string gitemval = row["Grid_Item_Number"].ToString();
                            if (gitemval.Equals("999"))
                            {
                                showDeleteOption = false;
                            }
                        }
					}
					if (showDeleteOption)
					{
						MenuItem mnu1 = new MenuItem { Header = delTableNm };
						mnu1.Uid = "Delete";
						mnu1.Click += new RoutedEventHandler(this.MyTabeRowHeaderCliclEvent_loaded);
						myContextMenu.Items.Add(mnu1);
					}
					string InserttableNm = "Insert";
					MenuItem mnu = new MenuItem { Header = InserttableNm };
					mnu.Uid = "Insert";
					mnu.Click += new RoutedEventHandler(this.MyTabeRowHeaderCliclEvent_loaded);
					myContextMenu.Items.Add(mnu);
                    string addtableNm = "Append Row";
                    MenuItem mnus = new MenuItem { Header = addtableNm };
                    mnus.Uid = "Add";
                    mnus.Click += new RoutedEventHandler(this.MyTabeRowHeaderCliclEvent_loaded);
                    myContextMenu.Items.Add(mnus);
                    // The Opened and Closed handlers restore and then drop the saved multi-row
                    // selection.
                    myContextMenu.Opened += new RoutedEventHandler(this.MyTabeRowHeadermenu_opened);
                    myContextMenu.Closed += new RoutedEventHandler(this.MyTabeRowHeadermenu_closeded);

					rowHeader.ContextMenu = myContextMenu;
					rowHeader.ContextMenu.Visibility = System.Windows.Visibility.Visible;
				}
			}
		}

        // this will iterrate through rows of seleted table to find the row index
		private int FindRowIndex(DataGridRow row)
		{
			// Asks the row's owning DataGrid for the item index of this container rather than
			// searching the table. Callers use it as a DataTable.Rows index, which holds while the
			// grid lists the table's rows in table order with no sorting and no deleted rows; the
			// placeholder row gives an index equal to the row count, and a row the grid does not
			// own gives -1.
			var dataGrid = ItemsControl.ItemsControlFromItemContainer(row) as DataGrid;
			int index = dataGrid.ItemContainerGenerator.IndexFromContainer(row);
			return index;
		}

		private void menuClick_Undo(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Reports problems in an imported properties table to errorDesciptionProp: no rows, not
		/// exactly two columns, or a column other than name and value. It returns false in every
		/// case; the findings are only in the collector.
		/// </summary>
		private bool CheckPropTableOnImport(DataTable newTable, dataTableError errorDesciptionProp)
		{
			bool res = false;

			if (newTable.Rows.Count == 0)
			{
				errorDesciptionProp.AddError("properties", "", "", "Properties Table is empty");
			}

			if (newTable.Columns.Count != 2)
			{
				errorDesciptionProp.AddError("properties", "Column Name", "", "Properties Table columns does not Match");
			}
			for (int i = 0; i < newTable.Columns.Count; i++)
			{
				String colName = newTable.Columns[i].ColumnName;
				if (!(colName.Equals("name") || colName.Equals("value")))
				{
					errorDesciptionProp.AddError("properties", colName, "", "Invalid ColumnName");
				}
			}
			return res;
		}
		/// <summary>
		/// Reports problems in an imported config table to errorDesciptionBef: a column count other
		/// than 13, no rows, names outside the thirteen expected ones, any of those thirteen
		/// missing, a first cell that is not the string "1", and no row numbered 999. It returns
		/// false in every case.
		/// </summary>
		private bool CheckConfigTableOnImport(DataTable newTable, dataTableError errorDesciptionBef)
		{
			bool res = false;
			List<string> curColNames = new List<string>();
            if (newTable.Columns.Count != 13)
            {
                errorDesciptionBef.AddError("config", "Column Name", "", "config Table columns does not Match");
            }
			if (newTable.Rows.Count == 0)
			{
				errorDesciptionBef.AddError("config", "", "", "Config Table is empty");
			}
			for (int i = 0; i < newTable.Columns.Count; i++)
			{
				String colName = newTable.Columns[i].ColumnName;
				if (string.IsNullOrEmpty(colName))
				{
					errorDesciptionBef.AddError("config", "Column Name", "", "Empty ColumnName");
				}
				else
				{
					curColNames.Add(colName);
					if (!(colName.Equals("Grid_Item_Number") || colName.Equals("Grid_Item_Name") ||
						colName.Equals("Grid_Item_Type") || colName.Equals("Controller") ||
						colName.Equals("Dimension") || colName.Equals("AltDataSource") ||
						colName.Equals("ValueList") || colName.Equals("RelationField") ||
						colName.Equals("OnFeatures") || colName.Equals("OffFeatures") ||
						colName.Equals("OrderBy") || colName.Equals("ParameterID")||
                        colName.Equals("NoUnitConversion")))
					{
						errorDesciptionBef.AddError("config", colName, "", "Invalid ColumnName");
					}

				}
			}

			if (!curColNames.Contains("Grid_Item_Number"))
			{
				errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "Column \"Grid_Item_Number\" not found");
			}
			if (!curColNames.Contains("Grid_Item_Name"))
			{
				errorDesciptionBef.AddError("config", "Grid_Item_Name", "", "Column \"Grid_Item_Name\" not found");
			}
			if (!curColNames.Contains("Grid_Item_Type"))
			{
				errorDesciptionBef.AddError("config", "Grid_Item_Type", "", "Column \"Grid_Item_Type\" not found");
			}
			if (!curColNames.Contains("Controller"))
			{
				errorDesciptionBef.AddError("config", "Controller", "", "Column \"Controller\" not found");
			}
            if (!curColNames.Contains("NoUnitConversion"))
            {
                errorDesciptionBef.AddError("config", "NoUnitConversion", "", "Column \"NoUnitConversion\" not found");
            }
            if (!curColNames.Contains("Dimension"))
            {
                errorDesciptionBef.AddError("config", "Dimension", "", "Column \"Dimension\" not found");
            }
            if (!curColNames.Contains("AltDataSource"))
            {
                errorDesciptionBef.AddError("config", "AltDataSource", "", "Column \"AltDataSource\" not found");
            }
            if (!curColNames.Contains("ValueList"))
            {
                errorDesciptionBef.AddError("config", "ValueList", "", "Column \"ValueList\" not found");
            }
            if (!curColNames.Contains("RelationField"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "Column \"RelationField\" not found");
            }
            if (!curColNames.Contains("OnFeatures"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "Column \"OnFeatures\" not found");
            }
            if (!curColNames.Contains("OffFeatures"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "Column \"OffFeatures\" not found");
            }
            if (!curColNames.Contains("OrderBy"))
            {
                errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "Column \"OrderBy\" not found");
            }
			if (!curColNames.Contains("ParameterID"))
			{
				errorDesciptionBef.AddError("config", "Grid_Item_Number", "", "Column \"ParameterID\" not found");
			}
			// Read with as string, so the first cell must be a string; an integer 1 counts as
			// empty and is reported. Rows[0] assumes at least one row.
			string val = newTable.Rows[0][0] as string;
			if (string.IsNullOrEmpty(val))
			{
				errorDesciptionBef.AddError("config", "Grid_Item_Number", "1", "Invalid Value");
			}
			else
			{
				if (!val.Equals("1"))
				{
					errorDesciptionBef.AddError("config", "Grid_Item_Number", "1", "Invalid Value");
				}
			}

			bool userInputfoundrow = false;
			// Compared as trimmed text, so " 999" also counts.
			for (int i = 0; i < newTable.Rows.Count; i++)
			{
				if (newTable.Rows[i][0].ToString().Trim().Equals("999"))
				{
					userInputfoundrow = true;
					break;
				}
			}
			if (!userInputfoundrow)
			{
				errorDesciptionBef.AddError("config", "Grid_Item_Number",
					newTable.Rows.Count.ToString(), "Grid_Item_Number 999 not Found");
			}


			return res;
		}
        /// <summary>
        /// Reports each sheet name that does not start with Sheet and contains a character from the
        /// regex class or a double quote; e.g. "M/8" is reported for its slash, while a name
        /// starting with Sheet is never checked. It returns false in every case; callers read the
        /// collector.
        /// </summary>
        public bool CheckSheetNameListOnImport(List<string> sheetsName, dataTableError errorDesciptionSheeetNm)
        {
            bool res = false;
            int cnt = sheetsName.Count;
            for (int i = 0; i < cnt; i++)
            {
                String colName = sheetsName[i].ToString();
                if (!colName.StartsWith("Sheet"))
                {
                    System.Text.RegularExpressions.Regex reg = new Regex("[*@?<>|{}^!#%:'()/\\\\]");
                    if (reg.IsMatch(colName))
                    {
                        string errorMsg = "Excel Sheet name can not contain ";
                        errorMsg += @" \ / : * ? "" ! @ # ^ % [ ] < > ( ) | @ ' { }";
                        errorDesciptionSheeetNm.AddError("Excel Sheet Name ", colName, "", errorMsg);
                    }
                    else
                    {
                        if (colName.Contains("\""))
                        {
                            string errorMsg = "Excel Sheet name can not contain ";
                            errorMsg += @" \ / : * ? "" ! @ # ^ % [ ] < > ( ) | @ ' { }";
                            errorDesciptionSheeetNm.AddError("Excel Sheet Name ", colName, "", errorMsg);
                        }
                    }
                }
            }
            return res;

        }
        /// <summary>
        /// Same checks as CheckSheetNameListOnImport, reading each name from the third column of
        /// the given table; e.g. a row holding "A:B" there is reported.
        /// </summary>
        public bool CheckSheetNameOnImport(System.Data.DataTable sheetsName, dataTableError errorDesciptionSheeetNm)
        {

            bool res = false;
            int cnt = sheetsName.Rows.Count;
            for (int i = 0; i < cnt; i++)
            {
                String colName = sheetsName.Rows[i][2].ToString();
                if (!colName.StartsWith("Sheet"))
                {
                   System.Text.RegularExpressions.Regex reg = new Regex("[*@?<>|{}^!#%:'()/\\\\]");
                    if (reg.IsMatch(colName))
                    {
                        string errorMsg = "Excel Sheet name can not contain ";
                        errorMsg += @" \ / : * ? "" ! @ # ^ % [ ] < > ( ) | @ ' { }";
                        errorDesciptionSheeetNm.AddError("Excel Sheet Name ", colName, "", errorMsg);
                    }
                    else
                    {
                        if (colName.Contains("\""))
                        {
                            string errorMsg = "Excel Sheet name can not contain ";
                            errorMsg += @" \ / : * ? "" ! @ # ^ % [ ] < > ( ) | @ ' { }";
                            errorDesciptionSheeetNm.AddError("Excel Sheet Name ", colName, "", errorMsg);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Starts a hidden Excel instance, opens the workbook and appends each worksheet's name in
        /// sheet order, then closes the workbooks and releases the COM objects. DisplayAlerts false
        /// keeps Excel from showing prompts while it runs unseen.
        /// </summary>
        private void getExcelSheetNames(string Filestrpath, List<string> excelSheetNames)
        {
            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.ApplicationClass();
            xlApp.Visible = false;
            xlApp.DisplayAlerts = false;
            Microsoft.Office.Interop.Excel.Workbooks xlWorkbooks = xlApp.Workbooks;
            Microsoft.Office.Interop.Excel.Workbook xlWorkbook = xlApp.Workbooks._Open(Filestrpath, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            for (int j = 1; j <= xlWorkbook.Worksheets.Count; j++)
            {
                // xlApp.Worksheets is the active workbook's sheets, here the one just opened; its
                // indexes are 1-based.
                Microsoft.Office.Interop.Excel.Worksheet xlWorksheet = xlApp.Worksheets[j] as Microsoft.Office.Interop.Excel.Worksheet;
                excelSheetNames.Add(xlWorksheet.Name);
            }
            xlWorkbooks.Close();


            // The workbook and its collection are released before Quit, then the application
            // reference is released until its count reaches zero, so no interop reference is left
            // holding Excel.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(xlWorkbook);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(xlWorkbooks);
            xlApp.Quit();
            do { }
            // Closing excel does not close correctly
            while (System.Runtime.InteropServices.Marshal.ReleaseComObject(xlApp) != 0) ;
            xlApp = null;
            xlWorkbook = null;
            xlWorkbooks = null;


        }
		/// <summary>
		/// Imports sheets of an Excel workbook into the tables. Sheet names are checked first; the
		/// user picks sheets, the progress dialog loads them into copies of all tables and records
		/// errors, and only an import with no errors is merged back, each sheet replacing the table
		/// with a matching name or becoming a new tab. Any exception is shown with the selected
		/// table's name.
		/// </summary>
		private void OnImport(object sender, RoutedEventArgs e)
		{
			int selTableIndex = _selectedtabIndex;
			DataTable seltable = iDatabaseTables[selTableIndex].DatabaseTables;

			Microsoft.Win32.RegistryKey key;
			// Excel counts as installed when the Excel.Application key exists under
			// HKEY_CLASSES_ROOT.
			key = Microsoft.Win32.Registry.ClassesRoot;
			key = key.OpenSubKey("Excel.Application");
			bool isMSOfficeInstalled = (key != null) ? true : false;

			if (!isMSOfficeInstalled)
			{
				MessageBox.Show("Microsoft Excel/Office is not installed on machine");
				return;
			}
			// Get the importing excel path

			Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
			dlg.Filter = "Excel (*.xls;*.xlsx;*)|*.xls;*.xlsx;*";
			bool? ret = dlg.ShowDialog();
			if (ret == true)
			{
				try
				{
					string fnm = dlg.FileName;

					List<string> sheetSelection = new List<string>();
					List<string> excelSheetNames = new List<string>();
                    getExcelSheetNames(fnm, excelSheetNames);
                    
					// check for sheet name errors
					dataTableError errorDesciptionsheetName = new dataTableError();
                    bool issheetNameValid = CheckSheetNameListOnImport(excelSheetNames, errorDesciptionsheetName);
					// Any bad sheet name shows the error window and ends the import before a sheet
					// is chosen.
					if (errorDesciptionsheetName.ErrorEntries.Count > 0)
					{
						dataTableErrorWindow_c d = new dataTableErrorWindow_c(errorDesciptionsheetName, _the_fastener);
						d.ShowDialog();
						return;
					}
					List<bool> checkSelections = new List<bool>();
					for (int i = 0; i < excelSheetNames.Count; i++)
					{
						string str = excelSheetNames[i];
						// Sheets named Sheet... are left out of the choice, and a trailing $ is
						// cut; e.g. "Sizes$" becomes "Sizes". Every sheet offered starts checked.
						if (!str.StartsWith("Sheet"))
						{
							if (str.EndsWith("$"))
							{
								str = str.Substring(0, str.Length - 1);
							}
							sheetSelection.Add(str);
							checkSelections.Add(true);
						}
					}
                    bool isvalidDataTable = false;
					dataTableSheetSelection_c d1 = new dataTableSheetSelection_c(_the_fastener, sheetSelection, checkSelections, isvalidDataTable);

					bool? resSel = d1.ShowDialog();
					if (resSel == true)
					{
						dataTableError errorDesciption = new dataTableError();
						ObservableCollection<DataTableEdit> tempDataTbales = new ObservableCollection<DataTableEdit>();

						// The import works on copies, so an import with errors leaves
						// iDatabaseTables untouched.
						for (int i = 0; i < iDatabaseTables.Count; i++)
						{
							DataTableEdit newSite = new DataTableEdit();
							newSite.DatabaseTables = iDatabaseTables[i].DatabaseTables.Copy();
							newSite.DataTableHeaderText = iDatabaseTables[i].DataTableHeaderText;
							newSite.datatext = iDatabaseTables[i].datatext;
							tempDataTbales.Add(newSite);
						}

						dataTableImportProgressBar_c dia = new dataTableImportProgressBar_c(_the_fastener, checkSelections,
							sheetSelection, tempDataTbales, selTableIndex, errorDesciption, fnm, out isvalidDataTable);

						dia.ShowDialog();

						// With any error entry the window is shown and nothing is merged.
						if (errorDesciption.ErrorEntries.Count > 0)
						{
							dataTableErrorWindow_c d = new dataTableErrorWindow_c(errorDesciption, _the_fastener);
							d.ShowDialog();
							return;
						}

						// The count is taken before merging, so tables appended by this import are
						// not matched against each other.
						int selTabcount = iDatabaseTables.Count;

						for (int i = 0; i < tempDataTbales.Count; i++)
						{
							DataTableEdit newSite = tempDataTbales[i];
							DataTable dt = newSite.DatabaseTables;
							bool foundSameTB = false;
							int seltablecount = 0;
							for (int j = 0; j < selTabcount; j++)
							{
								// A tab is matched by TableName while its header still equals it,
								// otherwise by header text, both ignoring case; e.g. a tab renamed
								// from Sizes to Dims is matched by a sheet named Dims, not by
								// Sizes.
								if (iDatabaseTables[j].DatabaseTables.TableName.ToUpper().Equals(
									iDatabaseTables[j].DataTableHeaderText.ToUpper()))
								{
									
									if (iDatabaseTables[j].DatabaseTables.TableName.ToUpper().Equals(
									newSite.DataTableHeaderText.ToUpper()))
									{
										foundSameTB = true;
										seltablecount = j;
										break;
									}
								}
								else if (iDatabaseTables[j].DataTableHeaderText.ToUpper().Equals(
									newSite.DataTableHeaderText.ToUpper()))
								{
									foundSameTB = true;
									seltablecount = j;
									break;
								}
							}
							if (foundSameTB)
							{
								// The matched tab takes a copy of the imported table together with
								// its names.
								iDatabaseTables[seltablecount].DatabaseTables = newSite.DatabaseTables.Copy();
								iDatabaseTables[seltablecount].DataTableHeaderText = newSite.DataTableHeaderText;
								iDatabaseTables[seltablecount].datatext = newSite.datatext;
							}
							else
							{
								// An imported table with no matching tab is appended as a new tab.
								iDatabaseTables.Add(newSite);
							}
						}
					}
					// just trick to update the data table
					int i1 = _selectedtabIndex;
					_myTabControl.SelectedIndex = 0;
					_myTabControl.SelectedIndex = i1;
					// to update the Window_Closing 
					OnPropertyChanged("DataTables");
					DataTables[_selectedtabIndex].OnPropertyValueChanged("DatabaseTables");
					// CheckValidDataTable runs the config checks on the first tab, hence this
					// warning after an import.
					if (!DataTables[0].DataTableHeaderText.Equals("config"))
					{ 
						MessageBox.Show("Config Table should be the first Table");
					}

				}
				catch (Exception ex)
				{
					MessageBox.Show("Failed to load Table " + seltable.TableName + " with following exception " + ex.Message);
				}
			}
		}
		/// <summary>
		/// Moves each named column to its list position in turn; e.g. ["b","a"] on columns a,b,c
		/// gives b,a,c. Every name must exist, since Columns[name] is null for an unknown one.
		/// </summary>
		public void SetColumnsOrder(DataTable table, List<String> columnNames)
		{
			for (int columnIndex = 0; columnIndex < columnNames.Count; columnIndex++)
			{
				table.Columns[columnNames[columnIndex]].SetOrdinal(columnIndex);
			}
		}
		/// <summary>
		/// Removes every column whose cells all read as empty (empty string or DBNull); a table
		/// with no rows keeps its columns. After a removal i-- keeps the loop on the index the next
		/// column moves into.
		/// </summary>
		private void removeEmptyColumn(DataTable orgTable)
		{
			Boolean emptycol = false;
			int iStart = 0;
			while (true)
			{
				for (int i = iStart; i < orgTable.Columns.Count; i++)
				{
					for (int j = 0; j < orgTable.Rows.Count; j++)
					{
						if (string.IsNullOrEmpty(orgTable.Rows[j][i].ToString()))
						{
							emptycol = true;
						}
						else
						{
							emptycol = false;
							iStart = i + 1;
							break;
						}
					}
					if (emptycol)
					{
						orgTable.Columns.Remove(orgTable.Columns[i]);
						i--;
					}
				}
				break;
			}
		}
		/// <summary>
		/// Works like removeEmptyColumn, except an empty cell counts toward removal only when the
		/// column's name is not in oldColumnNames; a filled cell ends the check for that column.
		/// </summary>
		private void removeEmptyColumnOnImport(DataTable orgTable, List<string> oldColumnNames)
		{
			Boolean emptycol = false;
			int iStart = 0;
			while (true)
			{
				for (int i = iStart; i < orgTable.Columns.Count; i++)
				{
					for (int j = 0; j < orgTable.Rows.Count; j++)
					{
						if (string.IsNullOrEmpty(orgTable.Rows[j][i].ToString()))
						{
							if (!oldColumnNames.Contains(orgTable.Columns[i].ColumnName))
							{
								emptycol = true;
							}
						}
						else
						{
							emptycol = false;
							iStart = i + 1;
							break;
						}
					}
					if (emptycol)
					{
						orgTable.Columns.Remove(orgTable.Columns[i]);
						i--;
					}
				}
				break;
			}
		}
		/// <summary>
		/// Checks one table for missing data and adds entries to errorDesciption; the returned text
		/// stays empty unless a check below sets it. A table with no rows, or only deleted rows, is
		/// an error; a data table with a single live row whose cells, enabled aside, are all empty
		/// is also an error; then empty String cells are reported row by row.
		/// </summary>
		string CheckDataTableForEmptyValue(DataTable table, string tableNm, dataTableError errorDesciption)
		{
			string msg = "";
			try
			{
				if (table.Rows.Count == 0)
				{
					msg = "Data Table has No Data";
					errorDesciption.AddError(tableNm, " ", " ", "error", msg);
					return msg;
				}

				// Rows in Deleted state are still in Rows, so the table counts as empty only when
				// every row is deleted.
				bool dataFound = false;
				int deletedrows = 0;
				for (int i = 0; i < table.Rows.Count; i++)
				{
					DataRow row = table.Rows[i];
					if (row.RowState != DataRowState.Deleted)
					{
						dataFound = true;
						break;
					}
				}
				if (!dataFound)
				{
					msg = "Data Table has No Data";
					errorDesciption.AddError(tableNm, " ", " ", "error", msg);
					return msg;
				}

				for (int i = 0; i < table.Rows.Count; i++)
				{
					DataRow row = table.Rows[i];
					if (row.RowState == DataRowState.Deleted)
					{
						deletedrows++;
					}
				}

				// Single-row case for data tables: e.g. a table left with one blank row after
				// deletes counts as having no data. The scan stops at the first filled cell, which
				// clears emptdatafound.
				if (((table.Rows.Count - deletedrows) == 1) && !(table.TableName.Equals("config")) && !(table.TableName.Equals("properties")))
				{
					for (int i = 0; i < table.Rows.Count; i++)
					{
						DataRow row = table.Rows[i];
						int col = 0;
						if (row.RowState != DataRowState.Deleted)
						{
							bool emptdatafound = false;
							// col follows the ItemArray position so each cell's column type can be
							// read; every branch that continues moves it on first.
							foreach (object val in row.ItemArray)
							{
								if (table.Columns[col].ColumnName.Equals("enabled"))
								{
									++col;
									continue;
								}
								string val1 = val as string;
								if (string.IsNullOrEmpty(val1) || string.IsNullOrWhiteSpace(val1))
								{
									if (table.Columns[col].DataType == typeof(String))
									{
										emptdatafound = true;
										++col;
										continue;
									}
								}
								if (table.Columns[col].DataType == typeof(double))
								{
									string val2 = val.ToString();
									if (string.IsNullOrEmpty(val2) || string.IsNullOrWhiteSpace(val2))
									{
										emptdatafound = true;
										++col;
										continue;
									}
									else
									{
										emptdatafound = false;
										break;
									}
								}
								else if (table.Columns[col].DataType == typeof(Int32) ||
									table.Columns[col].DataType == typeof(Int64) )
								{
									string val2 = val.ToString();
									if (string.IsNullOrEmpty(val2) || string.IsNullOrWhiteSpace(val2))
									{
										emptdatafound = true;
										++col;
										continue;
									}
									else
									{
										emptdatafound = false;
										break;
									}
								}
								else if (table.Columns[col].DataType == typeof(Boolean))
								{
									if (string.IsNullOrEmpty(val1) || string.IsNullOrWhiteSpace(val1))
									{
										emptdatafound = true;
										++col;
										continue;
									}
									else
									{
										emptdatafound = false;
										break;
									}
								}
								else
								{
									// A filled string cell, or a column of any type not listed
									// above, ends the scan as not empty.
									emptdatafound = false;
									break;
								}
							}
							if (emptdatafound)
							{
								msg = "Data Table has No Data";
								errorDesciption.AddError(tableNm, " ", " ", "error", msg);
								return msg;
							}
						}
					}
				}


				for (int i = 0; i < table.Rows.Count; i++)
				{
					DataRow row = table.Rows[i];
					int col = 0;
					if (row.RowState != DataRowState.Deleted)
					{
						foreach (object val in row.ItemArray)
						{

							// as string gives null for non-string values, but only String columns
							// are reported below.
							string val1 = val as string;
							if (string.IsNullOrEmpty(val1))
							{
								if (!(table.Columns[col].ColumnName.Equals("enabled")))
								{
									if (table.Columns[col].DataType == typeof(String))
									{
										// Config cells get a warning here; properties cells get an
										// error in the next block, and its else branch runs for
										// every table but properties, adding a warning and setting
										// the returned text.
										if (table.TableName.Equals("config"))
										{
											string colNm = table.Columns[col].ColumnName;
											string tableNmStr = table.TableName;
											// Row numbers in messages are 1-based: row index 0 is
											// reported as "1".
											string rowIndex = (i + 1).ToString();
											errorDesciption.AddError(tableNmStr, colNm, rowIndex, "warning", "Has empty value");
										}
										if (table.TableName.Equals("properties"))
										{
											string colNm = table.Columns[col].ColumnName;
											string tableNmStr = table.TableName;
											string rowIndex = (i + 1).ToString();
											errorDesciption.AddError(tableNmStr, colNm, rowIndex, "error", "Has empty value");
										}
										else
										{
											if (col <= table.Columns.Count)
											{
												string colNm = table.Columns[col].ColumnName;
												string tableNmStr = table.TableName;
												string rowIndex = (i + 1).ToString();
												errorDesciption.AddError(tableNm, colNm, rowIndex,"warning", "Has empty value");
												msg = "Table : " + tableNmStr + "  has empty value for Column  :  " + colNm;
											}
										}
									}
								}
							}
							col++;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception becomes an error entry and the returned text.
				msg = "Data exception  " + ex.Message + " in Data Table ";
				errorDesciption.AddError(tableNm, " ", " ", "error", msg);
			}
			return msg;
		}
		/// <summary>
		/// Runs the save checks and returns false to stop saving. The first tab gets
		/// checkConfigTable and every later tab CheckDataTableForEmptyValue under its header name.
		/// With no entries it returns true without a window; otherwise the error window is shown,
		/// and saving stops if the window returns false, if the config or properties check returned
		/// text, or if any entry has status "error", so warnings alone let saving continue.
		/// </summary>
		private bool CheckValidDataTable()
		{
			dataTableError errorDesciption = new dataTableError();
			// The first tab is checked as config whatever its name.
			string res = checkConfigTable(DataTables[0].DatabaseTables, errorDesciption);
			string propsCheckRes = "";
			for (int j = 1; j < DataTables.Count; j++)
			{
				DataTable seltable = DataTables[j].DatabaseTables;

				string tableName = seltable.TableName;
				// A renamed tab is reported under its header, the name it will carry after saving.
				if (!(DataTables[j].DataTableHeaderText.Equals(tableName)))
				{
					tableName = DataTables[j].DataTableHeaderText;
				}
				string tmpRes = CheckDataTableForEmptyValue(seltable, tableName, errorDesciption);

				if (seltable.TableName.Equals("properties"))
				{
					propsCheckRes = tmpRes;
				}
			}

			if (errorDesciption.ErrorEntries.Count > 0)
			{
				dataTableErrorWindow_c d = new dataTableErrorWindow_c(errorDesciption, _the_fastener);
				bool? DialogRes = d.ShowDialog();
				if (DialogRes == false)
				{
					return false;
				}
				
				// Only text returned by the config check or the properties tab's check stops
				// saving here; text from other tables does not.
				if (!string.IsNullOrEmpty(res) || !string.IsNullOrEmpty(propsCheckRes))
				{
					
					return false;
				}
				for (int i = 0; i < errorDesciption.ErrorEntries.Count; i++)
				{
					if (errorDesciption.ErrorEntries[i].ErrorStatus.Equals("error"))
					{
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Checks every config row cell by cell and adds entries to errorDesciption, and normalises
		/// some cells in place: Grid_Item_Type spellings, non-Boolean Controller and
		/// NoUnitConversion cells (set false) and DBNull text cells (set to ""). The first column
		/// must hold a positive, unique Grid_Item_Number; other columns get bracket balance, table
		/// and column references and per-column value rules.
		/// </summary>
		private string checkConfigTable(DataTable table, dataTableError errorDesciption)
		{
			string errordesc = "";
			int noofRowsCHeckded = 0;
			for (int i = 0; i < table.Rows.Count; i++)
			{
				DataRow row = table.Rows[i];
				int col = 0;
				foreach (object val in row.ItemArray)
				{
					string val1 = val as string;
					// check for grid item number
					if (col == 0)
					{
						try
						{
							// Convert.ToInt32 throws on DBNull or non-numeric text, and the catch
							// reports it as invalid; e.g. "" and "abc" are errors, and so are 0
							// and -5 through the else branch.
							int ival = System.Convert.ToInt32(val);

							if (ival > 0)
							{
								// A row numbered 998 must be named "comment", in any case, when it
								// has a name; DataGrid_selctedCellEditEnding fills that name in
								// when it is empty.
								if (ival == 998)
								{
									string comColStr = row.ItemArray[1] as string;
									if (!string.IsNullOrEmpty(comColStr))
									{
										if (!comColStr.Equals("comment", StringComparison.CurrentCultureIgnoreCase))
										{
											string rowIndex = (i + 1).ToString();
											errorDesciption.AddError("config", "Grid_Item_Name", rowIndex, "error", "Invalid value");
										}
									}
								}
								// IscheckforDuplicateValError compares only earlier rows, so the
								// first row with a number passes and each later repeat is
								// reported; the entry names column Grid_Item_Name.
								if (!IscheckforDuplicateValError(table, i, 0, ival))
								{
									string rowIndex = (i + 1).ToString();
									errorDesciption.AddError("config", "Grid_Item_Name", rowIndex, "error", "Duplicate value");
								}
							}
							else
							{
								string rowIndex = (i + 1).ToString();
								errorDesciption.AddError("config", "Grid_Item_Number", rowIndex, "error", "Invalid value");
								errordesc = "Data table : config has ";
								errordesc += "Invalid value in Column : Column Grid_Item_Number";
							}

						}
						catch (Exception)
						{

							string rowIndex = (i + 1).ToString();
							errorDesciption.AddError("config", "Grid_Item_Number", rowIndex, "error", "Invalid value");
							errordesc = "Data table : config has ";
							errordesc += "Invalid value in Column : Column Grid_Item_Number";
						}
					}
					else
					{
						// Cells are reached as objects, so DBNull shows up here as the type name
						// DBNull rather than null.
						Type t = val.GetType();
						if (t.Name.Equals("String") && !string.IsNullOrEmpty(val1))
						{
							
							// A value starting with { but not ending with } ends the whole check
							// at once with this message; later rows and the value-list and
							// dependency checks are skipped.
							if (val1.StartsWith("{") && !val1.EndsWith("}"))
							{
								string rowIndex = (i + 1).ToString();
								errorDesciption.AddError("config", table.Columns[col].ColumnName, rowIndex, "error", "Syntax error");
								errordesc = "Data table : config has ";
								errordesc += "Systax error in Column : " + table.Columns[col].ColumnName;
								return errordesc;
							}
							// Counts braces, square brackets and angle brackets; a ] inside <...>
							// does not close a bracket. e.g. "[a<b]>]": [ gives 1, < opens, the
							// inner ] is ignored, > closes, the last ] gives 0, so it balances;
							// "[a" leaves 1 and is reported.
							int ccnt = 0;
							int bcnt = 0;
							int acnt = 0;
							foreach (char c in val1)
							{
								switch (c)
								{
									case '{':
										ccnt++;
										break;
									case '[':
										bcnt++;
										break;
									case '<':
										acnt++;
										break;
									case '>':
										acnt--;
										break;
									case ']':
										if (acnt == 0)
											bcnt--;
										break;
									case '}':
										ccnt--;
										break;
								}
							}
							if (ccnt != 0 || bcnt != 0 || acnt != 0)
							{
								string rowIndex = (i + 1).ToString();
								errorDesciption.AddError("config", table.Columns[col].ColumnName, rowIndex, "error", "Syntax error");
								errordesc = "Data table : config has ";
								errordesc += "Systax error in Column : " + table.Columns[col].ColumnName;
							}
						}
						// AltDataSource must name an existing tab, compared with header text
						// ignoring case; an empty value is allowed.
						if (table.Columns[col].ColumnName.Equals("AltDataSource"))
						{
							string dataSrce = val1;
							bool tableFound = false;
							if (!string.IsNullOrEmpty(dataSrce))
							{
								for (int k = 0; k < iDatabaseTables.Count; k++)
								{
									string nm = iDatabaseTables[k].DataTableHeaderText;
									if (dataSrce.Equals(nm, StringComparison.CurrentCultureIgnoreCase))
									{
										tableFound = true;
										break;
									}
								}
								if (!tableFound)
								{
									errordesc = "Table " + dataSrce + " does not exist";
									string rowIndex = (i + 1).ToString();
									errorDesciption.AddError("config", "AltDataSource", rowIndex, "error", errordesc);
								}
							}
						}
						// Column index 2 holds Grid_Item_Type in the expected layout; a name is
						// required unless that type is empty or Hidden.
						if (table.Columns[col].ColumnName.Equals("Grid_Item_Name"))
						{
							string bomType = row.ItemArray[2] as string;
							if (!string.IsNullOrEmpty(bomType) &&
								!(bomType.Equals("Hidden")) && string.IsNullOrEmpty(val1))
							{
								errordesc = "Grid_Item_name can not be empty";
								string rowIndex = (i + 1).ToString();
								errorDesciption.AddError("config", "Grid_Item_name", rowIndex, "error", errordesc);
							}
						}

						if (table.Columns[col].ColumnName.Equals("ValueList"))
						{
							// A ValueList may not contain '^'.
							if (!string.IsNullOrEmpty(val1) && val1.Contains("^"))
							{
								errordesc = " Invalid character  '^'  ";
								string rowIndex = (i + 1).ToString();
								errorDesciption.AddError("config", "ValueList", rowIndex, "error", errordesc);
							}
						}
						if (table.Columns[col].ColumnName.Equals("Grid_Item_Type"))
						{
							if (!string.IsNullOrEmpty(val1))
							{
								// The first row must be STRING_COMBO or NUMERIC_COMBO; later rows
								// accept the eight listed types, which are rewritten to their
								// canonical spelling, or any value containing $IF$.
								if (i == 0)
								{
									// The first row passes only when its type is STRING_COMBO or
									// NUMERIC_COMBO, in any case.
									if (!(val1.ToUpper().Equals("STRING_COMBO") || val1.ToUpper().Equals("NUMERIC_COMBO")))
									{
										string rowIndex = (i + 1).ToString();
										errorDesciption.AddError("config", "Grid_Item_Type", rowIndex, "error", "Invalid value ");
										errordesc = "Data table : config has ";
										errordesc += "Invalid value " + val1 + " for Column : Grid_Item_Type";
									}
								}
								else if (val1.ToUpper().Equals("HIDDEN") || val1.ToUpper().Equals("DISABLED") ||
									val1.ToUpper().Equals("EDIT") || val1.ToUpper().Equals("STRING_COMBO") ||
									val1.ToUpper().Equals("STRING_EDIT_COMBO") || val1.ToUpper().Equals("NUMERIC_EDIT_COMBO") || val1.ToUpper().Equals("NUMERIC_COMBO")
									|| val1.ToUpper().Equals("DISABLED_GREYED"))
								{
									if (val1.ToUpper().Equals("HIDDEN"))
									{
										table.Rows[i][col] = "Hidden";
									}
									if (val1.ToUpper().Equals("DISABLED"))
									{
										table.Rows[i][col] = "Disabled";
									}
									if (val1.ToUpper().Equals("EDIT"))
									{
										table.Rows[i][col] = "Edit";
									}
                                    if (val1.ToUpper().Equals("STRING_COMBO"))
                                    {
                                        table.Rows[i][col] = "STRING_COMBO";
                                    }
                                    if (val1.ToUpper().Equals("STRING_EDIT_COMBO"))
                                    {
                                        table.Rows[i][col] = "STRING_EDIT_COMBO";
                                    }
                                    if (val1.ToUpper().Equals("NUMERIC_EDIT_COMBO"))
                                    {
                                        table.Rows[i][col] = "NUMERIC_EDIT_COMBO";
                                    }
                                    if (val1.ToUpper().Equals("NUMERIC_COMBO"))
                                    {
                                        table.Rows[i][col] = "NUMERIC_COMBO";
                                    }
                                    if (val1.ToUpper().Equals("DISABLED_GREYED"))
                                    {
                                        table.Rows[i][col] = "DISABLED_GREYED";
                                    }

								}
								else if (!string.IsNullOrEmpty(val1) && !val1.Contains("$IF$"))
								{
									string rowIndex = (i + 1).ToString();
									errorDesciption.AddError("config", "Grid_Item_Type", rowIndex, "error", "Invalid value ");
									errordesc = "Data table : config has ";
									errordesc += "Invalid value " + val1 + " for Column : Grid_Item_Type";

								}

							}
						}
						if (table.Columns[col].ColumnName.Equals("Controller"))
						{
							try
							{
								// A Controller cell that is not a Boolean (DBNull or text) fails
								// the cast and is set false; a second true cell after the first is
								// an error, so at most one row may be the controller.
								bool cb = (bool)val;
								if (cb)
								{
									if (noofRowsCHeckded == 0)
									{
										noofRowsCHeckded = 1;
									}
									else
									{
										string rowIndex = (i + 1).ToString();
										errorDesciption.AddError("config", "Controller", rowIndex, "error", "More than one row checked");
										errordesc = "Data table : config has ";
										errordesc += " more than one row checked for Column : Controller";
									}
								}
							}
							catch (Exception)
							{
								table.Rows[i][col] = false;
							}
						}
                        // NoUnitConversion only needs to be a Boolean; anything else is set false.
                        if (table.Columns[col].ColumnName.Equals("NoUnitConversion"))
                        {
                            try
                            {
                                bool ccb = (bool)val;

                            }
                            catch (Exception)
                            {
                                table.Rows[i][col] = false;
                            }
                        }

						// These text columns go from DBNull to "", so later string handling, such
						// as the ValueList parsing in checkForControllerCol, gets a string.
						if (table.Columns[col].ColumnName.Equals("ValueList") || table.Columns[col].ColumnName.Equals("AltDataSource") ||
							table.Columns[col].ColumnName.Equals("Dimension") || table.Columns[col].ColumnName.Equals("RelationField") ||
							table.Columns[col].ColumnName.Equals("OnFeatures") || table.Columns[col].ColumnName.Equals("OffFeatures") ||
							table.Columns[col].ColumnName.Equals("OrderBy") || table.Columns[col].ColumnName.Equals("ParameterID")
							)
						{
							if (t.Name.Equals("DBNull"))
							{
								table.Rows[i][col] = "";
							}
							else if (table.Columns[col].ColumnName.Equals("OnFeatures"))
							{
								// OnFeatures holds a column name, optionally in square brackets.
								bool isempty = false;

								if (!string.IsNullOrEmpty(val1))
								{
									char[] charsToTrim = { '[', ']' };
									// Whitespace and the surrounding brackets are removed, e.g. "
									// [Head] " becomes "Head"; nothing left counts as empty.
									string result = val1.Trim();
									result = result.Trim(charsToTrim);
									if (string.IsNullOrEmpty(result) || string.IsNullOrWhiteSpace(result))
									{
										isempty = true;
									}
								}
								else
								{
									isempty = true;
								}
								// An empty OnFeatures is an error only when Dimension is
								// SUPPRESSION, in any case.
								if (isempty)
								{
									// if Dimension is SUPPRESSION is empty value is treated as ERROR
									int dimIndex = table.Columns.IndexOf("Dimension");
									Type valtype = row[dimIndex].GetType();
									if (!valtype.Name.Equals("DBNull"))
									{
										string dimVal = row[dimIndex] as string;
										if (dimVal.ToUpper().Equals("SUPPRESSION"))
										{
											string rowIndex = (i + 1).ToString();
											errorDesciption.AddError("config", "OnFeatures", rowIndex, "error", "OnFeatures is not specified");
										}
									}
								}
								else
								{
									char[] charsToTrim = { '[', ']' };
									string result = val1.Trim();
									result = result.Trim(charsToTrim);
									int altIndex = table.Columns.IndexOf("AltDataSource");
									Type valtype = row[altIndex].GetType();
									if (!valtype.Name.Equals("DBNull"))
									{
										string tableNm = row[altIndex].ToString();
										bool tablefound = false;
										int tableIndex = 0;
										// The AltDataSource table is looked up by TableName from
										// the second tab on, not by header text; when no table
										// matches nothing is added here, since AltDataSource
										// itself is checked above.
										for (int k = 1; k < DataTables.Count; k++)
										{
											DataTable datatable = DataTables[k].DatabaseTables;
											if (datatable.TableName.ToUpper().Equals(tableNm.Trim().ToUpper()))
											{
												tablefound = true;
												tableIndex = k;
												break;
											}
										}
										if (tablefound)
										{
											DataTable selTble = DataTables[tableIndex].DatabaseTables;
											DataColumnCollection clctn = selTble.Columns;
											// The named feature must be a column of that table and
											// hold strings.
											if (!clctn.Contains(result))
											{
												string rowIndex = (i + 1).ToString();
												string errmsg = result + " was not found in Table " + tableNm;
												errorDesciption.AddError("config", "OnFeatures", rowIndex, "error", errmsg);
											}
											else if (selTble.Columns[result].DataType != typeof(string))
											{
												string rowIndex = (i + 1).ToString();
												string errmsg = result + " Data type is not Valid in Table " + tableNm;
												errorDesciption.AddError("config", "OffFeatures", rowIndex, "error", errmsg);
											}
										}
									}
								}
							}
							else if (table.Columns[col].ColumnName.Equals("OffFeatures"))
							{
								// OffFeatures follows the same rules as OnFeatures.
								bool isempty = false;

								if (!string.IsNullOrEmpty(val1))
								{
									char[] charsToTrim = { '[', ']' };
									string result = val1.Trim();
									result = result.Trim(charsToTrim);
									if (string.IsNullOrEmpty(result) || string.IsNullOrWhiteSpace(result))
									{
										isempty = true;
									}
								}
								else
								{
									isempty = true;
								}
								if (isempty)
								{
									// if Dimension is SUPPRESSION is empty value is treated as ERROR
									int dimIndex = table.Columns.IndexOf("Dimension");
									Type valtype = row[dimIndex].GetType();
									if (!valtype.Name.Equals("DBNull"))
									{
										string dimVal = row[dimIndex] as string;
										if (dimVal.ToUpper().Equals("SUPPRESSION"))
										{
											string rowIndex = (i + 1).ToString();
											errorDesciption.AddError("config", "OffFeatures", rowIndex, "error", "OffFeatures is not specified");
										}
									}
								}
								else
								{
									char[] charsToTrim = { '[', ']' };
									string result = val1.Trim();
									result = result.Trim(charsToTrim);
									int altIndex = table.Columns.IndexOf("AltDataSource");
									Type valtype = row[altIndex].GetType();
									if (!valtype.Name.Equals("DBNull"))
									{
										string tableNm = row[altIndex].ToString();
										bool tablefound = false;
										int tableIndex = 0;
										for (int k = 1; k < DataTables.Count; k++)
										{
											DataTable datatable = DataTables[k].DatabaseTables;
											if (datatable.TableName.ToUpper().Equals(tableNm.Trim().ToUpper()))
											{
												tablefound = true;
												tableIndex = k;
												break;
											}
										}
										if (tablefound)
										{
											DataTable selTble = DataTables[tableIndex].DatabaseTables;
											DataColumnCollection clctn = selTble.Columns;
											if (!clctn.Contains(result))
											{
												string rowIndex = (i + 1).ToString();
												string errmsg = result + " was not found in Table " + tableNm;
												errorDesciption.AddError("config", "OffFeatures", rowIndex, "error", errmsg);
											}
											else if (selTble.Columns[result].DataType != typeof(string))
											{
												string rowIndex = (i + 1).ToString();
												string errmsg = result + " Data type is not Valid in Table " + tableNm;
												errorDesciption.AddError("config", "OffFeatures", rowIndex, "error", errmsg);
											}
										}
									}
								}
							}

						}
					}
					col++;
				}
			}
			// The message from checkForControllerCol becomes this method's result, so text set in
			// the loop above is not returned; the error entries added above stay in the collector.
			errordesc = checkForControllerCol(table, errorDesciption);
			// Adds entries for RelationField references; its return value is not used.
			checkForDependecyRuleCol(table, errorDesciption);
			return errordesc;
		}

		/// <summary>
		/// Checks that every [name] in a config row's ValueList is a column of some data table
		/// (tabs after the first, other than config and properties). A ValueList containing
		/// &lt;GRID, in any case, is skipped. It relies on checkConfigTable having already turned
		/// DBNull ValueList cells into "", since the text is used without a null check.
		/// </summary>
		private string checkForControllerCol(DataTable table, dataTableError errorDesciption)
		{
			string errordesc = "";
			for (int i = 0; i < table.Rows.Count; i++)
			{
				DataRow row = table.Rows[i];
				int valVallistCol = table.Columns.IndexOf("ValueList");
				// The column is looked up as "altdatasource"; a DataColumnCollection matches names
				// ignoring case when only one column fits, so this reaches AltDataSource.
				string altDataSrcTabNm = row["altdatasource"].ToString();

				List<string> dataSourceNames = new List<string>();
				object vallisttype = row[valVallistCol];
				if (vallisttype != null)
				{
					string val1 = row["ValueList"] as string;
					if (!val1.ToUpper().Contains("<GRID"))
					{
						char[] charsToTrim = { '{', '}' };

						val1.Trim(charsToTrim);
						string temp = string.Empty;
						bool sta = false;
						// Collects the text between each [ and ], dropping every '-'; e.g.
						// "{[Size]-[Length]}" gives Size and Length, and "[M-8]" gives M8.
						foreach (char c in val1)
						{
							if (c == '-')
								continue;
							if (c.Equals('['))
							{
								temp = "";
								sta = true;
								continue;
							}
							else if (c.Equals(']'))
							{
								dataSourceNames.Add(temp);
								sta = false;
								continue;
							}
							if (sta)
							{
								temp += c.ToString();
							}
						}
					}
				}

				for (int i1 = 0; i1 < dataSourceNames.Count; i1++)
				{
					bool foundCtrlName = false;
					string distrname = dataSourceNames[i1];
					for (int k = 1; k < DataTables.Count; k++)
					{
						DataTable seltable = DataTables[k].DatabaseTables;
						if (!seltable.TableName.Equals("properties") && !seltable.TableName.Equals("config"))
						{                             
							DataColumnCollection clctn = seltable.Columns;
							// Leading and trailing ~ are trimmed before the lookup, e.g. "~Size"
							// looks up Size.
							if (distrname.StartsWith("~"))
							{
								distrname = distrname.Trim('~');
							}
							if (clctn.Contains(distrname))
							{
								foundCtrlName = true;
								break;
							}
						}
					}
					if (!foundCtrlName)
					{
						string rowIndex = (i + 1).ToString();
						// When this row has no AltDataSource, the message names the first row's
						// AltDataSource.
						if (string.IsNullOrEmpty(altDataSrcTabNm))
						{
							altDataSrcTabNm = table.Rows[0]["altdatasource"].ToString();
						}
						string errstr = distrname + " was not found in table " + altDataSrcTabNm;
						errorDesciption.AddError("config", "ValueList", rowIndex, "error", errstr);
						errordesc = errstr;
					}
				}
			}
			return errordesc;
		}

		/// <summary>
		/// Parses each non-blank RelationField with RuleDependencies and checks each rule's
		/// FieldName against the columns of the table named by the row's AltDataSource, matched by
		/// TableName or header text ignoring case. Missing names become error entries; the returned
		/// text is always empty.
		/// </summary>
		private string checkForDependecyRuleCol(DataTable table, dataTableError errorDesciption)
		{
			string errordesc = "";
			for (int i = 0; i < table.Rows.Count; i++)
			{
				DataRow row = table.Rows[i];
				int relationFieldIndex = table.Columns.IndexOf("RelationField");
				object vallisttype = row[relationFieldIndex];
				if (vallisttype != null)
				{
					string val1 = row["RelationField"] as string;
					if (!string.IsNullOrEmpty(val1) && !string.IsNullOrEmpty(val1.Trim()))
					{
						// Rules are looked up by their FieldName only.
						RuleDependencies rules = new RuleDependencies(val1);
						string altDataSrcTabNm = row["altdatasource"].ToString();
						foreach (RuleDependency rule in rules)
						{
							string srchname = rule.FieldName;
							bool foundCtrlName = false;
							for (int k = 1; k < DataTables.Count; k++)
							{
								DataTable seltable = DataTables[k].DatabaseTables;
								string seltableHdrTxt = DataTables[k].DataTableHeaderText;
								if (seltable.TableName.ToUpper().Equals(altDataSrcTabNm.ToUpper()) ||
									seltableHdrTxt.ToUpper().Equals(altDataSrcTabNm.ToUpper()))
								{
									DataColumnCollection clctn = seltable.Columns;
									if (clctn.Contains(srchname))
									{
										foundCtrlName = true;
										break;
									}
								}
							}
							if (!foundCtrlName)
							{
								string rowIndex = (i + 1).ToString();
								string errstr = srchname + " was not found in table " + altDataSrcTabNm;
								errorDesciption.AddError("config", "RelationField", rowIndex, "error", errstr);
							}
						}
					}
				}
			}
			return errordesc;
		}


		/// <summary>
		/// Deletes worksheets named exactly Sheet1, Sheet2 or Sheet3 from the file and saves it;
		/// other names starting with Sheet stay. DisplayAlerts false lets Delete run without
		/// Excel's confirmation prompt.
		/// </summary>
		private void removeUnwantedSheets(string filename)
		{
			Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.ApplicationClass();
			xlApp.Visible = false;
			xlApp.DisplayAlerts = false;
			Microsoft.Office.Interop.Excel.Workbooks xlWorkbooks = xlApp.Workbooks;
			Microsoft.Office.Interop.Excel.Workbook xlWorkbook = xlApp.Workbooks._Open(filename, Type.Missing, Type.Missing,
				Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
				Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
			// Sheets are visited from last to first so a deletion does not shift the indexes still
			// to be visited.
			for (int j = xlWorkbook.Worksheets.Count; j >= 1; j--)
			{
				Microsoft.Office.Interop.Excel.Worksheet xlWorksheet = xlApp.Worksheets[j] as Microsoft.Office.Interop.Excel.Worksheet;
				if (xlWorksheet.Name.StartsWith("Sheet"))
				{
					if (xlWorksheet.Name.Equals(("Sheet1")) || xlWorksheet.Name.Equals(("Sheet2")) || xlWorksheet.Name.Equals(("Sheet3")))
					{
						xlWorksheet.Delete();
					}
				}
			}
			xlWorkbook.Save();
			xlWorkbooks.Close();

			System.Runtime.InteropServices.Marshal.ReleaseComObject(xlWorkbook);
			System.Runtime.InteropServices.Marshal.ReleaseComObject(xlWorkbooks);
			xlApp.Quit();
			do { }
			// Closing excel does not close correctly
			while (System.Runtime.InteropServices.Marshal.ReleaseComObject(xlApp) != 0) ;
			xlApp = null;
			xlWorkbook = null;
			xlWorkbooks = null;
		}
        /// <summary>
        /// Exports chosen tables to an Excel file. Every tab is offered, preselected, but any
        /// header longer than 31 characters, Excel's sheet-name limit, stops the export with a list
        /// of those names. The save dialog proposes a name made from the component's Title, and the
        /// export progress dialog does the writing.
        /// </summary>
        private void OnExport(object sender, RoutedEventArgs e)
		{
			int selTableIndex = _selectedtabIndex;
			DataTable seltable = iDatabaseTables[selTableIndex].DatabaseTables;

			Microsoft.Win32.RegistryKey key;
			key = Microsoft.Win32.Registry.ClassesRoot;
			key = key.OpenSubKey("Excel.Application");
			bool isMSOfficeInstalled = (key != null) ? true : false;

			if (!isMSOfficeInstalled)
			{
				MessageBox.Show("Microsoft Excel/Office is not installed on machine");
				return;
			}

			string seltabName = seltable.TableName;
			string fileNameSection = ((ToolboxItemBase)_the_fastener).Title;
			List<string> DataTablesNames = new List<string>();
			List<bool> checkSelections = new List<bool>();

			List<string> tooLongTablenames = new List<string>();

			// prepare the list of data table names that the user can select to export
			for (int i = 0; i < iDatabaseTables.Count; i++)
			{
				DataTable tmpseltable = iDatabaseTables[i].DatabaseTables;
				string str = iDatabaseTables[i].DataTableHeaderText;
				DataTablesNames.Add(str);
				// Headers, not TableName, are checked, since the header is the name the table will
				// be saved under.
				if (str.Length > 31)
				{
					tooLongTablenames.Add(str);
				}
				checkSelections.Add(true);
			}
			if (tooLongTablenames.Count > 0)
			{
				string errmsg = "";
				errmsg = "Excel requires table names to be shorter than 32 characters. \n \n";
				if (tooLongTablenames.Count > 1)
				{
					errmsg += "Correct these table names before Export: \n \n";
				}
				else
				{
					errmsg += "Correct the table name before Export: \n \n";
				}
				for (int i = 0; i < tooLongTablenames.Count; i++)
				{
					if (i > 0)
					{
						errmsg += " \n";
					}
					errmsg += tooLongTablenames[i];
				}
				MessageBox.Show(errmsg);
				return;
			}
			// Every table is offered and starts checked.
			bool isall = true;
			dataTableSheetSelection_c dia = new dataTableSheetSelection_c(
				_the_fastener, DataTablesNames, checkSelections, isall);
			bool? res = dia.ShowDialog();
			if (res == true)
			{
				Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

				// The component's Title, passed with '-', seeds the proposed file name.
				dlg.FileName = StringUtil.ValidateFilename(fileNameSection, '-');
				dlg.Filter = "Excel (*.xlsx;*.xls;*)|*.xlsx;*.xls;*";
				bool? ret = dlg.ShowDialog();
				if (ret == true)
				{
					string fnm = dlg.FileName;

					// progress bar is called.
					dataTableExportProgressBar_c dia1 = new dataTableExportProgressBar_c(
						_the_fastener, checkSelections, iDatabaseTables, fnm, selTableIndex);
					// The progress dialog receives the tab collection and the selection flags, one
					// per tab in tab order.
					dia1.ShowDialog();
				}
			}
		}
		/// <summary>
		/// Builds an A1-style cell reference from a 1-based column and row; e.g. row 5, column 3
		/// gives "C5". Columns outside 1 to 26 get no letter, so row 5, column 27 gives "5".
		/// </summary>
		internal string GetRange(int nRow, int nCol)
		{
			string res = "";
			switch (nCol)
			{
				case 1:
					res = "A";
					break;
				case 2:
					res = "B";
					break;
				case 3:
					res = "C";
					break;
				case 4:
					res = "D";
					break;
				case 5:
					res = "E";
					break;
				case 6:
					res = "F";
					break;
				case 7:
					res = "G";
					break;
				case 8:
					res = "H";
					break;
				case 9:
					res = "I";
					break;
				case 10:
					res = "J";
					break;
				case 11:
					res = "K";
					break;
				case 12:
					res = "L";
					break;
				case 13:
					res = "M";
					break;
				case 14:
					res = "N";
					break;
				case 15:
					res = "O";
					break;
				case 16:
					res = "P";
					break;
				case 17:
					res = "Q";
					break;
				case 18:
					res = "R";
					break;
				case 19:
					res = "S";
					break;
				case 20:
					res = "T";
					break;
				case 21:
					res = "U";
					break;
				case 22:
					res = "V";
					break;
				case 23:
					res = "W";
					break;
				case 24:
					res = "X";
					break;
				case 25:
					res = "Y";
					break;
				case 26:
					res = "Z";
					break;
			}
			return (res + nRow.ToString());
		}
		/// <summary>
		/// Removes the selected tab's table unless it is the first; the selection then moves as in
		/// the tab menu's Delete.
		/// </summary>
		private void menuClick_OnRemoveTable(object sender, RoutedEventArgs e)
		{
			int selTableIndex = _selectedtabIndex;
			DataTable seltable = iDatabaseTables[selTableIndex].DatabaseTables;
			if (_selectedtabIndex > 0)
			{
				iDatabaseTables.RemoveAt(selTableIndex);
				if (selTableIndex >= iDatabaseTables.Count)
				{
					_selectedtabIndex = _selectedtabIndex - 1;
				}
				_myTabControl.SelectedIndex = _selectedtabIndex;
				OnPropertyChanged("DataTables");
			}
		}

		/// <summary>
		/// The menu's Cancel goes through OnCancel, which sets the flag that skips the prompt on
		/// closing.
		/// </summary>
		private void menuClick_OnCancel(object sender, RoutedEventArgs e)
		{
			OnCancel(sender, e);

		}

        private void onMinimizeApp(object sender, RoutedEventArgs e)
		{
			this.WindowState = System.Windows.WindowState.Minimized;
		}
		/// <summary>
		/// Toggles the maximised state and keeps b_Resize checked exactly while the window is
		/// maximised.
		/// </summary>
		private void onMaximizeApp(object sender, RoutedEventArgs e)
		{
			if(WindowState == System.Windows.WindowState.Maximized)
			{
				this.WindowState = System.Windows.WindowState.Normal;
				this.b_Resize.IsChecked = false;
			}
			else
			{
				this.WindowState = System.Windows.WindowState.Maximized;
				this.b_Resize.IsChecked = true;
			}
		}
		private void onCloseApp(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

        /// <summary>
        /// Runs on every close. After OK or Cancel the flag skips everything; otherwise the user
        /// chooses: Cancel keeps the window open, No discards the edits and refreshes the main
        /// window when the Definition dirty flag is set, Yes saves as OnOK does but keeps the
        /// window open when validation or the solver's config check fails.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!isClickOnOkOrCancel)
			{
				MessageBoxResult res = TbMessageBox.ShowByKey(
					ResourceStrings.messageApplyChange,
					MessageBoxButton.YesNoCancel);

				if (res == MessageBoxResult.Cancel)
				{
					e.Cancel = true;
				}
				else if (res == MessageBoxResult.No)
				{
					// cancel all changes if the flag is set
					if ((((ToolboxItemBase)_the_fastener).Dirty & ToolboxDirtyFlags.Definition) == ToolboxDirtyFlags.Definition)
					{
						// Discarding needs no work on the tables, since edits were made on copies.
						App.RefreshWindow();
					}
				}
				else if (res == MessageBoxResult.Yes)
				{

					if (CheckValidDataTable() == false)
					{
						e.Cancel = true;
						return;
					}
					int count = _the_fastener.ItemDataSet.Tables.Count;
					int dTableCount = iDatabaseTables.Count;
					// Order matters: resetTableNames gives each table its tab name before
					// restoreDataTables copies the tables into the new DataSet and picks out
					// config and properties by TableName, and setUserDataset marks the component
					// source first so the copy carries it.
					_the_fastener.resetConfiurableItems();
					resetTableNames();
					setUserDataset();
					restoreDataTables();
					_the_fastener.LoadMetaDataOnImport();
					_the_fastener.Dirty = ToolboxDirtyFlags.DataTable;


					OnPropertyChanged("Title");
					_the_fastener.ResetSolver();
					if (_the_fastener.Solver != null)
					{
						// A solver error here keeps the window open, unlike OnOK.
						ErrorEnums rz = _the_fastener.Solver.checkNewDataConfigs(null, null);
						if (rz != ErrorEnums.SOLVE_NO_ERROR)
						{
							string componentName = rz.ToString();
							string eMsg = _the_fastener.Solver.ErrorMessage;
							MessageBox.Show("The user data Has error  " + eMsg + " Do not Save the Toolbox Component ");
							e.Cancel = true;
							return;
						}
					}
					
					_the_fastener.Dirty = ToolboxDirtyFlags.Property | ToolboxDirtyFlags.Dataset;
					_the_fastener.Dirty = ToolboxDirtyFlags.Definition;
					OnPropertyChanged("Title");
					App.RefreshWindow();
				}
			}

		}
		/// <summary>
		/// Rebuilds the component's dataset in tab order from copies of the edited tables.
		/// Userlib_data and partnumbers, which are never shown, are copied back from the current
		/// dataset. Each goes into the slot whose loop index equals its old position; e.g. a table
		/// at old index 2 is added before the third edited table. One whose old position lies past
		/// the edited tables goes at the end.
		/// </summary>
		private void restoreDataTables()
		{
			DataSet newItemDataset = new DataSet();
			DataSet globalDataSet = _the_fastener.ItemDataSet;
			int Userlib_dataindex = -1;
			int partnumbersindex = -1;
			int proptableindex = -1;
			// Records where Userlib_data, partnumbers and properties sit in the current DataSet; a
			// table that is absent keeps -1.
			for (int j = 0; j < globalDataSet.Tables.Count; j++)
			{
				DataTable tmpdt = globalDataSet.Tables[j];
				if (tmpdt.TableName.Equals("Userlib_data", StringComparison.CurrentCultureIgnoreCase))
				{
					Userlib_dataindex = j;
				}
				else if (tmpdt.TableName.Equals("partnumbers", StringComparison.CurrentCultureIgnoreCase))
				{
					partnumbersindex = j;
				}
				else if (tmpdt.TableName.Equals("properties", StringComparison.CurrentCultureIgnoreCase))
				{
					proptableindex = j;
				}
			}

			for (int i = 0; i < iDatabaseTables.Count; i++)
			{
				if (i == Userlib_dataindex)
				{
					DataTable newtable = globalDataSet.Tables[Userlib_dataindex];
					newItemDataset.Tables.Add(newtable.Copy());
				}

				if (i == partnumbersindex)
				{
					DataTable newtable = globalDataSet.Tables[partnumbersindex];
					newItemDataset.Tables.Add(newtable.Copy());
				}
				// Each tab's table goes in as a copy, so the editor's tables stay separate from
				// the component's new DataSet.
				DataTable newTable1 = iDatabaseTables[i].DatabaseTables.Copy();
				if (newTable1.TableName.Equals("config"))
				{
					// Config is saved sorted by Grid_Item_Number; e.g. rows 1, 30, 20, 999 are
					// stored as 1, 20, 30, 999. ToTable builds a new table from the sorted view
					// under the same name.
					newTable1.DefaultView.Sort = "Grid_Item_Number ASC";
					newTable1 = newTable1.DefaultView.ToTable();
				}


				if (newTable1.TableName.Equals("properties"))
				{
					// add back the default properties that are hidden in the editor
					DataTable proptable = globalDataSet.Tables[proptableindex];
					for (int k = 0; k < proptable.Rows.Count; k++)
					{
						int colNItemIndex = newTable1.Columns.IndexOf("name");
						int colVItemIndex = newTable1.Columns.IndexOf("value");

                        int nColItemIndex = newTable1.Columns.IndexOf("name");
                        int nColValItemIndex = newTable1.Columns.IndexOf("value");

						// Rows of the old properties table are read with the new table's column
						// indexes, so both are expected to share column order; the three names are
						// appended in the old table's order.
						if (proptable.Rows[k][colNItemIndex].Equals("TBOX_BaseStandard"))
						{
							DataRow newRow = newTable1.NewRow();
							newRow[nColItemIndex] = proptable.Rows[k][colNItemIndex];
							newRow[nColValItemIndex] = proptable.Rows[k][colVItemIndex];
							newTable1.Rows.Add(newRow);
						}
						if (proptable.Rows[k][colNItemIndex].Equals("TBOX_StandardPrefix"))
						{
							DataRow newRow = newTable1.NewRow();
							newRow[nColItemIndex] = proptable.Rows[k][colNItemIndex];
							newRow[nColValItemIndex] = proptable.Rows[k][colVItemIndex];
							newTable1.Rows.Add(newRow);
						}
						if (proptable.Rows[k][colNItemIndex].Equals("TBOX_Version"))
						{
							DataRow newRow = newTable1.NewRow();
							newRow[nColItemIndex] = proptable.Rows[k][colNItemIndex];
							newRow[nColValItemIndex] = proptable.Rows[k][colVItemIndex];
							newTable1.Rows.Add(newRow);
						}
					}
				}
				newItemDataset.Tables.Add(newTable1);
			}
			if (Userlib_dataindex >= iDatabaseTables.Count)
				newItemDataset.Tables.Add(globalDataSet.Tables[Userlib_dataindex].Copy());
			if (partnumbersindex >= iDatabaseTables.Count)
				newItemDataset.Tables.Add(globalDataSet.Tables[partnumbersindex].Copy());
			_the_fastener.ItemDataSet = newItemDataset;
		}

		/// <summary>
		/// Builds a DataSet holding copies of Userlib_data and partnumbers and, for every other old
		/// table, a copy of the tab whose header equals its name ignoring case, in the old order.
		/// An old table with no such tab is removed from the old DataSet and left out; the new
		/// DataSet then replaces the component's.
		/// </summary>
		private void removeDeletedTableFromFastener()
		{
			DataSet globalDataSet = _the_fastener.ItemDataSet;

			DataSet newItemDataset = new DataSet();
			for (int j = 0; j < globalDataSet.Tables.Count; j++)
			{
				DataTable tmpdt = globalDataSet.Tables[j];
				string tmpname = tmpdt.TableName;
				if (tmpdt.TableName.Equals("Userlib_data", StringComparison.CurrentCultureIgnoreCase))
				{
					newItemDataset.Tables.Add(tmpdt.Copy());
				}
				else if (tmpdt.TableName.Equals("partnumbers", StringComparison.CurrentCultureIgnoreCase))
				{
					newItemDataset.Tables.Add(tmpdt.Copy());
				}
				else
				{
					bool tablefound = false;
					for (int i = 0; i < iDatabaseTables.Count; i++)
					{
						DataTableEdit edittable = iDatabaseTables[i];
						string name = edittable.DataTableHeaderText;
						if (tmpname.Equals(name, StringComparison.CurrentCultureIgnoreCase))
						{
							DataTable newTable1 = iDatabaseTables[i].DatabaseTables.Copy();
							newItemDataset.Tables.Add(newTable1);
							tablefound = true;
							break;
						}
					}
					if (!tablefound)
					{
						try
						{
							globalDataSet.Tables.Remove(tmpdt);
						}
						catch (Exception ex)
						{
							MessageBox.Show("Failed to load Table " + tmpname + " with following exception " + ex.Message);
						}
					}
				}
			}
			_the_fastener.ItemDataSet = newItemDataset;
		}
		/// <summary>
		/// Copies each tab's header into its table's TableName, so renames made in the editor reach
		/// the saved DataSet.
		/// </summary>
		private void resetTableNames()
		{
			for (int i = 0; i < iDatabaseTables.Count; i++)
			{
				DataTableEdit edittable = iDatabaseTables[i];
				string name = edittable.DataTableHeaderText;
				if (!(edittable.DatabaseTables.TableName.Equals(name)))
					edittable.DatabaseTables.TableName = name;
			}
		}
		/// <summary>
		/// Opens a fixed topic of toolbox.chm under lang\&lt;current language&gt; of the install
		/// folder. The folder is the running executable's, or two levels up when the main
		/// application's executable is found there.
		/// </summary>
		private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			string sUrl = "";
			sUrl = "HIDD_TOOLBOX_HOME_PAGE.htm";
			// get the sw install path
			string ss = System.IO.Path.GetDirectoryName(
				System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
			if (File.Exists(ss + "\\..\\..\\Sldworks.exe"))
			{
				ss += "\\..\\..";
			}
			string helpPath = ss + "\\lang\\" + App.CurrentLang + "\\toolbox.chm";
			Help h = new Help(helpPath);
			h.ShowTopic(sUrl);
		}
		/// <summary>
		/// Validates the tables, then saves them into the component in the same order as the Yes
		/// path of Window_Closing. A solver error is only shown and the window still closes.
		/// isClickOnOkOrCancel is set before Close, so Window_Closing does not prompt.
		/// </summary>
		private void OnOK(object sender, RoutedEventArgs e)
		{
			if (CheckValidDataTable() == false)
			{
				return;
			}

			int count = _the_fastener.ItemDataSet.Tables.Count;
			int iDatabaseTablesCount = iDatabaseTables.Count;

			// The steps run in the same order as in Window_Closing; resetTableNames must come
			// before restoreDataTables, which picks out config and properties by TableName.
			_the_fastener.resetConfiurableItems();
			resetTableNames();
			setUserDataset();
			restoreDataTables();

			isClickOnOkOrCancel = true;
			_the_fastener.LoadMetaDataOnImport();
			_the_fastener.Dirty = ToolboxDirtyFlags.DataTable;


			OnPropertyChanged("Title");
			_the_fastener.ResetSolver();
			if (_the_fastener.Solver != null)
			{
				ErrorEnums rz = _the_fastener.Solver.checkNewDataConfigs(null, null);
				if (rz != ErrorEnums.SOLVE_NO_ERROR)
				{
					string componentName = rz.ToString();
					string eMsg = _the_fastener.Solver.ErrorMessage;
					MessageBox.Show(eMsg);
				}
			}
			_the_fastener.Dirty = ToolboxDirtyFlags.Property | ToolboxDirtyFlags.Dataset;
			_the_fastener.Dirty = ToolboxDirtyFlags.Definition;
			OnPropertyChanged("Title");
			Close();
		}

        /// <summary>
        /// Sets the TBOX_ComponentSource value in the properties tab to UserAddedWithData, so a
        /// later Window_Loaded copies config as it is instead of rebuilding it. The name is in
        /// column 0 and the value in column 1.
        /// </summary>
        private void setUserDataset()
        {
            // getDatatableIndexByName returns 0 when no tab is named properties, so the first tab
            // would be scanned instead.
            int selindex = getDatatableIndexByName("properties");
            DataTable tmparry = iDatabaseTables[selindex].DatabaseTables;
            for (int i = 0; i < tmparry.Rows.Count; i++)
            {
                DataRow original = tmparry.Rows[i];
                if (original.ItemArray[0].ToString().Equals("TBOX_ComponentSource"))
                {
                    tmparry.Rows[i][1] = "UserAddedWithData";
                }

            }
        }
		/// <summary>
		/// Closes without saving; the edited copies are simply dropped, and the main window is
		/// refreshed when the Definition dirty flag is set.
		/// </summary>
		private void OnCancel(object sender, RoutedEventArgs e)
		{
			// cancel all changes if the flag is set
			if ((((ToolboxItemBase)_the_fastener).Dirty & ToolboxDirtyFlags.Definition) == ToolboxDirtyFlags.Definition)
			{
				App.RefreshWindow();
			}

			isClickOnOkOrCancel = true;
			Close();
		}

		/// <summary>
		/// Adds the full path of every file matching the part-file pattern in the folder and,
		/// recursively, in every subfolder; a missing folder adds nothing.
		/// </summary>
		private void ProcessFolder(string sFolderName,ref List<string> arrayFiles )
		{
			if (!Directory.Exists(sFolderName))
			{
				return;
			}

			DirectoryInfo dirInfo = new DirectoryInfo(sFolderName);

			FileInfo[] files = dirInfo.GetFiles("*.sldprt");
			
			if (files != null)
			{
				// Process files...
				foreach (FileInfo file in files)
				{
					arrayFiles.Add(file.FullName);
				}
			}
			// Recurse sub-directories
			DirectoryInfo[] dirs = dirInfo.GetDirectories();
			if (dirs != null)
			{
				foreach (DirectoryInfo dir in dirs)
				{
					ProcessFolder(dir.FullName , ref arrayFiles );
				}
			}
		}
		/// <summary>
		/// Returns the paths ProcessFolder collects under the folder, each folder's files before
		/// its subfolders.
		/// </summary>
		private List<string> iGetAllTBoxFiles(string newStandardDirPath)
		{
			List<string> result = new List<string>();

			// Process the folder
			ProcessFolder(newStandardDirPath, ref result);
			return result;
		}
		/// <summary>
		/// Opens the add-table dialog on the shared tab collection, then refreshes so any new tabs
		/// show.
		/// </summary>
		private void OnAddTable(object sender, RoutedEventArgs e)
		{
			PageToolboxDataTable_c dia;
			dia = new PageToolboxDataTable_c(_the_fastener, iDatabaseTables);
			dia.ShowDialog();

			_myTabControl.UpdateLayout();
			OnPropertyChanged("DataTables");
			DataTables[_selectedtabIndex].OnPropertyValueChanged("DatabaseTables");
			WindowGrid.UpdateLayout();
		}

		private void OnValidate(object sender, RoutedEventArgs e)
		{
			// Export the config table to tablename.xml and tablename.xsd next to the component file

			DataSet ds = _the_fastener.ItemDataSet;

			// Works on the component's ItemDataSet, not on the tabs being edited, so edits not yet
			// saved are not seen.
			foreach (DataTable table in ds.Tables)
			{
				string tableName = table.TableName;
				if (string.Equals(tableName, "config"))
				{
					try
					{
						// Files are written next to the component file and named after the table;
						// write errors are swallowed by the empty catch.
						String strFromPath = Path.GetDirectoryName(_the_fastener.Filename);
						XmlWriterSettings settings = new XmlWriterSettings();

						settings.Indent = true;
						settings.Encoding = System.Text.Encoding.UTF8;
						settings.CloseOutput = true;
						settings.CheckCharacters = true;
						settings.NewLineChars = "\r\n";
						String outFile = Path.Combine(strFromPath, tableName + ".xsd");
						using (XmlWriter writer = XmlWriter.Create(Path.Combine(strFromPath, tableName + ".xml"), settings))
						{
							// write schema and xml module
							table.WriteXml(writer);
							table.WriteXmlSchema(outFile);

							writer.Flush();
							writer.Close();
						}
						XmlReaderSettings settings1 = new
						XmlReaderSettings();
						settings1.Schemas.Add(strFromPath, outFile);
						settings1.ValidationType = ValidationType.Schema;
						XmlReader reader = XmlReader.Create(Path.Combine(strFromPath, tableName + ".xml"), settings1);
					}
					catch (Exception)
					{
					}
				}
			}
			// The solver is reset before solving so it works from the component's current data.
			_the_fastener.ResetSolver();
			ErrorEnums rv = _the_fastener.Solver.SolveAllConfigs(null, null);
			if (rv != ErrorEnums.NO_ERROR)
			{
				string aa = rv.ToString();
			}
		}

		/// <summary>
		/// Row headers show 1-based numbers; the third row shows "3". LoadingRow also runs when a
		/// row container is reused, so the number follows the row's current index.
		/// </summary>
		private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			var index = (e.Row.GetIndex() + 1).ToString();
			e.Row.Header = index;
		}

		/// <summary>
		/// Returns false when a row before rowIndex holds the same integer in colIndex; later rows
		/// and DBNull cells are ignored. e.g. numbers 10, 20, 10: row 2 returns false, rows 0 and 1
		/// return true.
		/// </summary>
		private bool IscheckforDuplicateValError(DataTable seltable, int rowIndex, int colIndex, int val)
		{
			bool res = true;
			for (int i = 0; i < seltable.Rows.Count; i++)
			{
				if (i == rowIndex)
					break;

				if (!(seltable.Rows[i][colIndex].GetType().Name.Equals("DBNull")))
				{
					int rw_val = System.Convert.ToInt32(seltable.Rows[i][colIndex]);

					if (val == rw_val)
					{
						return false;
					}
				}
			}
			return res;
		}
		private bool IscheckforDuplicateVal(DataTable seltable, int rowIndex, int colIndex, int val)
		{
			bool res = true;
			for (int i = 0; i < seltable.Rows.Count; i++)
			{
				if (!(i == rowIndex))
				{
					if (!(seltable.Rows[i][colIndex].GetType().Name.Equals("DBNull")))
					{
						int valnew = val;
						int rw_val = System.Convert.ToInt32(seltable.Rows[i][colIndex]);
					}
				}
			}
			return res;
		}
		/// <summary>
		/// Writes a committed text-box edit straight into the selected tab's table, with extra
		/// rules per table. Config: text columns take non-empty text, clearing Grid_Item_Name sets
		/// the row's type to Hidden, and Grid_Item_Number must be a positive integer. Properties:
		/// value cells of some names are checked or coerced. Other tables store any non-empty text.
		/// </summary>
		private void DataGrid_selctedCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{

			DataGrid dataGrid = sender as DataGrid;
			DataGridRow row = e.Row;
			DataGridColumn col = e.Column;
			string s = col.Header as string;
			int rIndex = FindRowIndex(row);
			DataTable seltable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
			int ncolINdex = seltable.Columns.IndexOf(s);
			FrameworkElement element = (FrameworkElement)e.EditingElement;


			if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
			{
				// The placeholder row has no table row yet, so nothing is written for it.
				if (rIndex < seltable.Rows.Count)
				{
					if (element is TextBox && rIndex < seltable.Rows.Count)
					{
						if (e.EditAction == DataGridEditAction.Commit)
						{
							if (s.Equals("Grid_Item_Name") || s.Equals("Dimension") || s.Equals("AltDataSource") ||
								s.Equals("ValueList") || s.Equals("RelationField") || s.Equals("OnFeatures") || s.Equals("OffFeatures") ||
								s.Equals("OrderBy")
								)
							{
								// Empty text is not written, so clearing one of these cells leaves
								// the old value in the table unless the binding writes it.
								if (!string.IsNullOrEmpty(((TextBox)element).Text))
								{
									seltable.Rows[rIndex][ncolINdex] = ((TextBox)element).Text;
								}
								else
								{
									// An empty name hides the row: column 2 is Grid_Item_Type, in
									// line with checkConfigTable's rule that only Hidden rows may
									// lack a name.
									if (s.Equals("Grid_Item_Name"))
									{
										seltable.Rows[rIndex][2] = "Hidden";
									}
								}
							}
							else if (s.Equals("Grid_Item_Number"))
							{
								// A number that does not parse, or is not positive, turns the
								// editor red instead of being stored.
								if (!string.IsNullOrEmpty(((TextBox)element).Text))
								{
									string tmpval = ((TextBox)element).Text;
									try
									{
										int i = System.Convert.ToInt32(tmpval);

										if (i > 0)
										{
											if (IscheckforDuplicateVal(seltable, rIndex, ncolINdex, i))
											{
												seltable.Rows[rIndex][ncolINdex] = i;
												element.ToolTip = null;
												if (i == 998)
												{
													// A 998 row with an empty name gets "comment", the
													// name checkConfigTable expects for that row.
													if (string.IsNullOrEmpty((string)seltable.Rows[rIndex][1]))
													{
														seltable.Rows[rIndex][1] = "comment";
													}
												}
											}
											else
											{
												((TextBox)element).Text = "";
												ToolTip tl = new ToolTip();
												tl.Content = "Duplicate value found";
												((Control)element).Background = System.Windows.Media.Brushes.Red;
												element.ToolTip = tl;

											}
										}
										else
										{
											((Control)element).Background = System.Windows.Media.Brushes.Red;
										}
									}
									catch (Exception)
									{
										ToolTip tl = new ToolTip();
										tl.Content = "invalid value";
										((FrameworkElement)element.Parent).ToolTip = tl;
										((Control)element).Background = System.Windows.Media.Brushes.Red;
									}
								}
							}
						}
					}
				}
			}
			else if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("properties"))
			{
				if (element is TextBox && rIndex < seltable.Rows.Count)
				{
					if (e.EditAction == DataGridEditAction.Commit)
					{
						if (s.Equals("value"))
						{
							DataGridRow row1 = e.Row;
							DataRowView dataRowView = row1.DataContext as DataRowView;
							DataRow dataRow = dataRowView.Row;

							// TBOX_Title is written even when the text is empty; the block below
							// marks an empty or blank title.
							if (dataRow.ItemArray[0].Equals("TBOX_Title"))
							{
								string val = ((TextBox)element).Text;
								for (int j = 0; j < seltable.Rows.Count; j++)
								{
									int nameindex = seltable.Columns.IndexOf("name");
									int valindex = seltable.Columns.IndexOf("value");
									if (seltable.Rows[j][nameindex].Equals("TBOX_Title"))
									{
										seltable.Rows[j][valindex] = ((TextBox)element).Text;
										break;
									}
								}
							}
						}
						// The checks below run only for non-empty text, so an empty value other
						// than the title is not written here.
						if (!string.IsNullOrEmpty(((TextBox)element).Text))
						{
							if (s.Equals("value"))
							{
								DataGridRow row1 = e.Row;
								DataRowView dataRowView = row1.DataContext as DataRowView;
								DataRow dataRow = dataRowView.Row;

								if (dataRow.ItemArray[0].Equals("TBOX_Title"))
								{
									string val = ((TextBox)element).Text;
									if (!string.IsNullOrEmpty(val) && !(string.IsNullOrWhiteSpace(val)))
									{
										((FrameworkElement)element.Parent).ToolTip = null;

										for (int j = 0; j < seltable.Rows.Count; j++)
										{
											int nameindex = seltable.Columns.IndexOf("name");
											int valindex = seltable.Columns.IndexOf("value");
											if (seltable.Rows[j][nameindex].Equals("TBOX_Title"))
											{
												seltable.Rows[j][valindex] = ((TextBox)element).Text;
												break;
											}
										}
									}
									else
									{
										ToolTip tl = new ToolTip();
										((FrameworkElement)element.Parent).ToolTip = tl;
										((Control)element).Background = System.Windows.Media.Brushes.Red;
									}
								}
								else if (dataRow.ItemArray[0].Equals("TBOX_Unit"))
								{
									string val = ((TextBox)element).Text;
									// Units accept mm or inch in any case; anything else is
									// cleared and the editor turned red.
									if (val.ToLower().Equals("mm", StringComparison.CurrentCultureIgnoreCase) ||
										val.ToLower().Equals("inch", StringComparison.CurrentCultureIgnoreCase))
									{
										((FrameworkElement)element.Parent).ToolTip = null;
										seltable.Rows[rIndex][ncolINdex] = ((TextBox)element).Text;
									}
									else
									{
										ToolTip tl = new ToolTip();
										tl.Content = "Enter MM or INCH units";
										((TextBox)element).Text = "";
										((FrameworkElement)element.Parent).ToolTip = tl;
										((Control)element).Background = System.Windows.Media.Brushes.Red;
									}
								}
								else if (dataRow.ItemArray[0].Equals("TBOX_IsSmartFastener")  ||
									dataRow.ItemArray[0].Equals("TBOX_IsStackComponent"))
								{
									string val = ((TextBox)element).Text;
									// true and false in any case are stored as typed; any other
									// text becomes "false".
									if (val.ToLower().Equals("true", StringComparison.CurrentCultureIgnoreCase) ||
										val.ToLower().Equals("false", StringComparison.CurrentCultureIgnoreCase))
									{
										seltable.Rows[rIndex][ncolINdex] = ((TextBox)element).Text;
									}
									else
									{
										seltable.Rows[rIndex][ncolINdex] = "false";
									}
								}
								else if (dataRow.ItemArray[0].Equals("TBOX_ComponentType"))
								{
									string val = ((TextBox)element).Text;

									try
									{
										int i = System.Convert.ToInt32(val);
										if (i > 0)
										{
											// Only the listed numeric codes are kept; any other
											// number, a non-positive value or non-numeric text is
											// stored as "999". e.g. "20" stays, "25" becomes
											// "999".
											if (i != 10 && i != 11 && i != 20 && i != 30 && i != 40 && i != 50 &&
												i != 60 && i != 70 && i != 80 && i != 90 && i != 100 && i != 110 && i != 120 && i != 130 && i != 140 && i != 150 && i != 160 && i != 999)
											{
												seltable.Rows[rIndex][ncolINdex] = "999";
											}
										}
										else
										{
											seltable.Rows[rIndex][ncolINdex] = "999";
										}
									}
									catch (Exception)
									{
										seltable.Rows[rIndex][ncolINdex] = "999";
									}									
								}
								else
								{
									seltable.Rows[rIndex][ncolINdex] = ((TextBox)element).Text;
								}
							}
						}
					}
				}
			}
			else
			{
				if (element is TextBox && rIndex < seltable.Rows.Count)
				{
					if (e.EditAction == DataGridEditAction.Commit)
					{
						// Text the column type cannot take makes the assignment throw, and the
						// catch leaves the cell as it was; e.g. "abc" in a double column.
						try
						{
							if (!string.IsNullOrEmpty(((TextBox)element).Text))
							{
								seltable.Rows[rIndex][ncolINdex] = ((TextBox)element).Text;
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// When a config row other than the first finishes editing, its Controller is set false, so
		/// rows after the first lose a Controller check whenever they are edited.
		/// </summary>
		private void DataGrid_selctedRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
		{
			DataGridRow row = e.Row;
			int rIndex = FindRowIndex(row);
			DataTable seltable = iDatabaseTables[_selectedtabIndex].DatabaseTables;
			if (iDatabaseTables[_selectedtabIndex].DataTableHeaderText.Equals("config"))
			{
				if (rIndex > 0 && rIndex < seltable.Rows.Count)
				{
					int ncolIndex = seltable.Columns.IndexOf("Controller");
					seltable.Rows[rIndex][ncolIndex] = false;
				}
			}
		}

		private void DataGrid_SelctedCellChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			foreach (var x in e.AddedCells)
			{
				DataGridColumn column = x.Column;
				FrameworkElement element = column.GetCellContent(x.Item);
			}

			foreach (var x in e.RemovedCells)
			{
				DataGridColumn column = x.Column;
			}
		}

		/// <summary>
		/// Tracks the selected tab. SelectionChanged also bubbles up from grids and combo boxes
		/// inside the tabs; their added items are row views or strings, not DataTableEdit, so only
		/// the tab control's own changes update _selectedtabIndex.
		/// </summary>
		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// cast the object to different known types
			var selector = sender as Selector;
			foreach (object value in e.AddedItems)
			{
				DataRow dr = value as DataRow;
				DataTableEdit sp = value as DataTableEdit;
				if (dr == null && sp != null && selector != null)
				{
					var index = selector.SelectedIndex;
					_selectedtabIndex = index;

					DataTableEdit selItmsp = selector.SelectedItem as DataTableEdit;
					DataTable selItmdt = selItmsp.DatabaseTables;
				}
			}
		}

		/// <summary>
		/// Raises PropertyChanged for the given name when anything has subscribed.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		/// <summary>
		/// Exposes iDatabaseTables under another name; the code uses both to reach the same
		/// collection.
		/// </summary>
		protected ObservableCollection<DataTableEdit> DataTables
		{
			get
			{
				return iDatabaseTables;
			}
			set
			{
				if (iDatabaseTables != null)
				{
					OnPropertyChanged("DataTables");
				}
			}
		}

		/// <summary>
		/// Index of the first tab whose header equals name, case-sensitively; 0 when none matches,
		/// which is also the first tab's index.
		/// </summary>
		public int getDatatableIndexByName(string name)
		{
			int tableName = 0;
			for (int i = 0; i < iDatabaseTables.Count; i++)
			{
				DataTableEdit edittable = iDatabaseTables[i];
				// comparing tha same table 
				if (edittable.DataTableHeaderText.Equals(name))
				{
					tableName = i;
					break;
				}
			}
			return tableName;
		}

		/// <summary>
		/// The running application object as tbConfigureApp; null when the application is of
		/// another type.
		/// </summary>
		private tbConfigureApp App
		{
			get { return Application.Current as tbConfigureApp; }
		}

        #region member variables
        /// <summary>
        /// One entry per tab in tab order, so its index matches the tab control's and
        /// _selectedtabIndex. Each entry holds the tab's working copy of a table (DatabaseTables)
        /// and its shown name (DataTableHeaderText).
        /// </summary>
        private ObservableCollection<DataTableEdit> iDatabaseTables;
        /// <summary>
        /// Grid_Item_Type choices, built once by dataGrid1_AutoGeneratingColumn and shared by every
        /// type combo box.
        /// </summary>
        public ObservableCollection<String> configItemTypeSource;
        private bool isManualEditCommit = false;
        /// <summary>
        /// Set by OnOK and OnCancel so Window_Closing neither asks nor saves again.
        /// </summary>
        private bool isClickOnOkOrCancel = false;
        /// <summary>
        /// Rows selected when a row header was right-clicked; held until the row-header menu opens
        /// and set to null when it closes.
        /// </summary>
        List<DataRowView> seletedItemsList = null;
        string errorOutPut = "";
        /// <summary>
        /// Filled in Window_Loaded; used by dataGrid_BeingingEdit to lock the name column.
        /// </summary>
        private List<string> staticPropertyTableItems;
        /// <summary>
        /// Filled in Window_Loaded; used by dataGrid_BeingingEdit to lock the value column.
        /// </summary>
        private List<string> nonEditablePropertyItems;
        #endregion
	}
}
