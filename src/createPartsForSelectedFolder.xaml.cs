using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Builds the configurations (or, with Settings.CreateParts, the part files) of every enabled
    /// part below a folder in the CAD host through SwConfigBuilder, one part after the other on a
    /// worker thread. Each part's result is written as a line of the log file: its title, a tab,
    /// and "OK" or what went wrong.
    /// </summary>
    public partial class createPartsForSelectedFolder : Window
    {
        private ToolboxItemBase _selected_item;
        private string _log_filename;
        private List<ToolboxFile> _files;
        private BackgroundWorker _worker_thread;

        public createPartsForSelectedFolder(ToolboxItemBase selectedItem, string logFileName)
        {
            InitializeComponent();
            Owner = App.MainWindow;
            _selected_item = selectedItem;
            _log_filename = logFileName;
            _worker_thread = new BackgroundWorker();
            _worker_thread.WorkerReportsProgress = true;
            _worker_thread.WorkerSupportsCancellation = true;
            _worker_thread.DoWork += new DoWorkEventHandler(_worker_thread_DoWork);
            _worker_thread.ProgressChanged += new ProgressChangedEventHandler(_worker_thread_ProgressChanged);
            _worker_thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_thread_RunWorkerCompleted);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = App.GetResourceString(App.Settings.CreateParts ? ResourceStrings.textCreatingParts : ResourceStrings.textCreatingConfigs);
            _files = _selected_item.FilesBelow().FindAll(f => f.Enabled);
            ctlLabel.Content = _selected_item.Title + ": " + _files.Count;
            ctlProgress.Maximum = _files.Count;
        }

        private void OnStart(object sender, RoutedEventArgs e)
        {
            bStart.IsEnabled = false;
            _worker_thread.RunWorkerAsync();
        }

        /// <summary>
        /// Close stops after the part being built; the window closes when the worker ends.
        /// </summary>
        private void OnClose(object sender, RoutedEventArgs e)
        {
            if (_worker_thread.IsBusy)
            {
                _worker_thread.CancelAsync();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread.
        /// </summary>
        private void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
        {
            using (StreamWriter log = File.CreateText(_log_filename))
            {
                for (int i = 0; i < _files.Count && !_worker_thread.CancellationPending; i++)
                {
                    _worker_thread.ReportProgress(i, _files[i].Title);
                    SwConfigBuilder builder = new SwConfigBuilder(_files[i], _worker_thread);
                    if (builder.BuildConfigs())
                    {
                        log.WriteLine(_files[i].Title + "\tOK");
                    }
                    else
                    {
                        log.WriteLine(_files[i].Title + "\t" + (string.IsNullOrEmpty(builder.ErrorMesssage) ? _files[i].ErrorMessage : builder.ErrorMesssage));
                    }
                }
            }
        }

        private void _worker_thread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ctlProgress.Value = e.ProgressPercentage;
            ctlLabel.Content = e.UserState;
        }

        private void _worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Close();
            TbMessageBox.Show(e.Error != null ? e.Error.Message : "Created " + _log_filename);
        }

        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }
}
