using System.Globalization;
using System.Windows.Controls;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Checks the syntax of a ValueList or RelationField typed into a part's config table.
    /// </summary>
    public class ConfigValueListValidationRule : ValidationRule
    {
        /// <summary>
        /// A value starting with "{" must end with "}", and its {}, [] and &lt;&gt; must balance, as
        /// the editor's row check (RowDataValidationRule) counts them: a "]" inside an open "&lt;"
        /// is not counted.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string sValue = value as string;
            if (string.IsNullOrEmpty(sValue))
            {
                return ValidationResult.ValidResult;
            }
            if (sValue.StartsWith("{") && !sValue.EndsWith("}"))
            {
                return new ValidationResult(false, "Syntax error: { is not closed");
            }
            int nBraces = 0;
            int nSquare = 0;
            int nAngle = 0;
            foreach (char c in sValue)
            {
                switch (c)
                {
                    case '{':
                        nBraces++;
                        break;
                    case '}':
                        nBraces--;
                        break;
                    case '[':
                        nSquare++;
                        break;
                    case ']':
                        if (nAngle == 0)
                            nSquare--;
                        break;
                    case '<':
                        nAngle++;
                        break;
                    case '>':
                        nAngle--;
                        break;
                }
            }
            if (nBraces != 0 || nSquare != 0 || nAngle != 0)
            {
                return new ValidationResult(false, "Syntax error");
            }
            return ValidationResult.ValidResult;
        }
    }
}
