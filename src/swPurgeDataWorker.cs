/*
 * Purges toolbox data from one selected part file or from every part under a selected folder, and
 * can write a tab-separated report of the results. PurgeData opens the report writer and then
 * either walks the folder tree through iProcessToolboxFiles or handles the single file directly.
 * Each processed file goes through iProcessToolboxFile, which purges the data, reports
 * configurations through dumpConfigInfo and then resets the file's solver. The report writer and
 * the needtoDumpHeaderLine flag are shared fields: the flag is raised when a folder is entered and
 * lowered once a header row is written, so a header comes before the first row after each folder
 * entry. Afterwards the dirty flags are cleared, the tree's save state is restored and the window
 * is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;

using sldtoolboxdata;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace ToolboxConfiguration
{
    class swPurgeDataWorker
    {
        /// <summary>
        /// Set true when a folder or a single file starts processing, and false once the header row
        /// is written; both the skip-row code and dumpConfigInfo read it.
        /// </summary>
        bool needtoDumpHeaderLine = false;
        private ToolboxItemBase _selected_Item;
        private ToolboxDirectory _tdLibrary;
        private PDMWEUtils _pdm = null;
        private ISldWorks _sldworks_app;
        private string _master_filename;
        private string _copy_filename;
        private string _error_message;

        private BackgroundWorker _worker_thread;
        /// <summary>
        /// Report writer. It is created only when reportRequired is true and is otherwise null, so
        /// every write to it is guarded by reportRequired.
        /// </summary>
        private StreamWriter sw;

        public swPurgeDataWorker(ToolboxItemBase theFastener, ToolboxDirectory tdLibrary, BackgroundWorker workerThread)
        {
            _selected_Item = theFastener;
            _tdLibrary = tdLibrary;
            _worker_thread = workerThread;
            string sRootPath = _tdLibrary.FullPath;
            if (!(_tdLibrary.FullPath.EndsWith("\\"))) sRootPath += "\\";
        }

        private bool _isReportRequired;
        public bool reportRequired { get { return _isReportRequired; } set { _isReportRequired = value; } }
        private string _reportFolder;
        public string reportFolder { get { return _reportFolder; } set { _reportFolder = value; } }

        private bool _purgeDisabled;
        public bool purgeDisabled { get { return _purgeDisabled; } set { _purgeDisabled = value; } }

        
        /// <summary>
        /// Call this only after reportRequired, reportFolder and purgeDisabled are set, because
        /// they are read here and throughout the walk. reportFolder is opened as a file path, not a
        /// folder, and StreamWriter overwrites any file already there.
        /// </summary>
        public void PurgeData()
        {
            // isTreeDirty is true when the tree had no pending save before the purge; at the end
            // it puts NeedsSave back to false, so purging alone does not leave the tree marked for
            // saving.
            bool isTreeDirty = false;
            if (App.TopNode.NeedsSave == false)
                isTreeDirty = true;

            if (reportRequired)
            {
                sw = new StreamWriter(reportFolder);
            }
            if (_selected_Item is ToolboxDirectory)
            {
                needtoDumpHeaderLine = true;
                ToolboxDirectory td = _selected_Item as ToolboxDirectory;
                iProcessToolboxFiles(td, sw);
                // Clear dirty flag on the parent sub directory when all items (folders) in the sub directory are purged.
                ToolboxDirectory parentDir = (ToolboxDirectory)(td.Parent);
                // Walks up to the root, clearing Dirty on each ancestor whose flags include all
                // EnabledNone bits. Every ancestor must be a ToolboxDirectory or the cast throws.
                // The root, which may be purged too, has no parent to walk from.
                while (parentDir != null && parentDir.Parent != null)
                {
                    if ((parentDir.Parent.Dirty & ToolboxDirtyFlags.EnabledNone) == ToolboxDirtyFlags.EnabledNone)
                    {
                        parentDir.Parent.Dirty = ToolboxDirtyFlags.None;
                        parentDir = (ToolboxDirectory)(parentDir.Parent);
                    }
                    else
                    {
                        parentDir = (ToolboxDirectory)(parentDir.Parent);
                    }
                }
                    
            }
            else if (_selected_Item is ToolboxFile)
            {
                try
                {
                    ToolboxFile tf = _selected_Item as ToolboxFile;
                    needtoDumpHeaderLine = true;
                    // Progress is reported as 0 percent with the file name as user state, the same
                    // way the folder walk reports each file.
                    _worker_thread.ReportProgress(0, tf.Filename);
                    // needSolve is false for a single selected file, while the folder walk passes
                    // true.
                    iProcessToolboxFile(tf, false, sw);
                    // If the purge left the file without a solve table, the table is rebuilt by
                    // solving all configurations with no worker and no callback.
                    if (tf.Solver.SolveTable == null)
                    {
                        tf.Solver.SolveAllConfigs(null, null);
                    }
                    // Clear dirty flag on the parent sub directory when all items (folders) in the sub directory are purged.
                    ToolboxDirectory parentDir = (ToolboxDirectory)(tf.Parent);
                    while (parentDir.Parent != null)
                    {
                        if ((parentDir.Parent.Dirty & ToolboxDirtyFlags.EnabledNone) == ToolboxDirtyFlags.EnabledNone)
                        {
                            parentDir.Parent.Dirty = ToolboxDirtyFlags.None;
                            parentDir = (ToolboxDirectory)(parentDir.Parent);
                        }
                        else
                        {
                            parentDir = (ToolboxDirectory)(parentDir.Parent);
                        }
                    }
                }
                catch (Exception ep)
                {
                    string errMessage = ep.Message;
                }
            }

            // The library's dirty flag is cleared whatever item was selected.
            _tdLibrary.Dirty = ToolboxDirtyFlags.None;
            if (reportRequired)
            {
                sw.Close();
            }

            if (isTreeDirty == true)
                App.TopNode.NeedsSave = false;

            App.RefreshWindow();
            // The task pane is refreshed only when no save is pending after the restore above.
            if (App.TopNode.NeedsSave == false)
                App.purgeRefreshTaskPaneContent();
        }

        /// <summary>
        /// Depth-first walk over the children of tib; when Children is null, nothing is done. A
        /// sub-folder is entered only if it is enabled, holds enabled files, or purgeDisabled is
        /// set, so a wholly disabled branch is skipped without any report row.
        /// </summary>
        private void iProcessToolboxFiles(ToolboxItemBase tib, StreamWriter sw)
        {
            if (tib.Children != null)
            {
                foreach (ToolboxItemBase child in tib.Children)
                {
                    if (child is ToolboxDirectory)
                    {
                        needtoDumpHeaderLine = true;
                        ToolboxDirectory cdir = child as ToolboxDirectory;
                        if (cdir.Enabled || cdir.HasEnabledFiles || purgeDisabled)
                        {
                            iProcessToolboxFiles(child, sw);
                            // A full collection, including pending finalizers, runs after each
                            // folder and each file, so objects from one item are reclaimed before
                            // the next item is processed.
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                    }
                    else if (child is ToolboxFile)
                    {
                        ToolboxFile tf = child as ToolboxFile;
                        // A disabled file is skipped unless purgeDisabled is set; when a report is
                        // wanted, it still gets one row.
                        if (!tf.Enabled && !purgeDisabled)
                        {
                            if (reportRequired)
                            {
                                string FolderLocation = "Folder location";
                                FolderLocation = App.GetResourceString(ResourceStrings.textFolderLocation);
                                string Title = "Title";
                                Title = App.GetResourceString(ResourceStrings.textTitle);
                                string Description = "Description";
                                Description = App.GetResourceString(ResourceStrings.textColumnDescription);
                                string allConfigPurged = "Configurations not purged from part";
                                allConfigPurged = App.GetResourceString(ResourceStrings.textconfigNotPurged);
                                if (needtoDumpHeaderLine)
                                {
                                    sw.WriteLine(FolderLocation + "\t" + Title + "\t" + Description +"\t"+ allConfigPurged);
                                    needtoDumpHeaderLine = false;
                                }
                                string purgeStatus = "Part disabled and skipped";
                                purgeStatus = App.GetResourceString(ResourceStrings.textPartSkipped);
                                // Row columns are folder, title, file name under the Description
                                // heading, and status. The extra newline after WriteLine leaves a
                                // blank line after each row.
                                sw.WriteLine(Path.GetDirectoryName(tf.Filename) + "\t" + tf.Title + "\t" + Path.GetFileName(tf.Filename) + "\t" + purgeStatus + "\n");
                            }
                            continue;
                        }
                        tf.setDocManagerFromRooot();
                        _worker_thread.ReportProgress(0, tf.Filename);
                        iProcessToolboxFile(child as ToolboxFile, true, sw);
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
            }
        }

        /// <summary>
        /// Files that are neither enabled nor covered by purgeDisabled are left untouched and get
        /// no report row here. For the rest, the steps run in order: purge, report, clear the solve
        /// table, reset the solver, so dumpConfigInfo runs before the solve table is cleared.
        /// </summary>
        private void iProcessToolboxFile(ToolboxFile tf, bool needSolve, StreamWriter sw)
        {
            if (tf.Enabled)
            {
                tf.PurgeToolboxData( sw, reportRequired);
                dumpConfigInfo(tf, needSolve, sw, reportRequired);
                tf.ClearSolveTable();
                tf.ResetSolver();
            }
            else if (purgeDisabled)
            {
                tf.PurgeToolboxData(sw, reportRequired);
                dumpConfigInfo(tf, needSolve, sw, reportRequired);
                tf.ClearSolveTable();
                tf.ResetSolver();
            }
        }
        /// <summary>
        /// GetConfigInfo fills configNotPurgedList and returns true when configurations were left
        /// in the part; each of them then gets its own report row. When it returns false, one row
        /// states either that all inactive data was purged, or that the part was skipped when it is
        /// disabled and purgeDisabled is set.
        /// </summary>
        private void dumpConfigInfo(ToolboxFile tf, bool lneedSolve, StreamWriter sw, bool lreportRequired)
        {
            List<string> configNotPurgedList = new List<string>();
            bool infoDumped = tf.GetConfigInfo(lneedSolve, sw, lreportRequired, configNotPurgedList);

            if (infoDumped)
            {
                if (lreportRequired)
                {
                    string FolderLocation = "Folder location";
                    string Title = "Title";
                    string Description = "Description";
                    Description = App.GetResourceString(ResourceStrings.textColumnDescription);
                    string allConfigPurged = "Configurations not purged from part";
                    allConfigPurged = App.GetResourceString(ResourceStrings.textconfigNotPurged);
                    if (needtoDumpHeaderLine)
                    {
                        sw.WriteLine(FolderLocation + "\t" + Title + "\t" + Description + "\t" + allConfigPurged);
                        needtoDumpHeaderLine = false;
                    }
                    for (int i = 0; i < configNotPurgedList.Count; i++)
                    {
                        string config = configNotPurgedList[i];
                        sw.WriteLine(Path.GetDirectoryName(tf.Filename) + "\t" + tf.Title + "\t" + Path.GetFileName(tf.Filename) + "\t" + config + "\n");
                    }
                    configNotPurgedList.Clear();
                }
            }
            else
            {
                if (lreportRequired)
                {
                    string FolderLocation = "Folder location";
                    FolderLocation = App.GetResourceString(ResourceStrings.textFolderLocation);
                    string Title = "Title";
                    Title = App.GetResourceString(ResourceStrings.textTitle);
                    string Description = "Description";
                    Description = App.GetResourceString(ResourceStrings.textColumnDescription);
                    string allConfigPurged = "Configurations not purged from part";
                    allConfigPurged = App.GetResourceString(ResourceStrings.textconfigNotPurged);
                    string purgeStatus = "All inactive data was purged";
                    purgeStatus = App.GetResourceString(ResourceStrings.textAllInactiveDataPurged);
                    if (!tf.Enabled && purgeDisabled)
                    {
                        purgeStatus = "Part disabled and skipped";
                        purgeStatus = App.GetResourceString(ResourceStrings.textPartSkipped);
                    }
                    if (needtoDumpHeaderLine)
                    {
                        sw.WriteLine(FolderLocation + "\t" + Title + "\t" + Description + "\t" + allConfigPurged);
                        needtoDumpHeaderLine = false;
                    }
                    sw.WriteLine(Path.GetDirectoryName(tf.Filename) + "\t" + tf.Title + "\t" + Path.GetFileName(tf.Filename) + "\t" + purgeStatus + "\n");
                }
            }
        }
        /// <summary>
        /// The current WPF application cast to tbConfigureApp. It is null if the application is
        /// another type, and then every use of App above throws.
        /// </summary>
        private tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }
    }
}
