/*
 * Rejects a data table name that is null, empty or longer than 30 characters. The as-cast turns a
 * value that is not a string into null, so it fails as empty.
 */
using System.Globalization;
using System.Windows.Controls;

namespace ToolboxConfiguration
{
    public class dataTableNameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var tableNameString = value as string;

            if (string.IsNullOrEmpty(tableNameString))
                return new ValidationResult(false,"Data Table name cannot be empty");
            if (tableNameString.Length > 30)
                return new ValidationResult(false, "Data Table name can not be more than 30 Chars");

            return ValidationResult.ValidResult;
        }
    }
}
