/*
 * Purges data for the selected toolbox item by running swPurgeDataWorker.PurgeData on a
 * BackgroundWorker, then closes. The three set methods only take effect if called before
 * Window_Loaded starts the worker, because DoWork copies their fields into the purge worker. For a
 * directory, the bar's maximum is the number of files found recursively, and each progress report
 * adds one. For any other item, the bar is indeterminate and a wait cursor shows until completion.
 * Cancel only requests cancellation through the BackgroundWorker handed to the purge worker.
 */
using System;
using ExcelXL = Microsoft.Office.Interop.Excel;
using Interop = SolidWorks.Interop.sldworks;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Resources;
using sldtoolboxdata;
using sldtoolboxconfigureaddin;
using System.ComponentModel;

namespace ToolboxConfiguration
{
	/// <summary>
	/// Interaction logic for windowPurgeInactiveData.xaml
	/// </summary>
	public partial class windowPurgeInactiveData : Window
	{
		sldtoolboxdata.ToolboxItemBase _the_Selected_Item;
		private BackgroundWorker _worker_thread;
		private ToolboxDirectory _the_Library;
		/// <summary>
		/// True only when Window_Loaded swapped in the wait cursor, so completion knows whether to
		/// restore oldCursor.
		/// </summary>
		private bool cursorReset = false;
		private int NumComponent;
		private System.Windows.Input.Cursor oldCursor;
		private bool _savePurgeReport = false;
		private string _savePurgeReportFolder = "";
		private bool _purgeDisabledHardware = false;

        public windowPurgeInactiveData(sldtoolboxdata.ToolboxItemBase theFastener, ToolboxDirectory tdLibrary)
		{
			Owner = App.MainWindow;
			_the_Library = tdLibrary;
			_the_Selected_Item = theFastener;

			InitializeComponent();

			_worker_thread = new BackgroundWorker();
			_worker_thread.DoWork += new DoWorkEventHandler(_worker_thread_DoWork);
			_worker_thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_thread_RunWorkerCompleted);
			_worker_thread.ProgressChanged += new ProgressChangedEventHandler(_worker_thread_ProgressChanged);
			_worker_thread.WorkerSupportsCancellation = true;
			_worker_thread.WorkerReportsProgress = true;

			cursorReset = false;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Title = App.GetResourceString(ResourceStrings.msgBoxTitle);
			if (_the_Selected_Item is ToolboxDirectory)
			{
				// Reset before counting, because getNumberOfFiles only ever increments.
				NumComponent = 0;
                getNumberOfFiles(_the_Selected_Item);
				ctlPurgeProgress.Maximum = (double)NumComponent;
				ctlLabel.Content = App.GetResourceString(ResourceStrings.textPurgeFolderData);
			}
			else
			{
				ctlLabel.Content = App.GetResourceString(ResourceStrings.textPurgePartData);
				ctlPurgeProgress.IsIndeterminate = true;

				// show wait cursor, start the background worker
				oldCursor = Cursor;
				Cursor = Cursors.Wait;
				// The directory branch never changes the cursor, so only this branch sets the
				// flag.
				cursorReset = true;
			}

			_worker_thread.RunWorkerAsync();
		}

		/// <summary>
		/// Recurses into subdirectories and counts ToolboxFile children; null Children and other
		/// child types add nothing. For example, two files plus a subfolder holding three files
		/// give 5.
		/// </summary>
		private void getNumberOfFiles(ToolboxItemBase tib)
		{
			if (tib.Children != null)
			{
				foreach (ToolboxItemBase tibChild in tib.Children)
				{
					if (tibChild as ToolboxDirectory != null)
						getNumberOfFiles(tibChild);
					else if (tibChild as ToolboxFile != null)
						NumComponent++;
				}
			}
		}

		private void OnClickCancel(object sender, RoutedEventArgs e)
		{
			_worker_thread.CancelAsync();
		}

		private void _worker_thread_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Each report advances one step; in indeterminate mode the value has no visible
			// effect.
			ctlPurgeProgress.Value += 1;

			if (e.UserState != null)
			{
				String msg = e.UserState as string;
				if (!String.IsNullOrEmpty(msg))
				{
				}
			}
		}

		private void _worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Restores the cursor saved in Window_Loaded, which happens only for non-directory
			// items.
			if (cursorReset)
				Cursor = oldCursor;

			// Closes on every outcome; an error from the worker is shown to the user first.
			if (e.Error != null)
				MessageBox.Show(this, e.Error.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);

			this.Close();
		}

		private void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
		{
			// The purge worker receives this BackgroundWorker, which is its only route for
			// progress reports and cancellation checks here.
			swPurgeDataWorker swDataWorker = new swPurgeDataWorker(_the_Selected_Item, _the_Library, _worker_thread);
			swDataWorker.reportRequired = _savePurgeReport;
			swDataWorker.reportFolder = _savePurgeReportFolder;
			swDataWorker.purgeDisabled = _purgeDisabledHardware;
			swDataWorker.PurgeData();
		}

		public void setsavePurgeReport(bool value)
		{
			_savePurgeReport = value;
		}

		public void setsavePurgeReportFolder(string folder)
		{
			_savePurgeReportFolder = folder;
		}

		public void setpurgeDisabledHardware(bool value)
		{
			_purgeDisabledHardware = value;
		}

		tbConfigureApp App
		{
			get { return System.Windows.Application.Current as tbConfigureApp; }
		}
	}
}
