/*
 * Models one Hole Wizard hole item under a standard's type node. It holds the names of its size,
 * thread-data and screw-clearance tables and loads them lazily as HwDataTable objects. It also
 * tracks the enabled flag and the smart-fastener part chosen for the item. Configurable items for
 * the editor are built from the loaded tables. Save writes the enabled flag, each table and the
 * fastener setting in that order. The selection classes further down wrap the toolbox library
 * directory tree. A file's selection bubbles up through its parent directories to the root, which
 * reports it to the hole item through an event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
namespace ToolboxConfiguration
{
   #region HoleItem
   public class HwHoleItem : HwBase
   {
      private ToolboxDirectorySelection iToolboxDirectorySelection = null;
      /// <summary>
      /// Cached library file for the current fastener ID; cleared only by being replaced in the
      /// selection handler.
      /// </summary>
      private sldtoolboxdata.ToolboxFile iSmartFastenerFile = null;
      private string iTypeTableName = null;
      private string iSizeTableName = null;
      private string iThreadDataTableName = null;
      private string iStandardName = null;
      private int iSwconstEnumValue = 0;
      private string iSmartFastenerPartNumberID = string.Empty;
      private string iPartNumberID = string.Empty;
      private string iOrderBy = null;
      /// <summary>
      /// Set from the constructor argument; the default is only a placeholder before that.
      /// </summary>
      private HoleType iHoleType = ToolboxConfiguration.HoleType.eInvalidHoleType;
      private bool iPopupOpen = false;
      /// <summary>
      /// Null until iLoadDataTables runs. The lookup methods return null or zero before then.
      /// </summary>
      private List<HwDataTable> iDataTables = null;
      private bool iHasHole = true;
      private string iScrewClearanceTableName = null;

      /// <summary>
      /// parent.Parent must be the owning HwStandard; its name, prefix and clearance table drive
      /// the table names built here.
      /// </summary>
      public HwHoleItem(DbDatabase db, string sTypeTableName, HoleType eHoleType, string sSizeTableName, string sName, int nSwconstEnumValue, string sPartNumberID, string sOrderBy, bool bEnabled, HwType parent, bool hasHole) : base(db,parent)
      {
         Name = sName;
         iHoleType = eHoleType;
         iTypeTableName = sTypeTableName;
         iSizeTableName = sSizeTableName;
         iSwconstEnumValue = nSwconstEnumValue;
         iPartNumberID = sPartNumberID;
         HwStandard aOwner = parent.Parent as HwStandard;
         iStandardName = aOwner.Name;
         iOrderBy = sOrderBy;
         // The fastener ID comes from application settings for this standard, part and enum value;
         // Save writes it back there.
         iSmartFastenerPartNumberID = App.Settings.GetSmartFastenerPartNumberID(iStandardName, sPartNumberID, nSwconstEnumValue);

         switch ( eHoleType )
         {
            case HoleType.eTappedHole:
            case HoleType.eTaperTappedHole:
            case HoleType.eCounterbore:
            case HoleType.eCountersink:
               // Only threaded, counterbore and countersink holes get a thread table, named from
               // the standard prefix. Other types leave it null.
               iThreadDataTableName = aOwner.StandardPrefix + "data_thrd";
               break;
         }

         iHasHole = hasHole;

         iEnabled = bEnabled;

         // Five standards use their own clearance tables. The match is by exact standard name, or
         // by a clearance table ending in that standard's suffix, which marks a copy of it.
         if ( iStandardName == "DME" || aOwner.ScrewClearanceTable().EndsWith("_DME_SCLR_TABLE") )
         {
            if ( iStandardName == "DME")
            {
               iScrewClearanceTableName = "DME_DATA_HW_ScrewClearances";
            }
            else
            {
               string sTemp = aOwner.ScrewClearanceTable();
               // Example: "ABC_DME_SCLR_TABLE" gives the prefix "ABC", so the table name becomes
               // "ABC_DME_DATA_HW_ScrewClearances".
               string sConvHoleWizPrefix = sTemp.Substring(0, sTemp.IndexOf("_DME_SCLR_TABLE"));
               iScrewClearanceTableName = sConvHoleWizPrefix + "_DME_DATA_HW_ScrewClearances";
            }
         }
         else if ( iStandardName == "HASCO Metric" || aOwner.ScrewClearanceTable().EndsWith("_HASCOM_SCLR_TABLE"))
         {
            if ( iStandardName == "HASCO Metric")
            {
               iScrewClearanceTableName = "HASCOM_DATA_HW_ScrewClearances";
            }
            else
            {
               string sTemp = aOwner.ScrewClearanceTable();
               string sConvHoleWizPrefix = sTemp.Substring(0, sTemp.IndexOf("_HASCOM_SCLR_TABLE"));
               iScrewClearanceTableName = sConvHoleWizPrefix + "_HASCOM_DATA_HW_ScrewClearances";
            }
         }
         else if ( iStandardName == "PCS" || aOwner.ScrewClearanceTable().EndsWith("_PCS_SCLR_TABLE"))
         {
            if ( iStandardName == "PCS")
            {
               iScrewClearanceTableName = "PCS_DATA_HW_ScrewClearances";
            }
            else
            {
               string sTemp = aOwner.ScrewClearanceTable();
               string sConvHoleWizPrefix = sTemp.Substring(0, sTemp.IndexOf("_PCS_SCLR_TABLE"));
               iScrewClearanceTableName = sConvHoleWizPrefix + "_PCS_DATA_HW_ScrewClearances";
            }         
         }
         else if ( iStandardName == "Progressive" || aOwner.ScrewClearanceTable().EndsWith("_PROGRESSIVE_SCLR_TABLE"))
         {
            if ( iStandardName == "Progressive")
            {
               iScrewClearanceTableName = "PROGRESSIVE_DATA_HW_ScrewClearances";
            }
            else
            {
               string sTemp = aOwner.ScrewClearanceTable();
               string sConvHoleWizPrefix = sTemp.Substring(0, sTemp.IndexOf("_PROGRESSIVE_SCLR_TABLE"));
               iScrewClearanceTableName = sConvHoleWizPrefix + "_PROGRESSIVE_DATA_HW_ScrewClearances";
            }
         }
         else if ( iStandardName == "Superior" || aOwner.ScrewClearanceTable().EndsWith("_SUPERIOR_SCLR_TABLE"))
         {
            if ( iStandardName == "Superior")
            {
               iScrewClearanceTableName = "SUPERIOR_DATA_HW_ScrewClearances";
            }
            else
            {
               string sTemp = aOwner.ScrewClearanceTable();
               string sConvHoleWizPrefix = sTemp.Substring(0, sTemp.IndexOf("_SUPERIOR_SCLR_TABLE"));
               iScrewClearanceTableName = sConvHoleWizPrefix + "_SUPERIOR_DATA_HW_ScrewClearances";
            }
         }
         else
         {
            // Any other standard uses its own clearance table name unchanged.
            iScrewClearanceTableName = aOwner.ScrewClearanceTable();
         }
      }

      public override string ToString()
      {
         return Name;
      }

      /// <summary>
      /// Builds the editable table items in a fixed order: sizes, thread data if named, then screw
      /// clearances.
      /// </summary>
      public override void InitConfigurableItems()
      {
         // Load the data tables.
         iLoadDataTables();
         AddConfigurableItem(new CfgItemHoleWizDataTable(this,iSizeTableName,ResourceStrings.textSizes));
         if ( !string.IsNullOrEmpty(iThreadDataTableName) )
         {
            AddConfigurableItem(new CfgItemHoleWizDataTable(this,iThreadDataTableName,ResourceStrings.textThreadData));
         }

         if ( iHasHole )
         {
            // Only counterbore, countersink and straight-hole types get a clearance item, and only
            // when the item has a hole.
            if ( iHoleType == ToolboxConfiguration.HoleType.eCounterbore ||
                 iHoleType == ToolboxConfiguration.HoleType.eCountersink ||
                 iHoleType == ToolboxConfiguration.HoleType.eStraightHole)
            {
               // Do we have a screw clearance table.
               CfgItemHoleWizDataTable aHoleWizDataTable = new CfgItemHoleWizDataTable(this, iScrewClearanceTableName, ResourceStrings.textScrewClearances);
               // The item is added only when its DataTable is non-null, so the grid omits a
               // clearance table that is missing or cannot load.
               if ( aHoleWizDataTable.DataTable != null )
               {
                  AddConfigurableItem(aHoleWizDataTable);
               }
            }
         }
      }

      /// <summary>
      /// Does nothing but the base save when the item is not dirty.
      /// </summary>
      public override bool Save(ref string sErrorMsg)
      {
         if (IsDirty)
         {

            if (Database.IsSQLite)
            {
               // SQLite stores the flag as 1 or 0; the OleDb path writes Enabled.ToString(), which
               // gives True or False.
               string enabled = string.Empty;
               if (Enabled == true)
               {
                  enabled = "1";
               }
               else
               {
                  enabled = "0";
               }
               // Single quotes in the title are doubled so the title can sit inside the quoted
               // literal.
               if (!Database.ExecuteSQL("update [" + iTypeTableName + "] set [enabled]=" + enabled + " where [title]='" + Name.Replace("'", "''") + "'", ref sErrorMsg))
               {
                  return false;
               }
            }
            else if (!Database.ExecuteSQL("update [" + iTypeTableName + "] set [enabled]=" + Enabled.ToString() + " where [title]='" + Name.Replace("'", "''") + "'", ref sErrorMsg))
            {
               return false;
            }


            if (iDataTables != null)
            {
               // Each table saves on its own; a table that fails to save stops the save, leaves
               // the item dirty and makes this method return false.
               foreach (HwDataTable aDataTable in iDataTables)
               {
                  bool bSaved = aDataTable.Save();
                  if (!bSaved)
                  {
                     return false;
                  }
               }
            }

            // The fastener ID is stored only after all tables have saved.
            App.Settings.SetSmartFastenerPartNumberID(iStandardName, iSwconstEnumValue, iSmartFastenerPartNumberID);

            IsDirty = false;
         }
         return base.Save(ref sErrorMsg);
      }

      /// <summary>
      /// Runs once. The list order is sizes, thread data, then clearances, and
      /// GetSpecifiedDataTable indexes into that order. The clearance table is listed whenever its
      /// name is set, whatever the hole type.
      /// </summary>
      private void iLoadDataTables()
      {
         if ( iDataTables == null )
         {
            iDataTables = new List<HwDataTable>();
            iDataTables.Add(new HwDataTable(iSizeTableName, iOrderBy, Database));
            if ( !string.IsNullOrEmpty(iThreadDataTableName))
            {
               // The sort keys "thd_dia" and "SIZE" go through HwDataTable's cast-to-REAL branch.
               iDataTables.Add(new HwDataTable(iThreadDataTableName, "thd_dia", Database));
            }

            if ( !string.IsNullOrEmpty(iScrewClearanceTableName) )
            {
               iDataTables.Add(new HwDataTable(iScrewClearanceTableName, "SIZE", Database));
            }

         }
      }

      /// <summary>
      /// Case-insensitive lookup by table name; the first match wins. Reading DataTable may trigger
      /// that table's first load.
      /// </summary>
      public DataTable GetDataTable(string sDataTableName)
      {
         if ( iDataTables != null )
         {
            HwDataTable aDataTable = iDataTables.Find( delegate(HwDataTable dt) { return dt.TableName.Equals(sDataTableName, StringComparison.CurrentCultureIgnoreCase); });
            if ( aDataTable != null )
            {
               return aDataTable.DataTable;
            }
         }
         return null;
      }

      /// <summary>
      /// Replaces the matched table's DataTable without reloading it; an unknown name is ignored.
      /// </summary>
      public void SetDataTable(string sDataTableName, DataTable dtIn)
      {
         if ( iDataTables != null )
         {
            HwDataTable aDataTable = iDataTables.Find( delegate(HwDataTable dt) { return dt.TableName.Equals(sDataTableName, StringComparison.CurrentCultureIgnoreCase); });
            if ( aDataTable != null )
            {
               aDataTable.DataTable = dtIn;
            }
         }
      }

      public int GetDataTableCount()
      {
         if ( iDataTables != null )
         {
            return iDataTables.Count;
         }
         return 0;
      }

      /// <summary>
      /// An index at or past the count returns null. A negative index passes the check and the list
      /// indexer throws.
      /// </summary>
      public DataTable GetSpecifiedDataTable(int item)
      {
         if ( iDataTables != null && iDataTables.Count > item )
         {
            HwDataTable aTable = iDataTables[item];
            if ( aTable != null)
            {
               return aTable.DataTable;
            }
         }
         return null;
      }

      public string SizeTableName
      {
         get { return iSizeTableName; }
      }

      public string OrderBy
      {
         get { return iOrderBy; }
      }

      public string ThreadDataTableName
      {
         get { return iThreadDataTableName; }
      }

      public HoleType HoleType
      {
         get { return iHoleType; }
      }

      public bool PopupOpen
      {
         get { return iPopupOpen; }

         // Raises a change notification on every set, even when the value stays the same.
         set
         {
            iPopupOpen = value;
            OnPropertyChanged("PopupOpen");
         }
      }

      /// <summary>
      /// Builds a path of directory titles down to the file name by walking parent directories
      /// upward. Example: a file "f" in "Bolts" under "Root" gives "Root\Bolts\f". It returns "Not
      /// found" when no file loads.
      /// </summary>
      public string SmartFastenerFilename
      {
         get
         {
            string sFullName = "Not found";
            if (SmartFastenerFile != null )
            {
               sFullName = SmartFastenerFile.ShortFilename;
               sldtoolboxdata.ToolboxDirectory aParent = SmartFastenerFile.Parent as sldtoolboxdata.ToolboxDirectory;
               while ( aParent != null)
               {
                  sFullName = aParent.Title + @"\" + sFullName;
                  aParent = aParent.Parent as sldtoolboxdata.ToolboxDirectory;
               }            
            }
            return sFullName;
         }
      }

      public string SmartFastenerTitle
      {
         get
         {
            string sTitle = "Not found";
            if ( SmartFastenerFile != null )
            {
               sTitle = SmartFastenerFile.Title;
            }
            return sTitle;
         }
      }

      /// <summary>
      /// Built on first read from the library root. The handler is attached before the current ID
      /// is preselected, so the preselection raises the event. The ID is unchanged then, so the
      /// item does not become dirty.
      /// </summary>
      public ToolboxDirectorySelection SmartFasteners
      {
         get
         {

            if ( iToolboxDirectorySelection == null)
            {
               using (new WaitCursor())
               {
                  iToolboxDirectorySelection = new ToolboxDirectorySelection(App.ToolboxLibrary.ToolboxDirectory, null);
                  iToolboxDirectorySelection.OnSmartFastenerChanged += new ToolboxDirectorySelection.SmartFastenerChangedHandler(iToolboxDirectorySelection_OnSmartFastenerChanged);
                  iToolboxDirectorySelection.SetSelectedItem(iSmartFastenerPartNumberID);
               }
            }
            return iToolboxDirectorySelection;
         }
      }

      /// <summary>
      /// A null or non-ToolboxFile load result leaves the cache null, so the next read loads again.
      /// </summary>
      private sldtoolboxdata.ToolboxFile SmartFastenerFile
      {
         get
         {
            if ( iSmartFastenerFile == null)
            {
               sldtoolboxdata.IToolboxFile aIF = App.ToolboxLibrary.LoadByPartNumberID(iSmartFastenerPartNumberID);
               iSmartFastenerFile = aIF as sldtoolboxdata.ToolboxFile;
            }
            return iSmartFastenerFile;           
         }
      }

      /// <summary>
      /// Always closes the popup. Only a different part ID updates the cache, raises both display
      /// properties and marks the item dirty for Save.
      /// </summary>
      void iToolboxDirectorySelection_OnSmartFastenerChanged(sldtoolboxdata.ToolboxFile SmartFastenerSelected)
      {
         PopupOpen = false;
         if ( iSmartFastenerPartNumberID != SmartFastenerSelected.PartNumberID)
         {
            iSmartFastenerPartNumberID = SmartFastenerSelected.PartNumberID;
            iSmartFastenerFile = SmartFastenerSelected; // This is here so we don't need to load it again from the ToolboxDirectory 
            OnPropertyChanged("SmartFastenerFilename");
            OnPropertyChanged("SmartFastenerTitle");
            IsDirty = true;
         }
      }

   }   
   #endregion

   #region ToolboxItemSelectionBase
    /// <summary>
    /// Pairs a library item with its parent directory wrapper; the root's parent is null.
    /// </summary>
    public class ToolboxItemSelectionBase
    {
      private ToolboxDirectorySelection iParent = null;
      private sldtoolboxdata.ToolboxItemBase iToolboxItem = null;

      public ToolboxItemSelectionBase(sldtoolboxdata.ToolboxItemBase tib, ToolboxDirectorySelection parent)
      {
        iToolboxItem = tib;
        iParent = parent;
      }

      public string Title
      {
        get{return iToolboxItem.Title;}
      }

      public sldtoolboxdata.ToolboxItemBase ToolboxItem
      {
        get{return iToolboxItem;}
      }

      public ToolboxDirectorySelection Parent
      {
        get{return iParent;}
      }
   }
   #endregion

   #region ToolboxFileSelection
   public class ToolboxFileSelection : ToolboxItemSelectionBase
   {
      private bool iSelected = false;

      public ToolboxFileSelection(sldtoolboxdata.ToolboxFile tf, ToolboxDirectorySelection parent) : base(tf,parent)
      {
      }

      public bool IsSelected
      {
         get {return iSelected;}
         // Only a change from false to true reports the selection. Clearing it sends nothing
         // upward.
         set
         {
            if ( iSelected != value)
            {
               iSelected = value;
               if ( iSelected)
               {
                  Parent.ProcessSelection(ToolboxItem as sldtoolboxdata.ToolboxFile);
               }
            }
         }
      }

      public string PartNumberID
      {
         get
         {
            sldtoolboxdata.ToolboxFile aTbFile = ToolboxItem as sldtoolboxdata.ToolboxFile;
            return aTbFile.PartNumberID;
         }
      }
   }
   #endregion

   #region ToolboxDirectorySelection
   public class ToolboxDirectorySelection : ToolboxItemSelectionBase
   {
      public delegate void SmartFastenerChangedHandler(sldtoolboxdata.ToolboxFile SmartFastenerSelected);

      public event SmartFastenerChangedHandler OnSmartFastenerChanged;

      private List<ToolboxItemSelectionBase> iChildren = null;
      private bool iExpanded = false;

      /// <summary>
      /// Keeps only subdirectories that report smart-fastener files, and only files that are smart
      /// fasteners and not user parts. With no library children, Children stays null.
      /// </summary>
      public ToolboxDirectorySelection(sldtoolboxdata.ToolboxDirectory td, ToolboxDirectorySelection parent) : base(td,parent)
      {
         if (td.Children != null)
         {
            if (iChildren == null)
            {
               iChildren = new List<ToolboxItemSelectionBase>();
            }

            foreach (sldtoolboxdata.ToolboxItemBase tib in td.Children)
            {
               if (tib is sldtoolboxdata.ToolboxDirectory)
               {
                  sldtoolboxdata.ToolboxDirectory aTd = tib as sldtoolboxdata.ToolboxDirectory;
                  if (aTd.HasSmartFastenersFiles)
                  {
                     iChildren.Add(new ToolboxDirectorySelection(aTd,this));
                  }
               }
               else if (tib is sldtoolboxdata.ToolboxFile)
               {
                  sldtoolboxdata.ToolboxFile aTf = tib as sldtoolboxdata.ToolboxFile;

                  if (!aTf.IsUserPart)
                  {
                     if (aTf.IsSmartFastener)
                     {
                        iChildren.Add(new ToolboxFileSelection(tib as sldtoolboxdata.ToolboxFile, this));
                     }
                  }
               }
            }
         }
         // The root wrapper, which has no parent, starts expanded.
         if ( parent == null)
         {
            IsExpanded = true;
         }
      }

      /// <summary>
      /// Searches depth first. After a match in this directory, break ends only this directory's
      /// scan, and scans in the directories above it go on. Each match expands its chain of
      /// ancestors.
      /// </summary>
      public void SetSelectedItem( string sPartNumberID)
      {
        if (Children != null)
        {
          foreach (ToolboxItemSelectionBase aTisb in Children)
          {
            if (aTisb is ToolboxDirectorySelection)
            {
              ToolboxDirectorySelection aTds = aTisb as ToolboxDirectorySelection;

              aTds.SetSelectedItem(sPartNumberID);
            }
            else if (aTisb is ToolboxFileSelection)
            {
              ToolboxFileSelection aTfs = aTisb as ToolboxFileSelection;
              if (aTfs.PartNumberID == sPartNumberID)
              {
                aTfs.IsSelected = true;
                ToolboxDirectorySelection aParent = aTfs.Parent;

                while ( aParent != null)
                {
                   aParent.IsExpanded = true;
                   aParent = aParent.Parent;
                }
                break;
              }
            }
          }
        }
      }

      public List<ToolboxItemSelectionBase> Children
      {
        get{return iChildren;}
      }

      /// <summary>
      /// Passes the file up to the nearest directory with a subscriber, which is the root in
      /// HwHoleItem. It is dropped if no directory has one.
      /// </summary>
      public void ProcessSelection(sldtoolboxdata.ToolboxFile selectedItem)
      {
         if ( OnSmartFastenerChanged != null)
         {
            OnSmartFastenerChanged(selectedItem);
         }
         else
         {
            if (Parent != null)
            {
               Parent.ProcessSelection(selectedItem);
            }
         }       
      }

      public bool IsExpanded
      {
         // it is just here so I can set the Expanded property from Code
         get { return iExpanded;}
         // Setting this raises no change notification.
         set { iExpanded = value; }
      }
   }
   #endregion
}
