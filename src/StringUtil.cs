using System;
using System.Text;
using System.Globalization;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Utility class holding static functions to manipulate strings.
    /// </summary>
    static class StringUtil
    {
        /// <summary>
        /// Returns an uppercase .NET string
        /// </summary>
        /// <param name="sInput">String to convert to uppercase</param>
        /// <returns>Uppercase version of input</returns>
        static public string MakeUpper(string sInput)
        {
            string sReturn = "";
            using (new ForceEnglishCulture())
            {
                // Null input yields an empty string.
                if (sInput != null)
                {
                    sReturn = sInput.ToUpper();
                }
            }
            return sReturn;
        }

        /// <summary>
        /// Gets the directory path from a Full path input.  Note that directory path does not have a trailing '\' character.  This conforms to application terminology regarding a directory as opposed
        /// to a directory and/or file.  Useful in dissecting Part or document names.
        /// </summary>
        /// <param name="sPathInput">Full path including optional file name</param>
        /// <returns></returns>
        static public string GetDirectory(string sPathInput)
        {
            int i = -1;
            int loop;
            string sRet = "";

            // Only a backslash counts as a separator. "C:\a\b.txt" gives "C:\a", and a path with
            // no backslash gives "".
            for (loop = sPathInput.Length - 1; loop >= 0; loop--)
            {
                if (sPathInput[loop] == '\\')
                {
                    i = loop;
                    break;
                }
            }

            if (i != -1)
            {
                sRet = sPathInput.Substring(0, i);
            }
            return sRet;
        }

        /// <summary>
        /// Performs an 'exact' character comparison between each character in each string.  Returns true upon the first encountered character in input.
        /// </summary>
        /// <param name="sInput"></param>
        /// <param name="sCharsToFind"></param>
        /// <returns></returns>
        static public bool FindOneOf(string sInput, string sCharsToFind)
        {
            // Returns false when either string is empty.
            foreach (Char c in sInput)
            {
                foreach (Char c2 in sCharsToFind)
                {

                    if (c == c2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the string to the left of the first occurrence of cCharToFind
        /// </summary>
        /// <param name="sInput">String to find chars in</param>
        /// <param name="cCharToFind"></param>
        /// <returns></returns>
        static public string LeftOf(string sInput, char cCharToFind)
        {
            string sRet = "";
            // Without the character, the whole input is returned. For "a=b=c" and '=', the result
            // is "a".
            foreach (Char c in sInput)
            {
                if (c == cCharToFind)
                {
                    break;
                }
                else
                {
                    sRet += c;
                }
            }

            return sRet;
        }

        /// <summary>
        /// Returns the string to the right of the first occurrence of cCharToFind
        /// </summary>
        /// <param name="sInput"></param>
        /// <param name="cCharToFind"></param>
        /// <returns></returns>
        static public string RightOf(string sInput, char cCharToFind)
        {
            string sRet = "";
            bool bHit = false;
            // Without the character, the result is empty. For "a=b=c" and '=', the result is
            // "b=c".
            foreach (Char c in sInput)
            {
                if (!bHit)
                {
                    if (c == cCharToFind)
                    {
                        bHit = true;
                    }
                }
                else
                {
                    sRet += c;
                }
            }

            return sRet;
        }

        /// <summary>
        /// Removes all extraneous path seperators, '\\' and '/' from the passed in path.
        /// </summary>
        /// <param name="sPathInput">Path or Filename to process</param>
        /// <returns></returns>
        static public string RemoveSequentialSlashes(string sPathInput)
        {
            string output = "";
            int j = sPathInput.Length;
            int i = 0;

            for (i = 0; i < j; ++i)
            {
                // The first character is never collapsed, so a leading pair of separators
                // survives. "C:\\dir//\\file" gives "C:\dir/file", keeping the first separator of
                // each run.
                if (i > 0)
                {
                    // Skip duplicate file seperators
                    if ( (sPathInput[i] == '\\') || (sPathInput[i] == '/') )
                    {
                        output += sPathInput[i];
                        for (; i < j; i++)
                        {
                            int k = i + 1;
                            if ( ((k < j) && (sPathInput[k] != '\\') && (sPathInput[k] != '/')) )
                            {
                                break;
                            }
                        }
                        continue;
                    }
                }

                output += sPathInput[i];
            }
            return output;
        }

        /// <summary>
        /// Splits the passed in path into three pieces, the path to the file alone, the file name, and its extension.
        /// </summary>
        /// <param name="path">String to split</param>
        /// <param name="dir">Returns the input path up to the last '\\', '/', or ':' character.  Does contain the path seperator character</param>
        /// <param name="name">Returns everything between the dir and the extension, as selected by the first encounter of a '.' character.</param>
        /// <param name="ext">Returns the extension, if any, which includes the encountered '.' character.</param>
        static public void SplitPath(string path, out string dir, out string name, out string ext)
        {
            int lenPath = path.Length;
            int i;
            int iExt = -1;
            // Scanning backwards, each dot found overwrites iExt, so the name ends at the first
            // dot after the last separator. "C:\p\a.b.txt" gives dir "C:\p\", name "a" and ext
            // ".b.txt".
            for (i = lenPath; i > 0; i--)
            {
                char c = path[i - 1];
                if (c == '.')
                {
                    iExt = i;
                }
                else if ((c == '\\') || (c == '/') || (c == ':'))
                {
                    break;
                }
            }

            // With no separator, dir is empty. A name such as ".cfg" gives an empty name and ext
            // ".cfg".
            dir = path.Substring(0, i);

            if (iExt > 0)
            {
                ext = path.Substring(iExt - 1);
                int lenName = iExt - i - 1;
                if (lenName > 0)
                {
                    name = path.Substring(i, lenName);
                }
                else
                {
                    name = "";
                }
            }
            else
            {
                ext = "";
                name = path.Substring(i);
            }
        }

        /// <summary>
        /// Formats the passed in dialog settings.  
        /// </summary>
        /// <remarks>
        /// The bConvertToReadable parameter controls the direction in which the substitution is done.
        /// The default method formats to datastore specifications.  Assigning this field to true will
        /// cause the function to format the string to a more readable version.
        /// Note that calling functions want to assign the returned string to their dialog settings to
        /// reflect the values in their UI. <br>
        /// Run from inside ProcessXIID() AFTER dialog element value string has been created and formulaEnabled
        /// is TRUE <br>
        /// </remarks>
        static public string FormatGridValueSettings(string sDialogSettings, bool bConvertToReadable)
        {
            // Convert '^' to RS string, & back.
            string sFormattedForDataStore = sDialogSettings;
            // Only the record separator and '^' are swapped here. Column markers are converted
            // only in the readable direction.
            if (bConvertToReadable)
            {
                sFormattedForDataStore = sFormattedForDataStore.Replace((char)30, '^');
            }
            else
            {
                sFormattedForDataStore = sFormattedForDataStore.Replace('^', (char)30);
            }

            // Return string without formatting meta-chars in grid
            if (!bConvertToReadable)
            {
                return sFormattedForDataStore;
            }

            // Else, format to user readble form.
            return FormatPartNumSettings(sFormattedForDataStore, bConvertToReadable);
        }

        /// <summary>
        /// Changes from Datastore column and RS seperators to more readable display versions
        /// </summary>
        /// <remarks>
        /// Converts the passed in sPartNumSettings from [<$column_name$>](RecordSeperator)[<$column_name$>]
        /// to <``$column_name$``>^<``$column_name$``> to make the string more readable to users. <br>
        /// More readable contents are, '^' - ODBC value seperator. &lt;``$column-name$``&gt; - column name for datastore lookup. <br>
        /// The function is called in StandardDataGridColumn.GridColumnValue default implementation. <br> 
        /// </remarks>
        static public string FormatPartNumSettings(string sPartNumSettings, bool bConvertToReadable)
        {
            string sFormattedForDataStore = sPartNumSettings;

            StringBuilder sb = new StringBuilder(10); sb.Append((char)28); string sStartDBCol = sb.ToString();
            sb.Length = 0; sb.Append((char)29); string sEndDBCol = sb.ToString();

            // Convert 'sStartDBCol' & 'sEndDBCol' & back
            if (bConvertToReadable)
            {
                // This swaps the marker characters held in sStartDBCol and sEndDBCol with "<``"
                // and "``>". The reverse branch restores them.
                sFormattedForDataStore = sFormattedForDataStore.Replace(sStartDBCol, "<``");
                sFormattedForDataStore = sFormattedForDataStore.Replace(sEndDBCol, "``>");
            }
            else
            {
                sFormattedForDataStore = sFormattedForDataStore.Replace("<``", sStartDBCol);
                sFormattedForDataStore = sFormattedForDataStore.Replace("``>", sEndDBCol);
            }
            return sFormattedForDataStore;
        }

        /// <summary>
        /// Handles placement of embedded single quotes to make SQL compatible
        /// </summary>
        /// <remarks>
        /// Converts the passed in sInput from:
        /// WASHER_TOOTH's and WASHERRC's and WASHER'test 
        /// To Sql Compatible string:
        /// WASHER_TOOTH''s and WASHERRC''s and WASHER''test
        /// </remarks>
        static public string FormatForSQL(string sInput)
        {
            // This is meant for values placed inside single quotes. A null input throws.
            string sFormatted = sInput.Replace("'","''");
            return sFormatted;
        }

        /// <summary>
        /// Corrects header name string to format for SQL clauses.
        /// </summary>
        /// <remarks>
        /// Checks for empty header names and adds semi-colons for Excel compatibility. 
        /// Adds brackets to column names if they don't exist.
        /// </remarks>
        static public string FormatFieldName(string sInput)
        {
            sInput = sInput.Trim();
            // A name starting with "val", in any case, is returned trimmed and without brackets.
            if (sInput.StartsWith("val", true, CultureInfo.CurrentCulture))
            {
                return sInput;
            }
            // A name already in brackets is returned trimmed as it is.
            if (sInput.StartsWith("[") && sInput.EndsWith("]"))
            {
                return sInput;
            }
            // Every other name is trimmed and wrapped in brackets, so " Size " becomes "[Size]".
            return "[" + sInput + "]";
        }

        /// <summary>
        /// Replaces invalid filename characters with the passed in replacement character.
        /// </summary>
        /// <param name="sFilename">Actual user specified filename</param>
        /// <param name="cReplaceInvalidCharsWithThis">Character to use to replace invalid filename characters will be replaced with the passed in character</param>
        /// <returns>The filename with the invalid characters replaced with the cReplaceInvalidCharsWithThis character <br> 
        /// This function is used by the filename and table name fields during configuration.<br>
        /// It is intended to prevent users from creating problem filenames and table names with database and/or filesystem restricted names and\or characters</returns>
        /// <example>MaterialsLength@,\,/,:,*,?,",<,>,|,null </example>
        static public string ValidateFilename(string sFilename, char cReplaceInvalidCharsWithThis)
        {
            string sReturnFilename = sFilename;

            // Removed '$' and '&' to support sample user customizations
            char[] InvalidChars = { (char)64, (char)92, (char)47, (char)58, (char)42, (char)63, (char)34, (char)60, (char)62, (char)124, (char)0 };

            // The zero entry ends the loop and must stay last in the array. Zero characters in the
            // filename are not replaced.
            for (int i = 0; InvalidChars[i] != 0; i++)
            {
                sReturnFilename = sReturnFilename.Replace(InvalidChars[i], cReplaceInvalidCharsWithThis);
            }
            return sReturnFilename;
        }
    }
}
