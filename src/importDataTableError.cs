/*
 * Collects import errors as rows of error text, expected value, current value, location and an
 * optional status, for display and export. importDataTableError owns a list of
 * importDataTableErrorItems. Its constructors start the list empty, build rows from four parallel
 * string lists, or adopt an existing list, and its AddError overloads append one row.
 * dataTableError adds nothing and only gives the same list another type.
 */
using System.Collections.Generic;

namespace ToolboxConfiguration
{
    public class importDataTableError
    {
        List<importDataTableErrorItems> iErrorEntries;

        public importDataTableError()
        {
            if (iErrorEntries == null)
            {
                iErrorEntries = new List<importDataTableErrorItems>();
            }
        }

        public importDataTableError(List<string> error, List<string> expval,
        List<string> curval, List<string> errloc)
        {
            if (iErrorEntries == null)
            {
                iErrorEntries = new List<importDataTableErrorItems>();
                // The row count follows error, so expval, curval and errloc must hold at least as
                // many items or indexing throws. Example: three errors give three rows, pairing
                // error[0] with expval[0], curval[0] and errloc[0], and so on.
                for (int i = 0;i<error.Count ; i++)
                {
                    iErrorEntries.Add(new importDataTableErrorItems(error[i], expval[i], curval[i], errloc[i]));
                }
            }
        }

        public importDataTableError(List<importDataTableErrorItems> error)
        {
            // Keeps the caller's list itself, so later changes through either reference show in
            // both.
            iErrorEntries = error;
        }

        public List<importDataTableErrorItems> ErrorEntries
        {
            // Returns the live list, not a copy, so adding to it changes this object's rows.
            get { return iErrorEntries; }
        }

        public void AddError(string error, string expval, string curval,string errloc)
        {

            importDataTableErrorItems item = new importDataTableErrorItems(error, expval, curval,errloc);
            iErrorEntries.Add(item);
        }
        /// <summary>
        /// Works like the four-argument overload but also sets ErrorStatus; rows added any other
        /// way leave ErrorStatus null.
        /// </summary>
        public void AddError(string error, string expval, string curval, string errloc,string stat)
        {
            importDataTableErrorItems item = new importDataTableErrorItems(error, expval, curval, errloc,stat);
            iErrorEntries.Add(item);
        }


    }

    /// <summary>
    /// The data-table editor's name for the same error list.
    /// </summary>
    public class dataTableError : importDataTableError
    {
    }

    public class importDataTableErrorItems
    {
        private string iError;
        private string iExpectedValue;   
        private string iCurrentValue;
        private string ierrorStatus;     
        private string iErrorLocation;

        public string Error
        {
            get { return iError; }
            set { iError = value; }
        }

        public string ExpectedValue
        {
            get { return iExpectedValue; }
            set { iExpectedValue = value; }
        }

        public string ErrorLocation
        {
            get { return iErrorLocation; }
            set { iErrorLocation = value; }
        }

        public string CurrentValue
        {
            get { return iCurrentValue; }
            set { iCurrentValue = value; }
        }
        public string ErrorStatus
        {
            get { return ierrorStatus; }
            set { ierrorStatus = value; }
        }

        public importDataTableErrorItems(string error, string expValue,
        string curVal, string errorLoc)
        {
            iError = error;
            iExpectedValue = expValue;
            iCurrentValue = curVal;
            iErrorLocation = errorLoc;
        }
        public importDataTableErrorItems(string error, string expValue,
        string curVal, string errorLoc, string errorStat)
        {
            iError = error;
            iExpectedValue = expValue;
            iCurrentValue = curVal;
            iErrorLocation = errorLoc;
            ierrorStatus = errorStat;
        }        
    }
}
