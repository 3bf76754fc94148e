/*
 * Dialog that asks for a new column or table name. checkTextLength, set only by the three-argument
 * constructor, chooses table-name rules, including a 31-character limit, over column-name rules.
 * Enter or OK checks for emptiness, the exclusion set and the chosen character rules, then closes
 * with DialogResult true. Escape or Cancel closes with false, and Canceled mirrors the outcome. A
 * wintexts instance, built once the window loads, supplies the bound label text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace ToolboxConfiguration
{
	/// <summary>
	/// Interaction logic for newDataTableName.xaml
	/// </summary>
	public partial class newDataTableName_c : Window
	{
		private bool _window_loaded;
		/// <summary>
		/// Names already in use. Lookups upper-case the input, so only upper-case entries can
		/// match.
		/// </summary>
		private HashSet<string> _excludeNameList;
		private string iTitle="";
		private string istaticText;
		public wintexts newText;
		/// <summary>
		/// True selects table-name rules and the typing cap; false selects column-name rules.
		/// </summary>
		private bool checkTextLength;

		public newDataTableName_c(HashSet<string> excludeNameList)
		{
			InitializeComponent();
			checkTextLength = false;
			addHelp();
			this.Title = this.App.GetResourceString(ResourceStrings.textInsertColumn);
			istaticText = this.App.GetResourceString(ResourceStrings.textColumnName);
			_excludeNameList = excludeNameList;
		}

		public newDataTableName_c(string initName, HashSet<string> excludeNameList)
		{
			InitializeComponent();
			this.ResponseDataTableText = initName;
			addHelp();
			checkTextLength = false;
			iTitle = "Rename Column";
			this.Title = this.App.GetResourceString(ResourceStrings.textRenameColumn);
			istaticText = this.App.GetResourceString(ResourceStrings.textColumnName);
			_excludeNameList = excludeNameList;
		}
		public void addHelp()
		{
			this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, new ExecutedRoutedEventHandler(HelpExecuted)));
		}
		public newDataTableName_c(string initName, bool checkName,HashSet<string> excludeNameList)
		{
			InitializeComponent();
			this.ResponseDataTableText = initName;
			addHelp();
			checkTextLength = checkName;
			iTitle = "Rename Table";
			this.Title = this.App.GetResourceString(ResourceStrings.textRenameTable);
			istaticText = this.App.GetResourceString(ResourceStrings.textTableName);
			_excludeNameList = excludeNameList;
		}

        private void Window_Activated(object sender, EventArgs e)
        {
            this.Topmost = true;
        }
        private void DragWindow(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
				DragMove();
		}
		private void OnFocusTextBox(object sender, RoutedEventArgs e)
		{
			TextBox tb;
			if (sender is TextBox)
			{
				tb = (TextBox)sender;
				tb.SelectAll();
			}
		}

		private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.App.ShowHelp("HIDD_TOOLBOX_CUSTOM_PROPERTY.html");
		}

		public string Titlename
		{
			get { return iTitle; }
			set { iTitle = value; }
		}

		private void onCloseWindow(object sender, RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// In table mode, typing is swallowed while the box holds 31 or more characters and nothing
		/// is selected. With a selection, typing replaces it, so the input passes.
		/// </summary>
		private void textbox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			if (checkTextLength)
			{
				var textBox = (TextBox)sender;
				if (textBox.SelectedText.Length <= 0)
				{
					e.Handled = textBox.Text.Length >= 31;
					return;
				}
			}
			base.OnPreviewTextInput(e);
		}

		private void TextBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				this.Canceled = true;
				this.DialogResult = false;
				this.Close();
			}
			else if (e.Key == Key.Return)
			{
				if (e.Key == Key.Return)
				{
					var textbox = (TextBox)sender;
					var pasteText = textbox.Text;
					// Empty or whitespace-only text is ignored and the dialog stays open.
					if (string.IsNullOrEmpty(pasteText) || (string.IsNullOrWhiteSpace(pasteText)))
					{
						return;
					}

					// The name is trimmed before lookup here but not in BtnOk_Click, so " abc "
					// matches ABC on Enter but not on OK.
					if ((_excludeNameList.Count > 0) && (_excludeNameList.Contains(ResponseDataTableText.Trim().ToUpper())))
					{
						if (checkTextLength)
						{
							TbMessageBox.Show(string.Format(this.App.GetResourceString(ResourceStrings.errTableNameExist), ResponseDataTableText));
						}
						else
						{
							TbMessageBox.Show(string.Format(this.App.GetResourceString(ResourceStrings.errTableColumnNameExist), ResponseDataTableText));
						}
						return;
					}
					if (checkTextLength)
					{
						if (CheckSheetNameOnRename(ResponseDataTableText))
							return;
					}
					else
					{
						if (CheckDataColumnNameOnRename(ResponseDataTableText))
							return;
					}
					// Handled stops the Enter key from reaching other handlers before the dialog
					// closes.
					e.Handled = true;
					this.Canceled = false;
					this.DialogResult = true;
					this.Close();
				}
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// The guard builds the data context once even if Loaded fires again; it uses the title
			// and label text set by the constructor.
			if (!_window_loaded)
			{
				newText = new wintexts(iTitle, istaticText);
				this.DataContext = newText;
				_window_loaded = true;
				ResponseDataTableName.Focus();
			}
		}
		/// <summary>
		/// Reads and writes the text box directly, so constructors can preset it after
		/// InitializeComponent.
		/// </summary>
		public string ResponseDataTableText
		{
			get { return ResponseDataTableName.Text; }
			set { ResponseDataTableName.Text = value; }
		}

		public bool Canceled { get; set; }

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(ResponseDataTableText))
			{
				return;
			}
			if (string.IsNullOrWhiteSpace(ResponseDataTableText))
			{
				return;
			}
			if ((_excludeNameList.Count > 0) && (_excludeNameList.Contains(ResponseDataTableText.ToUpper())))
			{
				if (checkTextLength)
				{
					TbMessageBox.Show(string.Format(this.App.GetResourceString(ResourceStrings.errTableNameExist), ResponseDataTableText));
				}
				else
				{
					TbMessageBox.Show(string.Format(this.App.GetResourceString(ResourceStrings.errTableColumnNameExist), ResponseDataTableText));
				}
				return;
			}
			if (checkTextLength)
			{
				if (CheckSheetNameOnRename(ResponseDataTableText))
					return;
			}
			else
			{
				if (CheckDataColumnNameOnRename(ResponseDataTableText))
					return;
			}
			this.Canceled = false;
			this.DialogResult = true;
			this.Close();
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Canceled = true;
			this.DialogResult = false;
			this.Close();
		}

		/// <summary>
		/// Returns true after showing a message when the name contains . ( ) / or a backslash, a
		/// double quote, or a square bracket; false means the name is accepted.
		/// </summary>
		public bool CheckDataColumnNameOnRename(string columnName)
		{
			var result = false;
			var regex_1 = new Regex("[.()/\\\\]");
			if (regex_1.IsMatch(columnName))
			{
				var msg = "Column name cannot contain ";
				msg += " \\ / . [ ] ( ) | ";
				TbMessageBox.Show(msg);
				return true;
			}
			if (columnName.Contains("\""))
			{
				var msg = "Column name cannot contain ";
				msg += " \\ / . [ ] ( ) | ";
				TbMessageBox.Show(msg);
				return true;
			}
			if (columnName.Contains("[") || columnName.Contains("]"))
			{
				var msg = "Column name can not contain ";
				msg += " \\ / . [ ] ( ) | ";
				TbMessageBox.Show(msg);
				return true;
			}
			return result;
		}

		/// <summary>
		/// Returns true, meaning rejected, when the name contains any character in the pattern, a
		/// double quote or a square bracket. Names over 31 characters are also rejected, matching
		/// the sheet-name limit cited for Excel export.
		/// </summary>
		public bool CheckSheetNameOnRename(string sheetsName)
		{
			var result = false;

			var regex_1 = new Regex(@"[*@?<>|{}^!#%:'()/\\]");
			if (regex_1.IsMatch(sheetsName))
			{
				var msg = "Table name cannot contain ";
				msg += " \\ / : * ? \" ! @ # ^ % [ ] < > ( ) | @ ' { }";
				TbMessageBox.Show(msg);
				return true;
			}
			if (sheetsName.Contains("\""))
			{
				var msg = "Table name cannot contain ";
				msg += " \\ / : * ? \" ! @ # ^ % [ ] < > ( ) | @ ' { }";
				TbMessageBox.Show(msg);
				return true;
			}
			if (sheetsName.Contains("[") || sheetsName.Contains("]"))
			{
				var msg = "Table name cannot contain ";
				msg += " \\ / : * ? \" ! @ # ^ % [ ] < > ( ) | @ ' { }";
				TbMessageBox.Show(msg);
				return true;
			}
			if (sheetsName.Length > 31)
			{
				var msg = "";
				msg = "Data table names should not exceed 31 characters in order to export data to Microsoft Excel. \n \n";
				TbMessageBox.Show(msg);
				return true;
			}

			return result;
		}

		private tbConfigureApp App { get { return Application.Current as tbConfigureApp; } }
	
	}

	/// <summary>
	/// Binding source for the dialog's label; only the label text is kept and is exposed as
	/// TBoxHeader.
	/// </summary>
	public class wintexts
	{
		private string istaticText;

		public wintexts(string wintitle,string wintext)
        {
			istaticText = wintext;
        }

		public string TBoxHeader {get { return istaticText; } set { istaticText = value; }}
	}

}
