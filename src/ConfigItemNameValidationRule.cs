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
    public class ConfigItemNameValidationRule : ValidationRule
    {
        private DataTable _config_table;

        /// <summary>
        /// The rule runs once the name is in the edited row, so that row can be told from the
        /// other rows of the table.
        /// </summary>
        public ConfigItemNameValidationRule(DataTable configTable)
        {
            _config_table = configTable;
            ValidationStep = ValidationStep.UpdatedValue;
        }

        /// <summary>
        /// A name (an empty one aside) may not be used by another row of the table; case is
        /// ignored.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView rowView = ((BindingExpression)value).DataItem as DataRowView;
            string sName = Convert.ToString(rowView["Grid_Item_Name"]).Trim();
            if (sName.Length > 0)
            {
                foreach (DataRow row in _config_table.Rows)
                {
                    if (row != rowView.Row && row.RowState != DataRowState.Deleted && string.Compare(Convert.ToString(row["Grid_Item_Name"]).Trim(), sName, true) == 0)
                    {
                        return new ValidationResult(false, "Name " + sName + " is already used");
                    }
                }
            }
            return ValidationResult.ValidResult;
        }
    }
}
