/*
 * Saves a toolbox library on a BackgroundWorker while this window shows progress, then closes
 * itself when the work ends. The constructor wires the worker handlers and sizes the progress bar.
 * Window_Loaded sets the texts and starts the worker. Cancel only requests cancellation, which
 * reaches the save through the worker passed to ToolboxLibrary.Save. Callers read SaveResults and
 * ErrorString after the window has closed.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Zip;
using sldtoolboxdata;
using Microsoft.Win32;
using System.Data.SQLite;
using PDMWorksEnterpriseToolbox;
using Xceed.FileSystem;
using sldtoolboxconfigureaddin;
using System.ComponentModel;

using Interop = SolidWorks.Interop.sldworks;

namespace ToolboxConfiguration
{
	/// <summary>
	/// Interaction logic for WindowSave.xaml
	/// </summary>
	public partial class WindowSave : Window
	{
		private BackgroundWorker _worker_thread;
		private ToolboxLibrary iLibrary;
		private string iErrorString;
		private ErrorEnums iSaveResults;

		public WindowSave(ToolboxLibrary tbLibrary)
		{
			this.Owner = App.MainWindow;
			
			InitializeComponent();
			iLibrary = tbLibrary;

			_worker_thread = new BackgroundWorker();
			_worker_thread.DoWork += new DoWorkEventHandler(_worker_thread_DoWork);
			_worker_thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_thread_RunWorkerCompleted);
			_worker_thread.ProgressChanged += new ProgressChangedEventHandler(_worker_thread_ProgressChanged);
			_worker_thread.WorkerSupportsCancellation = true;
			_worker_thread.WorkerReportsProgress = true;

			// Each progress report adds one step, so the maximum is counted in reports. For
			// example, 10 dirty files give 10, or 20 when PDM utilities are valid.
			ctlProgress.Maximum = tbLibrary.DirtyFileCount;
			// other transaction involves saving configurations too
			if (ToolboxLibrary.PDMUtils != null && ToolboxLibrary.PDMUtils.IsValid())
			{
				ctlProgress.Maximum = tbLibrary.DirtyFileCount * 2;
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Title = App.GetResourceString(ResourceStrings.msgBoxTitle);
			ctlLabel.Content = App.GetResourceString(ResourceStrings.msgSavingChanges);

			_worker_thread.RunWorkerAsync();
		}

		private void OnClickCancel(object sender, RoutedEventArgs e)
		{
			_worker_thread.CancelAsync();
		}

		private void _worker_thread_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Ignores the reported percentage and advances exactly one step per report.
			ctlProgress.Value++;
		}

		private void _worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
            // Closes on every outcome; the result stays readable through SaveResults and
            // ErrorString.
            this.Close(); 
		}

		/// <summary>
		/// Runs on the worker thread, so it only stores the result and message in fields for the
		/// caller instead of touching the UI.
		/// </summary>
		private void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
		{
			iSaveResults = iLibrary.Save(_worker_thread);
			if (iSaveResults != ErrorEnums.eOK)
			{
				if (iSaveResults == ErrorEnums.eSaveCouldNotWriteIndexFile)
				{ 
					iErrorString = App.GetResourceString(ResourceStrings.msgErrWriteIndexFile);
					return;
				}
				else if (iSaveResults == ErrorEnums.eSaveCouldNotWriteIndexFile)
				{
					iErrorString = App.GetResourceString(ResourceStrings.msgErrFindIndexFile);
					return;
				}
				else
				{
					// Any other failure takes the library's own accumulated error text.
					iErrorString = iLibrary.ErrorMessages;
				}
			}
		}

		public ErrorEnums SaveResults
		{
			get { return iSaveResults; }
		}

		public string ErrorString
		{
			get { return iErrorString; }
		}

		tbConfigureApp App
		{
			get { return System.Windows.Application.Current as tbConfigureApp; }
		}
	}
}
