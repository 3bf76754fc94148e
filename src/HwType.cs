/*
 * Builds one hole-type node of the hole-wizard tree. The constructor names the node after its hole
 * type. It then queries each given table for rows whose ValidHoleTypes equals the enum's integer
 * value, and adds one HwHoleItem child per row. The node is enabled when at least one of those
 * rows is enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    public class HwType : HwBase
    {
        HoleType iHoleType;

        public HwType(DbDatabase db, HoleType eType, List<String> sTableNames, HwStandard parent)
            : base(db, parent)
        {
            iHoleType = eType;
            // A hole type not listed here, such as eAllHoles, leaves Name as the base class set
            // it.
            switch (eType)
            {
                case HoleType.eCounterbore:
                    Name = "Counterbore Holes";
                    break;
                case HoleType.eCountersink:
                    Name = "Countersink Holes";
                    break;
                case HoleType.eStraightHole:
                    Name = "Straight Holes";
                    break;
                case HoleType.eTappedHole:
                    Name = "Tapped Holes";
                    break;
                case HoleType.eTaperTappedHole:
                    Name = "Taper Thread Holes";
                    break;
            }

            // The cast throws InvalidCastException unless Parent is an HwStandard.
            string sPrefix = ((HwStandard)Parent).StandardPrefix;
            string temp;
            bool bAnyEnabled = false;  // If any item is enabled, then type is enabled

            foreach (String tn in sTableNames)
            {
                // Doubling each closing bracket keeps the table name inside the bracket quoting,
                // so "a]b" becomes [a]]b]. A null name yields "[]".
                String sSql = "Select * from [" + tn?.Replace("]", "]]") + "] where [ValidHoleTypes]=" + ((int)eType).ToString();

                using (RsType rs = new RsType(Database, sSql, true))
                {
                    while (!rs.IsEOF())
                    {
                        // Replaces the first character of the data table name with the standard's
                        // prefix. With prefix "X" and DataTable "_Tbl", temp is "XTbl". An empty
                        // DataTable makes Substring throw.
                        temp = sPrefix + rs.DataTable.Substring(1, rs.DataTable.Length - 1);
                        Children.Add(
                                        new HwHoleItem(db,
                                                       tn,
                                                       eType,
                                                       temp,
                                                       rs.Title,
                                                       rs.SWConst_Enum_Value,
                                                       rs.PartNumberID,
                                                       rs.DataTableSortField,
                                                       rs.Enabled,
                                                       this,
                                                       rs.HasHoles)
                                );

                        if (rs.Enabled)
                            bAnyEnabled = true;

                        // Advancing is what ends the loop; without it IsEOF never turns true.
                        rs.MoveNext();
                    }
                }
            }
            // This stays false when there are no tables or no matching rows.
            iEnabled = bAnyEnabled;
        }

        public String SmartFastener
        {
            get
            {
                return "testing 1 2 3";
            }
        }

        public ToolboxDirectorySelection SmartFasteners
        {
            get
            {
                return null;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        public override void InitConfigurableItems()
        {
            AddConfigurableItem(new CfgItemHoleWizType(this));
        }

        public HoleType HoleType
        {
            get
            {
                return iHoleType;
            }
        }

    }
}
