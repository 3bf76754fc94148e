using System;
using System.Data;
using System.Windows.Controls;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Checks a value typed into a row of a part's config table against the table's other rows.
    /// The rule runs once the value is in the edited row, so that row can be told from the others.
    /// </summary>
    public abstract class ConfigItemValidationRule : ValidationRule
    {
        private DataTable _config_table;

        protected ConfigItemValidationRule(DataTable configTable)
        {
            _config_table = configTable;
            ValidationStep = ValidationStep.UpdatedValue;
        }

        /// <summary>
        /// True when a row other than editedRow holds sValue in the column; case and blanks
        /// around the value are ignored.
        /// </summary>
        protected bool IsUsedByOtherRow(DataRow editedRow, string sColumn, string sValue)
        {
            foreach (DataRow row in _config_table.Rows)
            {
                if (row != editedRow && row.RowState != DataRowState.Deleted && string.Compare(Convert.ToString(row[sColumn]).Trim(), sValue, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
