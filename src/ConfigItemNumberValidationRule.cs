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
    public class ConfigItemNumberValidationRule : ValidationRule
    {
        private DataTable _config_table;

        /// <summary>
        /// The rule runs once the number is in the edited row, so that row can be told from the
        /// other rows of the table.
        /// </summary>
        public ConfigItemNumberValidationRule(DataTable configTable)
        {
            _config_table = configTable;
            ValidationStep = ValidationStep.UpdatedValue;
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
            foreach (DataRow row in _config_table.Rows)
            {
                if (row != rowView.Row && row.RowState != DataRowState.Deleted && Convert.ToString(row["Grid_Item_Number"]) == nNumber.ToString())
                {
                    return new ValidationResult(false, "RuleId " + nNumber + " is already used");
                }
            }
            return ValidationResult.ValidResult;
        }
    }
}
