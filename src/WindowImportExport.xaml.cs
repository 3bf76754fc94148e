/*
 * Runs a spreadsheet import into a ToolboxFile, or an export from one, on a BackgroundWorker while
 * this window shows a progress bar. The constructor wires the worker's handlers. Window_Loaded
 * sets the label and title for the chosen direction and starts the worker. DoWork hands the file
 * name, the worker and a reference to _error_msg to ExcelImportExport. The completion handler then
 * closes the window and shows any message left in _error_msg or carried by an exception.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SolidWorks.Interop.sldworks;
using sldtoolboxdata;


namespace ToolboxConfiguration
{
    /// <summary>
    /// Interaction logic for WindowImportExport.xaml
    /// </summary>
    public partial class WindowImportExport : Window
    {
        /// <summary>
        /// Source of the data for an export and target for an import; its Title is shown in the
        /// export label.
        /// </summary>
        private ToolboxFile _the_fastener;
        private BackgroundWorker _worker_thread;
        private string _filename;
        /// <summary>
        /// Written on the worker thread through the ref parameter of Import or Export, and read on
        /// the UI thread only after RunWorkerCompleted fires.
        /// </summary>
        private string _error_msg;
        private bool _export;

        /// <summary>
        /// Handlers and progress reporting are wired before Window_Loaded starts the worker.
        /// _error_msg starts empty so the completion handler shows a message only if Import or
        /// Export wrote one or threw an exception.
        /// </summary>
        public WindowImportExport(string sFilename, ToolboxFile theFastener, bool bExport)
        {
            InitializeComponent();
            Owner = App.MainWindow;
            _worker_thread = new BackgroundWorker();
            _worker_thread.DoWork += new DoWorkEventHandler(
              _worker_thread_DoWork);
            _worker_thread.RunWorkerCompleted +=
              new RunWorkerCompletedEventHandler(
              _worker_thread_RunWorkerCompleted);
            _worker_thread.ProgressChanged +=
              new ProgressChangedEventHandler(
              _worker_thread_ProgressChanged);
            // BackgroundWorker throws InvalidOperationException from ReportProgress unless this is
            // true, so ctlProgress could not move without it.
            _worker_thread.WorkerReportsProgress = true;
            _filename = sFilename;
            _the_fastener = theFastener;
            _export = bExport;
            _error_msg = "";
        }

        /// <summary>
        /// Load the window 
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // An export names the fastener in the label, while an import names the spreadsheet
            // file being read.
            if (_export)
            {
                ctlLabel.Content = String.Format(App.GetResourceString(ResourceStrings.msgExportingSpreadsheet), _the_fastener.Title);
                this.Title = App.GetResourceString(ResourceStrings.textTitleExporting);
            }
            else
            {
                ctlLabel.Content = String.Format(App.GetResourceString(ResourceStrings.msgImportingSpreadsheet), _filename);
                this.Title = App.GetResourceString(ResourceStrings.textTitleImporting);
            }
            // The worker starts only once the window has loaded, so the label, title and progress
            // bar are in place before any progress arrives.
            _worker_thread.RunWorkerAsync();
        }

        /// <summary>
        /// Import and Export progress handling
        /// </summary>
        private void _worker_thread_ProgressChanged(object sender,
          ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises ProgressChanged on the thread that started it, here the UI
            // thread, so the control can be set directly.
            this.ctlProgress.Value = e.ProgressPercentage;
        }

        private void _worker_thread_RunWorkerCompleted(
          object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress window closes first, so any message box appears on its own afterwards.
            Close();
            // A message written by Import or Export wins over an exception's text; an exception is
            // reported only when nothing was written.
            if (e.Error != null && _error_msg.Length == 0)
            {
                _error_msg = e.Error.Message;
            }
            if(_error_msg.Length>0)
            {
                TbMessageBox.Show(_error_msg);
            }
        }

        private void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
        {
            // A new ExcelImportExport is built for each run and given the worker whose
            // ProgressChanged drives ctlProgress.
            ExcelImportExport import = new ExcelImportExport(_filename, _worker_thread);
            // _error_msg is passed by ref so the operation can leave a message for the completion
            // handler.
            if (_export) import.Export(_the_fastener, ref _error_msg);
            else import.Import(_the_fastener, ref _error_msg);
        }
        private void onCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Get a reference to the application
        /// </summary>
        private tbConfigureApp App
        {
            // Through the "as" cast this is null when the running application is not a
            // tbConfigureApp, and every App.X use would then throw.
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }
    }
}
