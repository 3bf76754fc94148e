/*
 * Validates a group of edited data-grid rows bound to DataTable rows. If any row already has an
 * error set on its DataRow, validation fails with that text. Otherwise, the first row from a table
 * named config is checked column by column. Its first column must be a positive integer ID, and ID
 * 998 allows only "comment" in the second column. String cells must have balanced counts of
 * braces, square brackets and angle brackets.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Text;
using System.Data;

namespace ToolboxConfiguration
{
     public class RowDataValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // value must be a BindingGroup, so the rule belongs on a row-level binding group; any
            // other value throws on this cast.
            BindingGroup bindingGroup = (BindingGroup)value;
            StringBuilder errors = null;

            foreach (object item in bindingGroup.Items)
            {
                DataRowView row = item as DataRowView;
                if (row != null && !string.IsNullOrEmpty(row.Row.RowError))
                {
                    if (errors == null)
                    {
                        errors = new StringBuilder();
                    }
                    errors.Append((errors.Length != 0 ? ", " : "") + row.Row.RowError);
                }
                // This check sits inside the loop, so the method returns as soon as the first row
                // carrying an error is seen.
                if (errors != null)
                    return new ValidationResult(false, errors.ToString());
            }

            foreach (object item in bindingGroup.Items)
            {
                DataRowView row = item as DataRowView;
                ValidationResult result;
                // Only the first config row is checked, and its result is returned at once; rows
                // from other tables pass.
                if (row.Row.Table.TableName.Equals("config"))
                {
                    result = validdateConfigTable(row);
                    return result;
                }
            }
            return ValidationResult.ValidResult;
        }

        public ValidationResult validdateConfigTable(DataRowView rowView)
        {
            int i = 0;
            foreach (object dr in rowView.Row.ItemArray)
            {
                string aString = dr as string;
                // For column 0, the unboxing cast succeeds only for a boxed int. DBNull, strings
                // and other numeric types land in the catch and fail, and zero or negatives fail
                // too. Example: 5 passes.
                if (i == 0)
                {
                    try
                    {
                        int ruldd = (int)dr;

                        if (ruldd > 0)
                        {
                            if (ruldd == 998)
                            {

                                // For RuleId 998, an empty or null second column is accepted; any
                                // other text must equal "comment", ignoring case.
                                string comnt = rowView.Row[1] as string;
                                if (!string.IsNullOrEmpty(comnt))
                                {
                                    if (!comnt.Equals("comment", StringComparison.CurrentCultureIgnoreCase))
                                        return new ValidationResult(false, "Invalid value for RuleId 998");

                                }
                            }
                        }
                        else
                        {
                            return new ValidationResult(false, "Invalid value");
                        }
                    }
                    catch (Exception)
                    {
                        return new ValidationResult(false, "Invalid value");
                    }
                }
                else
                {
                    Type Datatype;
                    // The type comes from the cell value, so a null cell reports DBNull rather
                    // than the column's type.
                    Datatype = rowView.Row[i].GetType();
                    if (Datatype.Name.Equals("String"))
                    {
                        if (!string.IsNullOrEmpty(aString))
                        {
                            // A value that starts with { must also end with }.
                            if (aString.StartsWith("{") && !aString.EndsWith("}"))
                            {
                               return new ValidationResult(false, "systax error  { ");
                            }
                            // Each counter rises on an opener and falls on a closer, and any
                            // nonzero total fails. A ] counts only while no < is open, so "<a]>"
                            // passes. Order is not compared: "{a[b]}" ends at 0,0,0 and passes,
                            // and so does "}{".
                            int chkbracket = 0;
                            int sqrBracket = 0;
                            int cktBracket = 0;
                            foreach (char c in aString)
                            {
                                switch (c)
                                {
                                    case '{':
                                        chkbracket++;
                                        break;
                                    case '}':
                                        chkbracket--;
                                        break;
                                    case '[':
                                        sqrBracket++;
                                        break;
                                    case ']':
                                        if (cktBracket== 0)
                                            sqrBracket--;
                                        break;
                                    case '<':
                                        cktBracket++;
                                        break;
                                    case '>':
                                        cktBracket--;
                                        break;
                                }
                            }
                            if (chkbracket != 0 || sqrBracket != 0 || cktBracket !=0)
                            {
                              return new ValidationResult(false, "systax error");
                            }
                        }
                    }
                    else if (Datatype.Name.Equals("DBNull") && i == 7)
                       {
                            DataTable dt = rowView.Row.Table;
                            DataRow dr1 = rowView.Row;
                            int index = dt.Rows.IndexOf(dr1);
                            if (index > 0)
                            {
                                dt.Rows[index][i] = "";
                            }
                        }
                }
                i++;
            }
            return ValidationResult.ValidResult;
        }
    }
}
