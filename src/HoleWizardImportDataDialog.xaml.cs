/*
 * Asks whether imported data should replace or be appended to existing data, as a modal dialog
 * whose caller reads DialogResult and then replaceData(). Replace and Append both close with
 * DialogResult true and differ only in the flag; Cancel closes with false. The flag keeps its
 * default of true unless the dialog is closed through Append.
 */
using SolidWorks.Interop.sldworks;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;


namespace ToolboxConfiguration
{
	/// <summary>
	/// Interaction logic for holeWizImportDataDialog.xaml
	/// </summary>
	public partial class holeWizImportDataDialog : Window
	{
		#region Class Member Variables

		private bool _replaceImportedData;
		PDMWEUtils _pdm;
        #endregion

        public holeWizImportDataDialog()
		{
			this.Owner = App.MainWindow;
			_pdm = PDMWEInit.InitToPDMWE("");
			this.CommandBindings.Add(
				new CommandBinding(
					ApplicationCommands.Help, HelpExecuted));

			InitializeComponent();
			// Defaults to replace, so a caller reading replaceData() after Cancel or the close
			// button sees true.
			this._replaceImportedData = true;
		}


		void OnInitWindow (object sender, RoutedEventArgs e)
		{
			// Starts with keyboard focus on the ReplaceData control.
			ReplaceData.Focus();
		}


		private void HelpExecuted (object sender, ExecutedRoutedEventArgs e)
		{
			App.ShowHelp("HIDD_TOOLBOX_CREATE_PASSWORD.htm");
		}

		private void OnReplaceData (object sender, RoutedEventArgs e)
		{
			_replaceImportedData = true;
			this.DialogResult = true;
			this.Close();
		}
		private void OnAppendData (object sender, RoutedEventArgs e)
		{
			_replaceImportedData = false;
			this.DialogResult = true;
			this.Close();
		}

		private void OnCancel (object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		public bool replaceData ()
		{
			return _replaceImportedData;
		}

		private void image_loaded (object sender, RoutedEventArgs e)
		{
			Image iconImage = sender as Image;

			if (iconImage != null)
			{
				 System.Drawing.Icon sysIcon = null;
				 ImageSource imgSource = null;

				sysIcon = System.Drawing.SystemIcons.Warning;
				// Converts the Win32 warning icon handle into a WPF bitmap source at its native
				// size, since an Image cannot show a System.Drawing.Icon directly.
				imgSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon (sysIcon.Handle,
						System.Windows.Int32Rect.Empty,
						System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
				iconImage.Source = imgSource;
			}
		}


		private void OnTextBoxKeyDownHandler(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == Key.Return || e.Key == Key.Return)
			{
				// Marking the key handled stops its KeyDown event from routing further.
				e.Handled = true;
			}

			if (e.Key == Key.Escape)
			{
				e.Handled = true;
			}
		}

		void DragWindow(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				// DragMove is only valid while the left button is down, hence the button check.
				this.DragMove();
			}

		}

		private void onCloseWindow(object sender, RoutedEventArgs e)
		{
			Close();
		}

		tbConfigureApp App
		{
			get
			{
				return Application.Current as tbConfigureApp;
			}
		}        
    }
}
