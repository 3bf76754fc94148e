/*
 * Defines the items listed for the selected node. The base class holds a name, a read-only flag
 * and a dirty flag, and raises PropertyChanged when the expression members change. The hole-wizard
 * subclasses wrap HwHoleItem, HwStandard or HwType objects, and their Enabled properties read and
 * write straight through to the wrapped object. The data-table item fetches its table from the
 * hole item by name and builds a DataView on demand. Any row change marks both the item and the
 * hole item dirty. Subclasses that look up a resource-string name must be created while the
 * current WPF application is a tbConfigureApp.
 */
using System;
using System.ComponentModel;
using System.Data;
using sldtoolboxdata;


namespace ToolboxConfiguration
{
    /// <summary>
    /// An item of the list of things that can be configured on the selected node: its name, whether
    /// it may be changed and whether it has unsaved changes. The expression members serve the items
    /// of a toolbox file's standard properties, which override them.
    /// </summary>
    public class ConfigurableItemBase : INotifyPropertyChanged
    {
        private string iName;
        private bool iReadOnly;
        private bool iDirty;
        private string iUserExpression;
        private string iUserExprSample;
        /// <summary>
        /// Set only through setToolBoxFile. It is protected so that subclasses can reach the file
        /// or folder being configured.
        /// </summary>
        protected ToolboxItemBase iToolboxItem;

        /// <summary>
        /// Raised only through OnPropertyChanged, and only for the expression members and the
        /// data-table view.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gives an empty name that can be changed, the same as the one-argument form with an empty
        /// string.
        /// </summary>
        public ConfigurableItemBase() : this(string.Empty, false)
        {
        }

        public ConfigurableItemBase(string sName) : this(sName, false)
        {
        }

        public ConfigurableItemBase(string sName, bool bReadOnly)
        {
            this.iName = sName;
            this.iReadOnly = bReadOnly;
        }

        public string Name
        {
            get { return this.iName; }
        }

        public bool ReadOnly
        {
            get { return this.iReadOnly; }
        }

        /// <summary>
        /// The base class never sets or clears this flag itself. The data-table item sets it on any
        /// row change, and clearing it is left to callers.
        /// </summary>
        public bool IsDirty
        {
            get { return this.iDirty; }
            set { this.iDirty = value; }
        }

        /// <summary>
        /// True when a change to the item applies to every item that shares it.
        /// </summary>
        public virtual bool IsGlobal
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the item's expression applies: true, false, or null when mixed or not
        /// applicable.
        /// </summary>
        public virtual bool? CfgTriStateEnabled
        {
            get { return null; }
        }

        /// <summary>
        /// The setter raises the notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public virtual string CfgUserExpression
        {
            get { return this.iUserExpression; }
            set
            {
                this.iUserExpression = value;
                OnPropertyChanged("CfgUserExpression");
            }
        }

        /// <summary>
        /// The value the expression being typed gives, shown as a sample.
        /// </summary>
        public virtual string CfgUserExprSample
        {
            get { return this.iUserExprSample; }
            set
            {
                this.iUserExprSample = value;
                OnPropertyChanged("CfgUserExprSample");
            }
        }

        /// <summary>
        /// The toolbox file or folder the item now configures.
        /// </summary>
        public void setToolBoxFile(ToolboxItemBase tbItem)
        {
            this.iToolboxItem = tbItem;
        }

        /// <summary>
        /// A no-op when nothing is subscribed. It is public, so other code can raise a change for
        /// any property name.
        /// </summary>
        public void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }

    //START HOLE WIZ CODE**************************************************/
    public class CfgItemHoleWizGeneral : ConfigurableItemBase
    {
        private string iSmartFastener;
        private HwHoleItem iHoleItem;

        /// <summary>
        /// The as-cast gives null when the current application is not a tbConfigureApp. The
        /// constructor's resource lookup then throws before the body runs.
        /// </summary>
        private static tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }

        /// <summary>
        /// The display name is looked up before the body runs. The fastener text is a fixed string
        /// set here and is not read from the hole item.
        /// </summary>
        public CfgItemHoleWizGeneral (HwHoleItem hwItem) : base(App.GetResourceString(ResourceStrings.cfgItemGeneral))
        {
            this.iHoleItem = hwItem;
            this.iSmartFastener = "Ansi Inch / Socket Head Cap Screw";
        }

        public bool Enabled
        {
            get
            {
                return this.iHoleItem.Enabled;
            }
            set
            {
               this.iHoleItem.Enabled = value;
            }
        }

        /// <summary>
        /// Read from the hole item on every get, so it follows renames with no notification from
        /// this class.
        /// </summary>
        public string Description
        {
            get
            {
                return this.iHoleItem.Name;
            }
        }

        public string SmartFastener
        {
            get
            {
                return this.iSmartFastener;
            }
        }
    }

    public class CfgItemHoleWizDataTable : ConfigurableItemBase
    {
        private System.Data.DataView iDataView;
        private HwHoleItem iHoleItem;
        private string iTableName;

        private static tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }

        public CfgItemHoleWizDataTable(HwHoleItem hwItem, string sDataTableName, ResourceStrings eCfgItemName) :
            base(App.GetResourceString(eCfgItemName), false)
        {
            this.iHoleItem = hwItem;
            this.iTableName = sDataTableName;
        }

        /// <summary>
        /// The match is by suffix and ignores case. For example, "XYZ_data_thrd" or
        /// "..._data_hw_screwclearances" gives true, and any other name gives false.
        /// </summary>
        public override bool IsGlobal
        {
            get
            {
                //thread clearance table "process all" flag only applies to global table
                if (this.iTableName.EndsWith("data_thrd", StringComparison.CurrentCultureIgnoreCase))
                    return true;
                if (this.iTableName.EndsWith("DATA_HW_SCREWCLEARANCES", StringComparison.CurrentCultureIgnoreCase))
                    return true;
                return false;
            }
        }

        public DataTable DataTable
        {
            get
            {
                return this.iHoleItem.GetDataTable(this.iTableName);
            }
            // After storing the table, it reads it back. Only a non-null result drops the cached
            // view and raises DataView, so a binding rebuilds the view from the new table on its
            // next get. A null result keeps the old view.
            set
            {
                this.iHoleItem.SetDataTable(this.iTableName, value);
                DataTable dt = this.iHoleItem.GetDataTable(this.iTableName);
                if(dt != null)
                {
                    this.iDataView = null;
                    OnPropertyChanged("DataView");
                }
            }
        }

        public DataView DataView
        {
            get
            {
                // The view is built lazily. While the hole item has no table under this name, the
                // getter returns null and tries again on the next call.
                if (this.iDataView == null)
                {
                    DataTable dt = this.iHoleItem.GetDataTable(this.iTableName);
                    if(dt != null)
                    {
                        // Subscribing before the view exists means edits made through the bound
                        // view also mark the item dirty.
                        dt.RowChanged += dt_RowChanged;
                        this.iDataView = new DataView(this.iHoleItem.GetDataTable(this.iTableName));
                    }
                }
                return this.iDataView;
            }
        }

        /// <summary>
        /// Any row change, whether added, modified or deleted, reaches here. Nothing in this class
        /// clears either flag.
        /// </summary>
        void dt_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            IsDirty = true;
            this.iHoleItem.IsDirty = true;
        }

        public HwHoleItem Holeitem
        {
            get
            {
                return this.iHoleItem;
            }
        }

        /// <summary>
        /// Uses the same two suffixes as IsGlobal. The grid hides its enabled column for those
        /// tables.
        /// </summary>
        public bool HideEnabledColumn
        {
            get
            {
                // enabled column does not apply to Global Tables (Thread Clearance, Screw Clearance) since they
                // are always enabled.  They's IsGlobal requirement is really not applicable to this class.
                if (this.iTableName.EndsWith("data_thrd", StringComparison.CurrentCultureIgnoreCase))
                    return true;
                if (this.iTableName.EndsWith("DATA_HW_SCREWCLEARANCES", StringComparison.CurrentCultureIgnoreCase))
                    return true;
                return false;
            }
        }
    }

    /// <summary>
    /// Uses the parameterless base constructor, so its name is empty and it is never read-only.
    /// </summary>
    class CfgItemHoleWizStandard : ConfigurableItemBase
    {
        private HwStandard iStandardItem;

        public CfgItemHoleWizStandard(HwStandard hwStandard)
        {
            this.iStandardItem = hwStandard;
        }

        public bool Enabled
        {
            get
            {
                return this.iStandardItem.Enabled;
            }
            set
            {
                this.iStandardItem.Enabled = value;
            }
        }
    }

    class CfgItemHoleWizType : ConfigurableItemBase
    {
        private HwType iTypeItem;

        public CfgItemHoleWizType(HwType hwType)
        {
            this.iTypeItem = hwType;
        }

        public bool Enabled
        {
            get
            {
                return this.iTypeItem.Enabled;
            }
            set
            {
                this.iTypeItem.Enabled = value;
            }
        }
    }
    //END HOLE WIZ CODE*********************************************/
}
