/*
 * Modal prompt that shows a title and label given by the caller and puts focus on the text box. On
 * OK, an empty entry is rejected with an error message and the dialog stays open. Otherwise the
 * text is stored and the dialog closes with DialogResult true. InputValue stays null unless OK was
 * accepted.
 */
using System.Windows;
using System.Windows.Controls;

namespace ToolboxConfiguration
{
	/// <summary>
	/// Interaction logic for WindowStringInput.xaml
	/// </summary>
	public partial class WindowStringInput : Window
	{
		private string _input;
		private string _title;
		private string _label;

		public WindowStringInput(string sTitle, string sLabel)
		{
			Owner = App.MainWindow;
			
			_title = sTitle;
			_label = sLabel;

			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Title = _title;
			ctlLabel.Content = _label;
			ctlTextBox.Focus();
		}

		private void OnOK(object sender, RoutedEventArgs e)
		{
			// Text made only of spaces passes this check and is accepted.
			if (ctlTextBox.Text == null || ctlTextBox.Text == "")
			{
				TbMessageBox.ShowByKey(ResourceStrings.errBlankValue);
				return;
			}

			_input = ctlTextBox.Text;
			this.DialogResult = true;
			this.Close();
		}

		public string InputValue
		{
			get { return _input; }
		}
		tbConfigureApp App
		{
			get { return System.Windows.Application.Current as tbConfigureApp; }
		}
	}
}
