/*
 * Checks a single file in through PDMWEUtils on a BackgroundWorker while a progress bar runs, then
 * closes the window. Window_Loaded sets the texts and starts the work. On a failed check-in, a
 * message box shows the file name and the error text returned by the call. Cancel only requests
 * cancellation through the worker handed to CheckInFile.
 */
using System;
using sldtoolboxdata;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;

namespace ToolboxConfiguration
{
	/// <summary>
	/// Interaction logic for WindowSaveDatabase.xaml
	/// </summary>
	public partial class WindowSaveDatabase : Window
	{
		private BackgroundWorker _worker_thread;
		private string iFile;
		private PDMWEUtils iPdm;

		public WindowSaveDatabase(PDMWEUtils pdm, string sFile)
		{
			Owner = App.MainWindow;

			InitializeComponent();
			iPdm = pdm;
			iFile = sFile;

			_worker_thread = new BackgroundWorker();
			_worker_thread.DoWork += new DoWorkEventHandler(_worker_thread_CheckIn_DoWork);
			_worker_thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_thread_CheckIn_RunWorkerCompleted);
			_worker_thread.ProgressChanged += new ProgressChangedEventHandler(_worker_thread_CheckIn_ProgressChanged);
			_worker_thread.WorkerSupportsCancellation = true;
			_worker_thread.WorkerReportsProgress = true;

			// The scale is fixed at 100, while each report adds 18. Six reports reach 108, which
			// the bar limits to its maximum.
			ctlProgress.Maximum = 100;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Title = App.GetResourceString(ResourceStrings.msgBoxTitle);
			ctlLabel.Content = App.GetResourceString(ResourceStrings.textSavingDatabase);

			_worker_thread.RunWorkerAsync();
		}

		private void OnClickCancel(object sender, RoutedEventArgs e)
		{
			_worker_thread.CancelAsync();
		}

		private void _worker_thread_CheckIn_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Ignores the reported percentage, so even the final ReportProgress(100) adds only 18.
			ctlProgress.Value += 18;
		}

		private void _worker_thread_CheckIn_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			this.Close();
		}

		private void _worker_thread_CheckIn_DoWork(object sender, DoWorkEventArgs e)
		{
			string sError = "";
			// sError is filled through ref by CheckInFile and is used only in the failure message.
			if (!iPdm.CheckInFile(iFile, true, 0, true, _worker_thread, ref sError))
				MessageBox.Show(String.Format(App.GetResourceString(ResourceStrings.errUnableToCheckInFile), iFile, sError), App.GetResourceString(ResourceStrings.msgBoxTitle), MessageBoxButton.OK, MessageBoxImage.Error);

			// This final report is sent whether the check-in succeeded or failed. The sleep delays
			// completion, and so the closing, by 70 ms.
			_worker_thread.ReportProgress(100);
			Thread.Sleep(70);
		}

		tbConfigureApp App
		{
			get { return System.Windows.Application.Current as tbConfigureApp; }
		}
	}	// public partial class WindowSaveDatabase : Window
} // namespace ToolboxConfiguration
