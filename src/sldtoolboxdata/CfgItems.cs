using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using ToolboxConfiguration;

namespace sldtoolboxdata
{
    /// <summary>
    /// The expression that fills one per-configuration property (part number, description or
    /// comment) of the part files of an item. For a folder the state spans its parts:
    /// CfgTriStateEnabled is null when only some use an expression.
    /// </summary>
    public abstract class CfgItemStandardProperty : ConfigurableItemBase
    {
        internal const string MultipleExpressions = "Multiple expressions defined";
        private StandardPropertyType iType;
        private bool iUpdateDirExpr = true;

        protected CfgItemStandardProperty(string sName, ToolboxItemBase item, StandardPropertyType eType) : base(sName)
        {
            iToolboxItem = item;
            iType = eType;
        }

        public override bool? CfgTriStateEnabled
        {
            get
            {
                List<ToolboxFile> files = iToolboxItem.FilesBelow();
                int nOn = files.FindAll(f => f.GetExpression(iType).Length > 0).Count;
                return nOn == 0 ? false : nOn == files.Count ? true : (bool?)null;
            }
        }

        public void RefreshCfgTriStateEnabled()
        {
            OnPropertyChanged("CfgTriStateEnabled");
        }

        /// <summary>
        /// Shows the expression the folder's parts share, or that they have several.
        /// </summary>
        public void UpdateDirExpr()
        {
            if (iUpdateDirExpr)
            {
                List<string> expressions = new List<string>();
                foreach (ToolboxFile file in iToolboxItem.FilesBelow())
                {
                    string sExpression = file.GetExpression(iType);
                    if (sExpression.Length > 0 && !expressions.Contains(sExpression))
                    {
                        expressions.Add(sExpression);
                    }
                }
                CfgUserExpression = expressions.Count > 1 ? MultipleExpressions : expressions.Count == 1 ? expressions[0] : "";
                CfgUserExprSample = expressions.Count == 1 ? iToolboxItem.Evaluate(expressions[0]) : "";
            }
        }

        /// <summary>
        /// Stops UpdateDirExpr while the user types an expression of his own.
        /// </summary>
        public void DisableUpdateDirExpr()
        {
            iUpdateDirExpr = false;
        }
    }

    public class CfgItemPartNumber : CfgItemStandardProperty
    {
        internal CfgItemPartNumber(ToolboxItemBase item) : base("Part Number", item, StandardPropertyType.PartNumber)
        {
        }
    }

    public class CfgItemDescription : CfgItemStandardProperty
    {
        internal CfgItemDescription(ToolboxItemBase item) : base("Description", item, StandardPropertyType.Description)
        {
        }
    }

    public class CfgItemComment : CfgItemStandardProperty
    {
        internal CfgItemComment(ToolboxItemBase item) : base("Comment", item, StandardPropertyType.Comment)
        {
        }
    }

    /// <summary>
    /// Sets (bEnable) or clears the expression of one standard property on a part file or on
    /// every part file below a folder.
    /// </summary>
    public class CfgUpdater
    {
        private ToolboxItemBase iItem;
        private string iExpression;
        private bool iEnable;
        private StandardPropertyType iType;

        public CfgUpdater(ToolboxItemBase item, string sExpression, bool bEnable, StandardPropertyType eType)
        {
            iItem = item;
            iExpression = sExpression;
            iEnable = bEnable;
            iType = eType;
        }

        public void Apply()
        {
            foreach (ToolboxFile file in iItem.FilesBelow())
            {
                file.SetExpression(iType, iEnable ? iExpression ?? "" : "");
            }
        }
    }

    /// <summary>
    /// The general properties of a part file.
    /// </summary>
    public class CfgItemFastenerProperties : ConfigurableItemBase
    {
        private ToolboxFile iFile;

        internal CfgItemFastenerProperties(ToolboxFile file) : base("Properties")
        {
            iFile = file;
        }

        public ToolboxFile ToolboxFile
        {
            get { return iFile; }
        }

        public bool Enabled
        {
            get { return iFile.Enabled; }
            set { iFile.SetEnabled(value); }
        }
    }

    /// <summary>
    /// The general properties of a folder; turning it off turns off every part below it.
    /// </summary>
    public class CfgItemDirectoryProperties : ConfigurableItemBase
    {
        private ToolboxDirectory iDirectory;

        internal CfgItemDirectoryProperties(ToolboxDirectory directory) : base("Properties")
        {
            iDirectory = directory;
        }

        public ToolboxDirectory ToolboxDirectory
        {
            get { return iDirectory; }
        }

        public bool Enabled
        {
            get { return iDirectory.Enabled; }
            set
            {
                foreach (ToolboxFile file in iDirectory.Files())
                {
                    file.SetEnabled(value);
                }
                if (!value)
                {
                    iDirectory.Dirty = ToolboxDirtyFlags.EnabledNone;
                }
            }
        }
    }

    /// <summary>
    /// A part's colour; no part's data holds one yet, so no item of this kind is made.
    /// </summary>
    public class CfgItemColor : ConfigurableItemBase
    {
    }

    /// <summary>
    /// One value of a rule that offers a choice of values (such as a drive type), with the
    /// picture that shows it; turning it off turns off the data rows giving that value.
    /// </summary>
    public class GraphicDatasetItem
    {
        private CfgItemGraphicDataset iOwner;

        internal GraphicDatasetItem(CfgItemGraphicDataset owner, string sValue)
        {
            iOwner = owner;
            DisplayText = sValue;
        }

        public string ConfigItemName
        {
            get { return iOwner.Rule.Name; }
        }

        public string DisplayText { get; private set; }

        public ToolboxFile ToolboxFile
        {
            get { return iOwner.File; }
        }

        private DataTable Table
        {
            get { return ToolboxFile.ItemDataSet.Tables[iOwner.Rule.AltDataSource]; }
        }

        private IEnumerable<DataRow> Rows()
        {
            foreach (DataRow row in Table.Rows)
            {
                if (row.RowState != DataRowState.Deleted && DisplayText == Convert.ToString(row[ConfigItemName]))
                {
                    yield return row;
                }
            }
        }

        public bool IsChecked
        {
            get
            {
                foreach (DataRow row in Rows())
                {
                    if (ToolboxFile.IsTrue(Convert.ToString(row["Enabled"])))
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                foreach (DataRow row in Rows())
                {
                    row["Enabled"] = value;
                }
                ToolboxFile.DataTableChanged();
            }
        }

        /// <summary>
        /// False for the last value still turned on.
        /// </summary>
        public bool CanDisable()
        {
            return iOwner.Items.Exists(i => i != this && i.IsChecked);
        }
    }

    /// <summary>
    /// The values of one rule whose data table can turn them on and off.
    /// </summary>
    public class CfgItemGraphicDataset : ConfigurableItemBase
    {
        internal CfgItemGraphicDataset(ToolboxFile file, RuleDefBase rule) : base(rule.Name)
        {
            File = file;
            Rule = rule;
            Items = new List<GraphicDatasetItem>();
            List<string> values = new List<string>();
            foreach (DataRow row in file.ItemDataSet.Tables[rule.AltDataSource].Rows)
            {
                string sValue = Convert.ToString(row[rule.Name]);
                if (!values.Contains(sValue))
                {
                    values.Add(sValue);
                    Items.Add(new GraphicDatasetItem(this, sValue));
                }
            }
        }

        internal ToolboxFile File { get; private set; }
        internal RuleDefBase Rule { get; private set; }
        public List<GraphicDatasetItem> Items { get; private set; }
    }

    /// <summary>
    /// A data table of a part shown in the parts page, over CoreDataTableItem,
    /// which reads it from the part's table in the database. It starts from the part's data and
    /// each change made through it is copied back into the part's data, which the save writes.
    /// </summary>
    public class CfgItemDataTable : ConfigurableItemBase
    {
        private ToolboxFile iFile;
        private DataTable iSource;
        private CoreDataTableItem iCore;

        internal CfgItemDataTable(ToolboxFile file, DataTable source, CoreDataTableItem core) : base(source.TableName, false)
        {
            iFile = file;
            iSource = source;
            iCore = core;
            RefreshRelationData();
        }

        /// <summary>
        /// The item for the part's data table source, when the database holds it and it has an
        /// Enabled column to turn rows on and off; else null.
        /// </summary>
        internal static CfgItemDataTable Create(ToolboxFile file, DataTable source, DataTableType_e eType, string sOrderBy)
        {
            string sTable = file.PartID > 0 ? file.Library.Store.FindPhysicalTable(file.PartID, source.TableName) : null;
            if (sTable == null || !source.Columns.Contains("Enabled"))
            {
                return null;
            }
            CoreDataTableItem core = new CoreDataTableItem(file.Library.Store.Database, new DataTableInfo(sTable, sOrderBy, eType));
            return core.IsValid ? new CfgItemDataTable(file, source, core) : null;
        }

        public ToolboxFile DataOwner
        {
            get { return iFile; }
        }

        public DataTable DataTable
        {
            get { return iCore.DataTable; }
        }

        public DataTableType_e DataTableType
        {
            get { return iCore.DataTableType; }
        }

        /// <summary>
        /// The columns the database query adds that the part's table does not have.
        /// </summary>
        public List<string> HiddenFields
        {
            get
            {
                List<string> hidden = new List<string>();
                foreach (DataColumn column in DataTable.Columns)
                {
                    if (!iSource.Columns.Contains(column.ColumnName))
                    {
                        hidden.Add(column.ColumnName);
                    }
                }
                return hidden;
            }
        }

        /// <summary>
        /// Fills the grid's table again from the part's data.
        /// </summary>
        public void RefreshRelationData()
        {
            iCore.OnDataTableChanged -= iCopyBack;
            iCore.SuspendNotifications();
            DataTable.Rows.Clear();
            foreach (DataRow row in iSource.Rows)
            {
                DataRow copy = DataTable.NewRow();
                iCopyRow(row, copy);
                DataTable.Rows.Add(copy);
            }
            DataTable.AcceptChanges();
            iCore.RestoreNotifications();
            iCore.OnDataTableChanged += iCopyBack;
        }

        public void SuspendNotifications()
        {
            iCore.SuspendNotifications();
        }

        public void RestoreNotifications()
        {
            iCore.RestoreNotifications();
        }

        private static void iCopyRow(DataRow from, DataRow to)
        {
            foreach (DataColumn column in to.Table.Columns)
            {
                if (from.Table.Columns.Contains(column.ColumnName))
                {
                    to[column] = from[column.ColumnName];
                }
            }
        }

        private void iCopyBack()
        {
            iSource.Rows.Clear();
            foreach (DataRow row in DataTable.Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                {
                    DataRow copy = iSource.NewRow();
                    iCopyRow(row, copy);
                    iSource.Rows.Add(copy);
                }
            }
            iFile.DataTableChanged();
        }
    }
}
