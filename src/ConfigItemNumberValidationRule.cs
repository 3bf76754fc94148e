using System;
using System.Data;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Checks the rule number typed into a row of a part's config table.
    /// </summary>
    public class ConfigItemNumberValidationRule : ConfigItemValidationRule
    {
        public ConfigItemNumberValidationRule(DataTable configTable) : base(configTable)
        {
        }

        /// <summary>
        /// The number must be a whole number above 0 that no other row of the table has.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView rowView = ((BindingExpression)value).DataItem as DataRowView;
            int nNumber;
            if (!int.TryParse(Convert.ToString(rowView["Grid_Item_Number"]), out nNumber) || nNumber <= 0)
            {
                return new ValidationResult(false, "Invalid value");
            }
            if (IsUsedByOtherRow(rowView.Row, "Grid_Item_Number", nNumber.ToString()))
            {
                return new ValidationResult(false, "RuleId " + nNumber + " is already used");
            }
            return ValidationResult.ValidResult;
        }
    }
}
