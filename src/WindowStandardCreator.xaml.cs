/*
 * Status window shown while a hardware standard is copied or deleted; bCopy picks which label and
 * title are shown. StandardName must be set before the window's source is initialized, because
 * OnSourceInitialized formats it into the label. When the window closes after a copy, it looks the
 * standard up by name in the database. If a row is found, it adds a new HwStandard to the
 * collection's Children. DeleteParts only stores its value.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
	/// <summary>
	/// Interaction logic for WindowStandardCreator.xaml
	/// </summary>
	public partial class WindowStandardCreator : Window
	{
		private HwStandards _all_stds;
		private bool _copy_standard;
		private bool _delete_parts;
		private string _standard_name;

		public WindowStandardCreator(HwStandards allStds, bool bCopy)
		{
			Owner = App.MainWindow;
			
			InitializeComponent();
			
			_copy_standard = bCopy;
			_all_stds = allStds;
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			if (_copy_standard)
			{
				ctlLabel.Content = String.Format(App.GetResourceString(ResourceStrings.msgCreatingStandard), _standard_name);
				Title = App.GetResourceString(ResourceStrings.textTitleCreatingStandard);
			}
			else
			{
				ctlLabel.Content = String.Format(App.GetResourceString(ResourceStrings.msgDeletingStandard), _standard_name);
				Title = App.GetResourceString(ResourceStrings.textTitleDeletingStandard);
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_copy_standard)
			{
				// Doubling single quotes escapes the name inside the SQL literal, so O'Neil
				// becomes O''Neil. A null name is searched as an empty string.
				string safeName = (_standard_name ?? "").Replace("'", "''");
				using (RsStandards rsStds = new RsStandards(_all_stds.Database, "Select * from Standards where [name]='" + safeName + "'", true))
				{
					// If no row has that name, nothing is added to Children.
					if (!rsStds.IsEOF())
						_all_stds.Children.Add(new HwStandard(_all_stds.Database, rsStds, _all_stds));
				}
			}
		}

		public String StandardName { set { _standard_name = value; } }
		public bool DeleteParts { set { _delete_parts = value; } }

		tbConfigureApp App
		{
			get { return System.Windows.Application.Current as tbConfigureApp; }
		}

		/// <summary>
		/// MouseDown event of Border control allows for dragging of window
		/// </summary>
		private void DragWindow(object sender, MouseButtonEventArgs e)
		{
			// Only the left button starts a drag, since DragMove needs the left button held down.
			if (e.ChangedButton == MouseButton.Left)
				DragMove();
		}
	}
}
