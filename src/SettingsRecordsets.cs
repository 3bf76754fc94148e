namespace ToolboxConfiguration
{
    #region ToolboxSettingRS
    /// <summary>
    /// The one row of SW_ToolboxSettings, the database-wide general settings. The table is
    /// created when missing; its presence is what makes the settings database-wide. The row is
    /// ready for change at once, and Save writes it.
    /// </summary>
    public class ToolboxSettingRS : DbRecordset
    {
        public ToolboxSettingRS(DbDatabase db) : base(db)
        {
            string sError = "";
            if (!db.TableExists("SW_ToolboxSettings"))
            {
                db.ExecuteSQL("create table [SW_ToolboxSettings] ([AllowDuplicatePN] boolean, [ShowAsCompNameInFeatMgr] text, [ShowAsDescInBOM] text, [ShowAsPartNumInBOM] text, [WritingReadOnlyDocStatus] boolean, [CopyPartFolder] text, [CreatePartMode] integer)", ref sError);
            }
            Open("Select * from [SW_ToolboxSettings]", false);
            if (IsEOF())
            {
                AddNew();
            }
            else
            {
                Edit();
            }
        }

        public bool Save(ref string sErrorMessage)
        {
            return Update(ref sErrorMessage);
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

        public int m_szCreatePartMode
        {
            get { return (int)GetFieldValueLong("CreatePartMode"); }
            set { SetFieldValue("CreatePartMode", value); }
        }
    }
    #endregion

    #region SFSettingsRS
    /// <summary>
    /// The one row of SW_SFSettings, the database-wide smart-fastener settings; created, read and
    /// saved like ToolboxSettingRS.
    /// </summary>
    public class SFSettingsRS : DbRecordset
    {
        public SFSettingsRS(DbDatabase db) : base(db)
        {
            string sError = "";
            if (!db.TableExists("SW_SFSettings"))
            {
                db.ExecuteSQL("create table [SW_SFSettings] ([ShowWasherSizes] integer, [StackChange] integer, [LengthChange] integer, [WasherTolerance] text, [BeyondNutLength] text, [IntoTappedHoleLength] text)", ref sError);
            }
            Open("Select * from [SW_SFSettings]", false);
            if (IsEOF())
            {
                AddNew();
            }
            else
            {
                Edit();
            }
        }

        public bool Save(ref string sErrorMessage)
        {
            return Update(ref sErrorMessage);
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
        public SFGenericsRS(DbDatabase db) : base(db)
        {
            string sError = "";
            if (!db.TableExists("SW_SFGenerics"))
            {
                db.ExecuteSQL("create table [SW_SFGenerics] ([Standard] text, [GenericSettings] text)", ref sError);
            }
            Open("Select * from [SW_SFGenerics]", false);
        }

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

        public string GenericSettings
        {
            get { return GetFieldValue("GenericSettings"); }
            set { SetFieldValue("GenericSettings", value); }
        }
    }
    #endregion
}
