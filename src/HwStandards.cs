/*
 * Holds the list of Hole Wizard standards as children, loaded in OrderId then name order from the
 * standards table. It picks unused user table prefixes and copies or deletes standards through
 * StandardCreator while a progress window is shown.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ToolboxConfiguration
{
   #region Standards
   public class HwStandards : HwBase
   {
      public HwStandards(DbDatabase db, HwTopNode parent) : base(db,parent)
      {
         Name = "Hole Wizard Standards";
         using ( RsStandards aRs = new RsStandards(Database,"Select * from standards where [hasholes]=true order by [OrderId], [name]",true))
         {
            while (aRs.IsEOF() == false)
            {
               Children.Add(new HwStandard(Database,aRs,this));
               aRs.MoveNext();
            }
         }
      }

      public override void InitConfigurableItems()
      {
      }

      /// <summary>
      /// Finds the lowest n for which no child prefix starts with "USERn_", restarting the scan
      /// after each hit. Example: if USER0_ and USER1_ exist, it returns "USER2_". The underscore
      /// keeps USER1_ from matching USER10_.
      /// </summary>
      public string GetNewStandardPrefix()
      {
         int n = 0;
         bool bFound = true;
         string sPrefix = @"USER" + n.ToString() + "_";

         while ( bFound)
         {
            bFound = false;
            sPrefix = @"USER" + n.ToString() + "_";
            foreach ( HwStandard aStd in Children)
            {              
               if ( aStd.StandardPrefix.StartsWith(sPrefix) )
               {
                  // See if this matches our prefix
                  bFound = true;
                  n++;
                  break;
               }
            }
         }
         return sPrefix;
      }

      internal void RefreshProperty(string p)
      {
         OnPropertyChanged(p);
      }

      public bool CopyStandard(HwStandard stdToCopy, string sNewStandardName)
      {
         // The window is created before validation but shown only after the name passes all
         // checks.
         WindowStandardCreator aWindow = new WindowStandardCreator(this,true);

         try
         {
            // See if the standard name already exists.
            foreach (HwStandard aStd in Children)
            {
               // Name comparison ignores case. A null name throws here, and the catch returns
               // false.
               if ( sNewStandardName.Equals(aStd.Name, StringComparison.CurrentCultureIgnoreCase))
               {
                  TbMessageBox.ShowByKey(ResourceStrings.errDuplicateStandardName);
                  return false;
               }
            }
            
            // See if the standard name is an invalid name.
            if ( sNewStandardName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || sNewStandardName.EndsWith("."))
            {
               TbMessageBox.ShowByKey(ResourceStrings.errInvalidStandardName);
               return false;
            }

            if ( string.IsNullOrEmpty( sNewStandardName ) || string.IsNullOrWhiteSpace(sNewStandardName) )
            {
                TbMessageBox.ShowByKey(ResourceStrings.errInvalidStandardName);
                return false;
            }

            aWindow.StandardName = sNewStandardName;
            aWindow.Show();            

            StandardCreator aCreator = new StandardCreator(this);
            string sErr = string.Empty;
            using ( new WaitCursor() )
            {
               // A creator error is shown in a message box, but the method still returns true;
               // only exceptions return false.
               if ( !aCreator.CopyStandard(stdToCopy,sNewStandardName,ref sErr))
               {
                  TbMessageBox.Show("Error occurred creating standard: " + sErr);
               }
            }

            aWindow.Close();
         }
         catch (Exception)
         {
            aWindow.Close();
            return false;
         }
         return true;
      }

      public bool DeleteStandard(HwStandard stdToDelete, bool bDeleteParts)
      {
         try
         {
            WindowStandardCreator aWindow = new WindowStandardCreator(this, false);
            aWindow.StandardName = stdToDelete.Name;
            aWindow.DeleteParts = bDeleteParts;
            aWindow.Show();

            StandardCreator aCreator = new StandardCreator(this);
            string sErr = string.Empty;
            using ( new WaitCursor())
            {
               if ( !aCreator.DeleteStandard(stdToDelete, bDeleteParts, ref sErr))
               {
                  TbMessageBox.Show("Error occurred removing standard: " + sErr);
               }
               // The standard is removed from the children even when the creator reported an
               // error.
               Children.Remove(stdToDelete);
            }

            aWindow.Close();
         }
         catch (Exception)
         {
            return false;
         }
         return true;
      }
   }
   #endregion
}
