using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace ToolboxConfiguration
{
   #region Base
   /// <summary>
   /// A node of the hole wizard tree (top node, standards, standard, type, hole item). A change
   /// marks the node dirty and the tree as needing save; Save writes a node and then its
   /// children.
   /// </summary>
   public abstract class HwBase : INotifyPropertyChanged
   {
      private DbDatabase iDatabase = null;
      private HwBase iParent = null;
      private ObservableCollection<HwBase> iChildren = new ObservableCollection<HwBase>();
      private ObservableCollection<ConfigurableItemBase> iConfigurableItems = null;
      private string iName = string.Empty;
      private bool iProtected = false;
      private bool iDirty = false;
      private bool iNeedsSave = false;
      protected bool iEnabled = false;

      public event PropertyChangedEventHandler PropertyChanged;

      protected HwBase(DbDatabase db, HwBase parent)
      {
         iDatabase = db;
         iParent = parent;
      }

      /// <summary>
      /// Fills ConfigurableItems through AddConfigurableItem; called on the first read of
      /// ConfigurableItems.
      /// </summary>
      public abstract void InitConfigurableItems();

      public void AddConfigurableItem(ConfigurableItemBase item)
      {
         ConfigurableItems.Add(item);
      }

      public ObservableCollection<ConfigurableItemBase> ConfigurableItems
      {
         get
         {
            if (iConfigurableItems == null)
            {
               iConfigurableItems = new ObservableCollection<ConfigurableItemBase>();
               InitConfigurableItems();
            }
            return iConfigurableItems;
         }
      }

      public ObservableCollection<HwBase> Children
      {
         get { return iChildren; }
      }

      public HwBase Parent
      {
         get { return iParent; }
      }

      public DbDatabase Database
      {
         get { return iDatabase; }
      }

      public string Name
      {
         get { return iName; }
         set
         {
            iName = value;
            OnPropertyChanged("Name");
         }
      }

      public bool Protected
      {
         get { return iProtected; }
         set { iProtected = value; }
      }

      /// <summary>
      /// A standard and a hole item keep their own flag; any other node (a hole type) passes
      /// the new value to its children, which save it.
      /// </summary>
      public bool Enabled
      {
         get { return iEnabled; }
         set
         {
            if (iEnabled != value)
            {
               iEnabled = value;
               IsDirty = true;
               OnPropertyChanged("Enabled");
            }
            if (!IsStandard)
            {
               foreach (HwBase aChild in Children)
               {
                  aChild.Enabled = value;
               }
            }
         }
      }

      /// <summary>
      /// Setting it true also marks the top of the tree as needing save.
      /// </summary>
      public bool IsDirty
      {
         get { return iDirty; }
         set
         {
            iDirty = value;
            if (iDirty)
            {
               HwBase aTop = this;
               while (aTop.Parent != null)
               {
                  aTop = aTop.Parent;
               }
               aTop.NeedsSave = true;
            }
         }
      }

      public virtual bool NeedsSave
      {
         get { return iNeedsSave; }
         set { iNeedsSave = value; }
      }

      public virtual bool IsStandard
      {
         get { return false; }
      }

      /// <summary>
      /// Saves the children in turn and stops at the first that fails.
      /// </summary>
      public virtual bool Save(ref string sErrorMessage)
      {
         foreach (HwBase aChild in Children)
         {
            if (!aChild.Save(ref sErrorMessage))
            {
               return false;
            }
         }
         return true;
      }

      public void OnPropertyChanged(string sPropertyName)
      {
         if (PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
         }
      }

      public tbConfigureApp App
      {
         get { return Application.Current as tbConfigureApp; }
      }
   }
   #endregion
}
