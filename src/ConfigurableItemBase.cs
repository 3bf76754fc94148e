using System;
using System.Data;
using sldtoolboxdata;


namespace ToolboxConfiguration
{
    //START HOLE WIZ CODE**************************************************/
    public class CfgItemHoleWizGeneral : ConfigurableItemBase
    {
        private string iSmartFastener;
        private HwHoleItem iHoleItem;

        private static tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }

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
                if (this.iDataView == null)
                {
                    DataTable dt = this.iHoleItem.GetDataTable(this.iTableName);
                    if(dt != null)
                    {
                        dt.RowChanged += dt_RowChanged;
                        this.iDataView = new DataView(this.iHoleItem.GetDataTable(this.iTableName));
                    }
                }
                return this.iDataView;
            }
        }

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
