using System;
using System.Data;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Checks the rule name typed into a row of a part's config table; the name is the rule's
    /// column in the configurations table.
    /// </summary>
    public class ConfigItemNameValidationRule : ConfigItemValidationRule
    {
        public ConfigItemNameValidationRule(DataTable configTable) : base(configTable)
        {
        }

        /// <summary>
        /// A name (an empty one aside) may not be used by another row of the table; case is
        /// ignored.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView rowView = ((BindingExpression)value).DataItem as DataRowView;
            string sName = Convert.ToString(rowView["Grid_Item_Name"]).Trim();
            if (sName.Length > 0 && IsUsedByOtherRow(rowView.Row, "Grid_Item_Name", sName))
            {
                return new ValidationResult(false, "Name " + sName + " is already used");
            }
            return ValidationResult.ValidResult;
        }
    }
}
