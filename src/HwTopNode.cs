/*
 * Root of the Hole Wizard tree; its only child is the standards list, and every set of NeedsSave
 * raises OnDataChanged for listeners.
 */
namespace ToolboxConfiguration
{
   #region TopNode
   public class HwTopNode : HwBase
   {

      public delegate void HoleWizardDataChanged();
      public event HoleWizardDataChanged OnDataChanged;

      public HwTopNode(DbDatabase db) : base(db,null)
      {
         // Load the standards.
         Children.Add(new HwStandards(db,this));
      }

      public override void InitConfigurableItems()
      {
      }

      public override bool NeedsSave 
      { 
         get
         {
            return base.NeedsSave;
         }
         // The event fires on each set, even when the value does not change.
         set
         {
            base.NeedsSave = value;
            if ( OnDataChanged != null)
            {
               OnDataChanged();
            }
         }
      }

   }
   #endregion
}
