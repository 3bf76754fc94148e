using System.Windows;

namespace ToolboxConfiguration
{
	/// <summary>
	/// Shown by the zip page while it writes the archive.
	/// </summary>
	public partial class WindowZipCreator : Window
	{
		public WindowZipCreator()
		{
			Owner = App.MainWindow;

			InitializeComponent();
			Title = App.GetResourceString(ResourceStrings.msgBoxTitle);
		}

		tbConfigureApp App
		{
			get { return System.Windows.Application.Current as tbConfigureApp; }
		}
	}
}
