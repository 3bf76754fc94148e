using System.ComponentModel;
using System.Windows;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Builds the configurations of a part in the CAD host (or, with Settings.CreateParts, a part
    /// file per configuration) through SwConfigBuilder, on a worker thread; Cancel stops after the
    /// configuration being built. The window closes when done and shows what went wrong.
    /// </summary>
    public partial class WindowCreateConfigs : Window
    {
        private ToolboxFile _the_fastener;
        private BackgroundWorker _worker_thread;
        private string _error_msg;

        public WindowCreateConfigs(ToolboxFile theFastener)
        {
            InitializeComponent();
            Owner = App.MainWindow;
            _the_fastener = theFastener;
            _error_msg = "";
            _worker_thread = new BackgroundWorker();
            _worker_thread.WorkerSupportsCancellation = true;
            _worker_thread.DoWork += new DoWorkEventHandler(_worker_thread_DoWork);
            _worker_thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_thread_RunWorkerCompleted);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = App.GetResourceString(App.Settings.CreateParts ? ResourceStrings.textCreatingParts : ResourceStrings.textCreatingConfigs);
            ctlLabel.Content = _the_fastener.Title;
            _worker_thread.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a thread-pool thread; the error text is read after completion.
        /// </summary>
        private void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
        {
            SwConfigBuilder builder = new SwConfigBuilder(_the_fastener, _worker_thread);
            if (!builder.BuildConfigs())
            {
                _error_msg = string.IsNullOrEmpty(builder.ErrorMesssage) ? _the_fastener.ErrorMessage : builder.ErrorMesssage;
            }
        }

        /// <summary>
        /// The build solved the part again: the parts page shows the new table, which the save reads.
        /// </summary>
        private void _worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Close();
            App.RefreshWindow();
            if (_error_msg.Length > 0)
            {
                TbMessageBox.Show(_error_msg);
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            _worker_thread.CancelAsync();
        }

        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }
}
