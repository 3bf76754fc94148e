/*
 * Represents one Hole Wizard standard loaded from a standards record, with one HwType child for
 * each hole type the standard's category tables contain. The constructor collects the category
 * table names from the standard's type table. It then probes each table for each hole type value
 * and adds a child type only where rows exist. Save writes the enabled flag back to the standards
 * table before the base save runs.
 */
using System;
using System.Collections.Generic;

namespace ToolboxConfiguration
{
   #region Standard
   public class HwStandard : HwBase
   {
      private string iStandardPrefix = null;
      private string iTypeID = null;
      private string iCategoryID = null;
      private string iSmartFastenerComponentTable = null;
      private string iScrewClearanceTable = null;

      public HwStandard(DbDatabase db, RsStandards rs, HwStandards parent) : base(db,parent)
      {
         Name = rs.Name;
         iEnabled = rs.Enabled;
         Protected = rs.Protected;
         iStandardPrefix = rs.TableNamePrefix;
         iTypeID = rs.TypeID;
         iCategoryID = rs.CategoryID;
         iSmartFastenerComponentTable = rs.SmartFastenerComponentTables;
         // The clearance name is passed through StringUtil.MakeUpper; HwHoleItem then matches
         // upper-case suffixes against it.
         iScrewClearanceTable = StringUtil.MakeUpper(rs.ScrewClearancesTable);

         string sTypeIdSql;
         // SQLite compares the flag with '1'; OleDb uses the boolean literal.
         if (db.IsSQLite)
         {
            sTypeIdSql = "Select * from [" + rs.TypeID + "] where [HasHoles]= '1' order by [CategoryID]";
         }
         else
         {
            sTypeIdSql = "Select * from [" + rs.TypeID + "] where [HasHoles]=true order by [CategoryID]";
         }
         List<string> asTblNames = new List<string>();

         using ( RsTypes rsTypes = new RsTypes(Database, sTypeIdSql, true))
         {
            while ( rsTypes.IsEOF() == false)
            {
               // Category IDs are kept distinct, in order of first appearance; each one is used as
               // a table name in iHasType.
               if ( asTblNames.Contains(rsTypes.CategoryID) == false)
               {
                  asTblNames.Add(rsTypes.CategoryID);
               }
               rsTypes.MoveNext();
            }
         }
         if ( asTblNames.Count > 0 )
         {
            // Every enum value is probed, including eInvalidHoleType, and the children follow enum
            // value order.
            HoleType[] aHoleTypes = (HoleType[])Enum.GetValues(typeof(HoleType));
            foreach( HoleType aHoleType in aHoleTypes )
            {
               iLoadType(aHoleType, asTblNames);
            }
         }
      }

      public override void InitConfigurableItems()
      {
      }

      public override bool IsStandard
      {
         get{return true;}
      }

      public string StandardPrefix
      {
         get{return iStandardPrefix;}
      }

      public string TypeID
      {
         get{return iTypeID;}
      }

      public string CategoryID
      {
         get{return iCategoryID;}
      }

      public string SmartFastenerComponentTable
      {
         get{return iSmartFastenerComponentTable;}
      }
      /// <summary>
      /// Sums the children of each child; every child must be an HwType or the loop cast throws.
      /// </summary>
      internal int FastenerCount
      {
         get
         {
            int n = 0;
            foreach ( HwType aHwType in Children)
            {
               n += aHwType.Children.Count;
            }
            return n;
         }
      }

      public override bool Save(ref string sErr)
      {
         if (IsDirty)
         {
            if (Database.IsSQLite)
            {
               string enabled = string.Empty;
               if (Enabled == true)
               {
                  enabled = "1";
               }
               else
               {
                  enabled = "0";
               }
               // Same enabled-flag write as in HwHoleItem, keyed by standard name instead of
               // title.
               if (!Database.ExecuteSQL("update [standards] set [enabled]=" + enabled + " where [Name]='" + Name.Replace("'", "''") + "'", ref sErr))
               {
                  return false;
               }
            }
            else if (!Database.ExecuteSQL("update [standards] set [enabled]=" + Enabled.ToString() + " where [Name]='" + Name.Replace("'", "''") + "'",ref sErr))
            {
               return false;
            }
            IsDirty = false;
         }
         return base.Save(ref sErr);
      }

      public string ScrewClearanceTable()
      {
         return iScrewClearanceTable;
      }

      /// <summary>
      /// Issues one query per table and stops at the first table with a row for the type's integer
      /// value.
      /// </summary>
      private bool iHasType(HoleType eType, List<string> sTableNames)
      {
         foreach ( string aTableName in sTableNames)
         {
            string sSql = "Select * from [" + aTableName + "] where [ValidHoleTypes]=" + ((int)eType).ToString();
            using ( RsType aRsType = new RsType (Database, sSql, true))
            {
               if (aRsType.IsEOF() == false)
               {
                  return true;
               }
            }
         }
         return false;
      }
      private void iLoadType(HoleType eType, List<string> sTableNames)
      {
         if ( iHasType(eType, sTableNames) )
         {
            Children.Add(new HwType(Database, eType, sTableNames, this));
         }
      }
   }
   #endregion
}
