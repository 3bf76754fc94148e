/*
 * Recordsets over the database-wide settings tables. Each constructor names its table and the
 * column list it is created with, opens it through OpenTable, and its properties map to those
 * columns by name. The two single-row settings derive from SettingsRowRS, which leaves its row in
 * add or edit mode so a caller sets properties and then calls Save. SFGenericsRS holds many rows
 * and does no row handling of its own.
 */
namespace ToolboxConfiguration
{
    #region SettingsRowRS
    /// <summary>
    /// The one row of a database-wide settings table. The table is created when missing; its
    /// presence is what makes the settings database-wide. The row is ready for change at once,
    /// and Save writes it.
    /// </summary>
    public abstract class SettingsRowRS : DbRecordset
    {
        /// <summary>
        /// sColumns lists each column as a bracketed name followed by a type, separated by commas.
        /// Every property getter and setter in a subclass must use one of these names.
        /// </summary>
        protected SettingsRowRS(DbDatabase db, string sTable, string sColumns) : base(db)
        {
            OpenTable(sTable, sColumns);
            // An empty table means no row exists yet, so AddNew starts one; otherwise Edit opens
            // the current row. For example, a fresh database gives an empty table, AddNew runs,
            // and Save inserts the row; a later open finds that row and Save updates it in place.
            if (IsEOF())
            {
                AddNew();
            }
            else
            {
                Edit();
            }
        }

        /// <summary>
        /// Returns Update's result: false on failure, with its text left in sErrorMessage.
        /// </summary>
        public bool Save(ref string sErrorMessage)
        {
            return Update(ref sErrorMessage);
        }
    }
    #endregion

    #region ToolboxSettingRS
    /// <summary>
    /// The one row of SW_ToolboxSettings, the database-wide general settings.
    /// </summary>
    public class ToolboxSettingRS : SettingsRowRS
    {
        /// <summary>
        /// A table created from this string has only these seven columns. A new property needs its
        /// column added here as well.
        /// </summary>
        public ToolboxSettingRS(DbDatabase db)
            : base(db, "SW_ToolboxSettings", "[AllowDuplicatePN] boolean, [ShowAsCompNameInFeatMgr] text, [ShowAsDescInBOM] text, [ShowAsPartNumInBOM] text, [WritingReadOnlyDocStatus] boolean, [CopyPartFolder] text, [CreatePartMode] integer")
        {
        }

        public bool m_lAllowDuplicatePN
        {
            get { return GetFieldValueBool("AllowDuplicatePN"); }
            set { SetFieldValue("AllowDuplicatePN", value); }
        }

        public string m_lShowAsCompNameInFeatMgr
        {
            get { return GetFieldValue("ShowAsCompNameInFeatMgr"); }
            set { SetFieldValue("ShowAsCompNameInFeatMgr", value); }
        }

        public string m_lShowAsDescInBOM
        {
            get { return GetFieldValue("ShowAsDescInBOM"); }
            set { SetFieldValue("ShowAsDescInBOM", value); }
        }

        public string m_lShowAsPartNumInBOM
        {
            get { return GetFieldValue("ShowAsPartNumInBOM"); }
            set { SetFieldValue("ShowAsPartNumInBOM", value); }
        }

        public bool m_lWritingReadOnlyDocStatus
        {
            get { return GetFieldValueBool("WritingReadOnlyDocStatus"); }
            set { SetFieldValue("WritingReadOnlyDocStatus", value); }
        }

        public string m_szCopyPartFolder
        {
            get { return GetFieldValue("CopyPartFolder"); }
            set { SetFieldValue("CopyPartFolder", value); }
        }

        /// <summary>
        /// Declared integer in the column list, read as a long and narrowed to int.
        /// </summary>
        public int m_szCreatePartMode
        {
            get { return (int)GetFieldValueLong("CreatePartMode"); }
            set { SetFieldValue("CreatePartMode", value); }
        }
    }
    #endregion

    #region SFSettingsRS
    /// <summary>
    /// The one row of SW_SFSettings, the database-wide smart-fastener settings.
    /// </summary>
    public class SFSettingsRS : SettingsRowRS
    {
        /// <summary>
        /// Three integer columns and three text columns; the washer tolerance and both lengths are
        /// kept as text, not numbers.
        /// </summary>
        public SFSettingsRS(DbDatabase db)
            : base(db, "SW_SFSettings", "[ShowWasherSizes] integer, [StackChange] integer, [LengthChange] integer, [WasherTolerance] text, [BeyondNutLength] text, [IntoTappedHoleLength] text")
        {
        }

        public int ShowWasherSizes
        {
            get { return (int)GetFieldValueLong("ShowWasherSizes"); }
            set { SetFieldValue("ShowWasherSizes", value); }
        }

        public int StackChange
        {
            get { return (int)GetFieldValueLong("StackChange"); }
            set { SetFieldValue("StackChange", value); }
        }

        public int LengthChange
        {
            get { return (int)GetFieldValueLong("LengthChange"); }
            set { SetFieldValue("LengthChange", value); }
        }

        /// <summary>
        /// Stored as the string given; nothing here checks that it holds a number.
        /// </summary>
        public string WasherTolerance
        {
            get { return GetFieldValue("WasherTolerance"); }
            set { SetFieldValue("WasherTolerance", value); }
        }

        public string BeyondNutLength
        {
            get { return GetFieldValue("BeyondNutLength"); }
            set { SetFieldValue("BeyondNutLength", value); }
        }

        public string IntoTappedHoleLength
        {
            get { return GetFieldValue("IntoTappedHoleLength"); }
            set { SetFieldValue("IntoTappedHoleLength", value); }
        }
    }
    #endregion

    #region SFGenericsRS
    /// <summary>
    /// Rows of SW_SFGenerics, the database-wide smart fastener of each standard: the standard's
    /// name and the fastener's "~"-separated path (SFGenericSetting.DelimitedString). The table is
    /// created when missing.
    /// </summary>
    public class SFGenericsRS : DbRecordset
    {
        /// <summary>
        /// Not a SettingsRowRS: the constructor calls neither AddNew nor Edit and leaves the
        /// recordset as OpenTable left it.
        /// </summary>
        public SFGenericsRS(DbDatabase db) : base(db)
        {
            OpenTable("SW_SFGenerics", "[Standard] text, [GenericSettings] text");
        }

        /// <summary>
        /// Removes every row through DeleteAll. Its error text stays in a local, and ClearAll
        /// returns nothing.
        /// </summary>
        public void ClearAll()
        {
            string sError = "";
            DeleteAll(ref sError);
        }

        public string Standard
        {
            get { return GetFieldValue("Standard"); }
            set { SetFieldValue("Standard", value); }
        }

        /// <summary>
        /// The stored text fits SFGenericSetting's string constructor, which splits it on ~ again.
        /// </summary>
        public string GenericSettings
        {
            get { return GetFieldValue("GenericSettings"); }
            set { SetFieldValue("GenericSettings", value); }
        }
    }
    #endregion
}
