using System;
using System.IO;
using System.Windows;
using sldtoolboxdata;
using sldtoolboxconfigureaddin;

namespace ToolboxConfiguration
{
    /// <summary>
    /// The configuration program. Its one argument is the library folder: browser\ holds the part
    /// files and lang\&lt;CurrentLang&gt;\ the .sldedb database and the column-name translations.
    /// </summary>
    public partial class tbConfigureApp : Application, IToolboxConfigureAppCallback
    {
        private const string TranslationFileName = "translations.xml";

        private string _library_path;
        private string _database_file;
        private DbDatabase _database;
        private AccessControl _access_control;
        private ToolboxSettings _settings;
        private StringTranslation _string_translator;
        private ToolboxLibrary _toolbox_library;
        private HwTopNode _top_node;
        private tbcAddinManager _addin_manager;
        private int _current_page;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            string sError = "";
            if (e.Args.Length < 1 || !Directory.Exists(e.Args[0]))
            {
                StartFailed(ResourceStrings.errFailedToGetSupportPaths, "");
                return;
            }
            _library_path = Path.GetFullPath(e.Args[0]);

            string sLangPath = Path.Combine(_library_path, "lang", CurrentLang);
            string[] databases = Directory.Exists(sLangPath) ? Directory.GetFiles(sLangPath, "*.sldedb") : new string[0];
            if (databases.Length == 0)
            {
                StartFailed(ResourceStrings.errNoLocalDB, sLangPath);
                return;
            }
            _database_file = databases[0];
            SetDatabaseWritable(true);
            _database = new DbDatabase(_database_file, true);
            if (!_database.Open(false, ref sError))
            {
                StartFailed(ResourceStrings.errTextFailOpenDatabse, sError);
                return;
            }

            _access_control = new AccessControl(_database);
            _access_control.CheckOutLicense();
            _settings = new ToolboxSettings();
            _string_translator = new StringTranslation(Path.Combine(sLangPath, TranslationFileName));
            try
            {
                _toolbox_library = new ToolboxLibrary(_database, ToolboxPartsPath, PDMWEInit.InitToPDMWE(""));
            }
            catch (Exception ex)
            {
                StartFailed(ResourceStrings.errTextFailedTBLoadLibrary, ex.Message);
                return;
            }
            _top_node = new HwTopNode(_database);

            _addin_manager = new tbcAddinManager();
            _addin_manager.Initialize(this);

            MainWindow = new ToolboxConfigureNavigation();
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (_access_control != null)
                _access_control.CheckInLicense();
            if (_addin_manager != null)
                _addin_manager.Shutdown();
            if (_database != null)
                _database.Close();
            base.OnExit(e);
        }

        private void StartFailed(ResourceStrings eMessage, string sDetail)
        {
            TbMessageBox.Show(GetResourceString(eMessage) + " " + sDetail, ResourceStrings.msgBoxTitle);
            Shutdown(1);
        }

        public string GetResourceString(ResourceStrings key)
        {
            string s = ToolboxConfiguration.Properties.Resources.ResourceManager.GetString(key.ToString());
            return s ?? key.ToString();
        }

        public DbDatabase Database
        {
            get { return _database; }
        }

        public string CurrentLang
        {
            get { return "english"; }
        }

        public string ToolboxPartsPath
        {
            get { return Path.Combine(_library_path, "browser"); }
        }

        public string MaterialPath
        {
            get { return Path.Combine(_library_path, "lang", CurrentLang, "materials.xml"); }
        }

        public AccessControl ToolboxAccessControl
        {
            get { return _access_control; }
        }

        public ToolboxSettings Settings
        {
            get { return _settings; }
        }

        public StringTranslation StringTranslator
        {
            get { return _string_translator; }
        }

        public ToolboxLibrary ToolboxLibrary
        {
            get { return _toolbox_library; }
        }

        public HwTopNode TopNode
        {
            get { return _top_node; }
        }

        /// <summary>
        /// The page the frame shows.
        /// </summary>
        public int CurrentPage
        {
            get { return _current_page; }
            set { _current_page = value; }
        }

        /// <summary>
        /// The page a page change leaves: it stays current while the change is refused.
        /// </summary>
        public int PreviousPage
        {
            get { return _current_page; }
        }

        // State the parts page keeps across its visits.
        public bool _TB_importSelected { get; set; }
        public bool _HW_importSelected { get; set; }
        public bool _expand_taskpane_rmbitem { get; set; }
        public string _taskpane_rmbitem
        {
            get { return ""; }
        }

        /// <summary>
        /// True while the database file cannot be written, so no change could be saved.
        /// </summary>
        public bool BlockAllSaves
        {
            get { return _database == null || _database.GetReadOnly(); }
        }

        public bool isBackupVisible
        {
            get { return _access_control != null && _access_control.Is3DX(); }
        }

        public string HelpFilename
        {
            get { return Path.Combine(Path.GetDirectoryName(AppUtils.GetExecutablePath()), "lang", CurrentLang, "toolbox.chm"); }
        }

        public string HelpTopic
        {
            get { return _help_topic; }
        }
        private string _help_topic = "HIDD_TOOLBOX_HOME_PAGE.htm";

        public void ShowHelp(string sTopic)
        {
            _help_topic = sTopic;
            new Help(HelpFilename).ShowChmTopic(sTopic);
        }

        public bool NeedsSave
        {
            get
            {
                return (_access_control != null && _access_control.IsDirty)
                    || (_settings != null && _settings.IsDirty)
                    || (_top_node != null && _top_node.NeedsSave)
                    || (_toolbox_library != null && _toolbox_library.DirtyFileCount > 0);
            }
        }

        /// <summary>
        /// Saves the permissions, the settings, the hole standards and the library; a database
        /// kept in a vault is then checked in. False when any part fails.
        /// </summary>
        public bool Save()
        {
            bool bSuccess = true;
            string sError = "";
            if (_access_control.IsDirty && !_access_control.Save(ref sError))
                bSuccess = false;
            if (_settings.IsDirty && !_settings.Save(ref sError))
                bSuccess = false;
            if (_top_node.NeedsSave)
            {
                if (_top_node.Save(ref sError))
                    _top_node.NeedsSave = false;
                else
                    bSuccess = false;
            }
            if (_toolbox_library.DirtyFileCount > 0)
            {
                WindowSave winSave = new WindowSave(_toolbox_library);
                winSave.ShowDialog();
                if (winSave.SaveResults != ErrorEnums.eOK)
                {
                    bSuccess = false;
                    sError += winSave.ErrorString;
                }
            }
            if (!bSuccess)
            {
                TbMessageBox.Show(GetResourceString(ResourceStrings.errTextFailedSaveDatabase) + " " + sError, ResourceStrings.msgBoxTitle);
                return false;
            }

            PDMWEUtils pdm = PDMWEInit.InitToPDMWE(_database_file);
            if (pdm != null && pdm.IsValid())
            {
                new WindowSaveDatabase(pdm, _database_file).ShowDialog();
            }
            return true;
        }

        /// <summary>
        /// Closing without saving drops the unsaved changes: the next start reads the database again.
        /// </summary>
        public void OnCloseWithoutSave()
        {
        }

        /// <summary>
        /// Records for this user that the library has been configured.
        /// </summary>
        public void SetConfigured(bool bConfigured, bool bReverted)
        {
            TbReg reg = new TbReg("General");
            reg.SetValue("Configured", bConfigured);
        }

        /// <summary>
        /// The database file is writable only while the program runs: it is made writable at the
        /// start and read-only again at the close. Where the user may not change the file, it
        /// stays as it is and BlockAllSaves tells.
        /// </summary>
        public void SetDatabaseWritable(bool bWritable)
        {
            try
            {
                FileAttributes attributes = File.GetAttributes(_database_file);
                File.SetAttributes(_database_file, bWritable ? attributes & ~FileAttributes.ReadOnly : attributes | FileAttributes.ReadOnly);
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// The library parts page solves its selected part again, so the grid shows the part's
        /// data as it now is. Called from worker threads too.
        /// </summary>
        public void RefreshWindow()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                ToolboxConfigureNavigation window = MainWindow as ToolboxConfigureNavigation;
                if (window != null && window.ToolboxFrame.Content is PageToolboxData_c)
                    ((PageToolboxData_c)window.ToolboxFrame.Content).RefreshSolveTable();
            }));
        }

        /// <summary>
        /// The task pane is the CAD host program's; none runs beside this program, so there is
        /// nothing of it to refresh.
        /// </summary>
        public void purgeRefreshTaskPaneContent()
        {
        }

        /// <summary>
        /// Runs the internal self-tests of the settings, the access control and the registry, each
        /// writing to one log file that is then opened.
        /// </summary>
        public void Test()
        {
            string sLogFile = Path.Combine(Path.GetTempPath(), "ToolboxConfigurationTest.log");
            using (StreamWriter sw = File.CreateText(sLogFile))
            {
                sw.WriteLine("ToolboxSettings: " + (_settings.test(sw) ? "passed" : "FAILED"));
                sw.WriteLine("AccessControl: " + (_access_control.test(sw) ? "passed" : "FAILED"));
                sw.WriteLine("TbReg: " + (new TbReg("General").Test(sw) ? "passed" : "FAILED"));
            }
            System.Diagnostics.Process.Start(sLogFile);
        }
    }
}
