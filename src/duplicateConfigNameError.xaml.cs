using System.ComponentModel;
using System.Windows;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Checks the configuration names of a part with many configurations while showing that it
    /// works; the errors found are added to the errors handed in, and the window then closes.
    /// </summary>
    public partial class duplicateConfigNameError_c : Window
    {
        private ToolboxFile _the_fastener;
        private SolveErrors _errors;
        private BackgroundWorker _worker_thread;

        public duplicateConfigNameError_c(ToolboxFile theFastener, SolveErrors errors)
        {
            InitializeComponent();
            Owner = App.MainWindow;
            _the_fastener = theFastener;
            _errors = errors;
            _worker_thread = new BackgroundWorker();
            _worker_thread.DoWork += new DoWorkEventHandler(_worker_thread_DoWork);
            _worker_thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_thread_RunWorkerCompleted);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = App.GetResourceString(ResourceStrings.textDataErrors);
            ctlLabel.Content = _the_fastener.Title;
            _worker_thread.RunWorkerAsync();
        }

        private void _worker_thread_DoWork(object sender, DoWorkEventArgs e)
        {
            _the_fastener.Solver.checkConfigName(_the_fastener, _errors);
        }

        private void _worker_thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Close();
        }

        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }
}
