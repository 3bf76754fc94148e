using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace sldtoolboxdata
{
    /// <summary>
    /// A rule of a part: one row of its config table. Grid_Item_Number is the rule's ID (998 the
    /// comment, 999 the configuration name, 1001 the designation), Grid_Item_Name its column in
    /// the solved table. Its values come from the rows of its AltDataSource table that are
    /// enabled and match the configuration on the fields of RelationField, each formed by
    /// ValueList ("[column]" names a column of that row or an earlier rule), or without a table
    /// from the comma-separated ValueList. Dimension names the model dimension the value drives;
    /// SUPPRESSION instead resolves the features listed in the row's OnFeatures column and
    /// suppresses those of its OffFeatures column.
    /// </summary>
    public class RuleDefBase
    {
        internal RuleDefBase()
        {
        }

        internal RuleDefBase(DataRow row)
        {
            RuleId = Convert.ToInt32(row["Grid_Item_Number"]);
            Name = Text(row, "Grid_Item_Name");
            Type = Text(row, "Grid_Item_Type").ToUpperInvariant();
            Controller = row.Table.Columns.Contains("Controller") && row["Controller"] is bool && (bool)row["Controller"];
            NoUnitConversion = row.Table.Columns.Contains("NoUnitConversion") && row["NoUnitConversion"] is bool && (bool)row["NoUnitConversion"];
            AltDataSource = Text(row, "AltDataSource").Trim();
            ValueList = Text(row, "ValueList").Trim().Trim('{', '}');
            Dimension = Text(row, "Dimension").Trim();
            RelationField = Text(row, "RelationField");
            OnFeatures = Text(row, "OnFeatures").Trim().Trim('[', ']');
            OffFeatures = Text(row, "OffFeatures").Trim().Trim('[', ']');
            OrderBy = Text(row, "OrderBy").Trim();
        }

        private static string Text(DataRow row, string sColumn)
        {
            return row.Table.Columns.Contains(sColumn) ? Convert.ToString(row[sColumn]) : "";
        }

        public int RuleId { get; internal set; }

        public string Name { get; internal set; }

        internal string Type;
        internal bool Controller;
        internal bool NoUnitConversion;
        internal string AltDataSource = "";
        internal string ValueList = "";
        internal string Dimension = "";
        internal string RelationField = "";
        internal string OnFeatures = "";
        internal string OffFeatures = "";
        internal string OrderBy = "";

        /// <summary>
        /// From Grid_Item_Type: Hidden and the disabled types are hidden, Edit is typed in, the
        /// *_EDIT_COMBO types offer values and take typed ones, the other combos offer values.
        /// </summary>
        public virtual RuleDisplayTypeEnum DisplayType
        {
            get
            {
                if (Type == "" || Type == "HIDDEN" || Type.StartsWith("DISABLED"))
                    return RuleDisplayTypeEnum.RuleDisplayTypeHidden;
                if (Type == "EDIT")
                    return RuleDisplayTypeEnum.EditableText;
                if (Type.EndsWith("_EDIT_COMBO"))
                    return RuleDisplayTypeEnum.eRuleDisplayInterface;
                return RuleDisplayTypeEnum.eRuleDisplayDefine;
            }
        }
    }

    /// <summary>
    /// A custom property applied to the part, shown as column ColumnNumber of the solved table.
    /// One with NewCfgPerValue makes a configuration per enabled value; any other is typed in
    /// per configuration.
    /// </summary>
    public class RuleDefCustomProperty : RuleDefBase
    {
        internal RuleDefCustomProperty(CustomPropertyDefinition definition)
        {
            CustomPropertyDefinition = definition;
            Name = definition.Name;
        }

        public CustomPropertyDefinition CustomPropertyDefinition { get; private set; }

        public int ColumnNumber { get; internal set; }

        public override RuleDisplayTypeEnum DisplayType
        {
            get { return CustomPropertyDefinition.NewCfgPerValue ? RuleDisplayTypeEnum.eRuleDisplayDefine : RuleDisplayTypeEnum.EditableText; }
        }
    }

    public class RulesList : List<RuleDefBase>
    {
        public RuleDefBase FindByName(string sName)
        {
            return Find(r => string.Compare(r.Name, sName, true) == 0);
        }

        /// <summary>
        /// The columns a special-length entry hides: those of the rules whose values may also be
        /// typed (the *_EDIT_COMBO types); null when there are none.
        /// </summary>
        public List<string> GetSpecialLengthUIList
        {
            get
            {
                List<string> names = FindAll(r => r.DisplayType == RuleDisplayTypeEnum.eRuleDisplayInterface).ConvertAll(r => r.Name);
                return names.Count > 0 ? names : null;
            }
        }
    }

    public class RuleDependency
    {
        internal RuleDependency(string sFieldName)
        {
            FieldName = sFieldName;
        }

        public string FieldName { get; private set; }
    }

    /// <summary>
    /// The fields a RelationField names: those in square brackets, or without brackets each
    /// name of a comma- or semicolon-separated list.
    /// </summary>
    public class RuleDependencies : IEnumerable<RuleDependency>
    {
        private List<RuleDependency> iDependencies = new List<RuleDependency>();

        public RuleDependencies(string sRelationField)
        {
            bool bBrackets = sRelationField.Contains("[");
            string[] parts = bBrackets ? sRelationField.Split('[', ']') : sRelationField.Split(',', ';');
            for (int i = bBrackets ? 1 : 0; i < parts.Length; i += bBrackets ? 2 : 1)
            {
                if (parts[i].Trim().Length > 0)
                {
                    iDependencies.Add(new RuleDependency(parts[i].Trim()));
                }
            }
        }

        public IEnumerator<RuleDependency> GetEnumerator()
        {
            return iDependencies.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return iDependencies.GetEnumerator();
        }
    }
}
