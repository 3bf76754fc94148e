/*
 * Typed wrappers over rows of the hole tables. Each class runs the SQL it is given as soon as it
 * is built. Each exposes the needed columns as properties: getters call GetFieldValue,
 * GetFieldValueBool or GetFieldValueLong, and setters call SetFieldValue, each with the column
 * name written in the property. Renaming a property leaves the database untouched, but changing
 * its string changes which column is read or written. The properties work on the recordset's row,
 * so one object serves every row its query returns.
 */
namespace ToolboxConfiguration
{
    #region RsStandards
    /// <summary>
    /// Rows of the standards table, one per standard. Its table names point at the standard's own
    /// tables, which all start with TableNamePrefix.
    /// </summary>
    public class RsStandards : DbRecordset
    {
        /// <summary>
        /// The query runs in the constructor, so the recordset is open from the moment it exists,
        /// and bReadOnly passes straight to Open.
        /// </summary>
        public RsStandards(DbDatabase db, string sql, bool bReadOnly) : base(db)
        {
            Open(sql, bReadOnly);
        }

        /// <summary>
        /// Short form for writable access: it chains to the main constructor with bReadOnly set to
        /// false.
        /// </summary>
        public RsStandards(DbDatabase db, string sql) : this(db, sql, false)
        {
        }

        /// <summary>
        /// The column names here are written in lowercase (name, enabled, protected), while the
        /// other tables in this file spell Protected with a capital; each string goes to
        /// DbRecordset exactly as written.
        /// </summary>
        public string Name
        {
            get { return GetFieldValue("name"); }
            set { SetFieldValue("name", value); }
        }

        public bool Enabled
        {
            get { return GetFieldValueBool("enabled"); }
            set { SetFieldValue("enabled", value); }
        }

        public bool Protected
        {
            get { return GetFieldValueBool("protected"); }
            set { SetFieldValue("protected", value); }
        }

        public string TableNamePrefix
        {
            get { return GetFieldValue("TableNamePrefix"); }
            set { SetFieldValue("TableNamePrefix", value); }
        }

        public string CategoryID
        {
            get { return GetFieldValue("CategoryID"); }
            set { SetFieldValue("CategoryID", value); }
        }

        public string TypeID
        {
            get { return GetFieldValue("TypeID"); }
            set { SetFieldValue("TypeID", value); }
        }

        public string DefaultUnits
        {
            get { return GetFieldValue("DefaultUnits"); }
            set { SetFieldValue("DefaultUnits", value); }
        }

        public string TypeConvertTable
        {
            get { return GetFieldValue("TypeConvertTable"); }
            set { SetFieldValue("TypeConvertTable", value); }
        }

        public bool HasStackComponents
        {
            get { return GetFieldValueBool("HasStackComponents"); }
            set { SetFieldValue("HasStackComponents", value); }
        }

        public bool HasHoles
        {
            get { return GetFieldValueBool("HasHoles"); }
            set { SetFieldValue("HasHoles", value); }
        }

        public bool IsToolbox
        {
            get { return GetFieldValueBool("IsToolbox"); }
            set { SetFieldValue("IsToolbox", value); }
        }

        /// <summary>
        /// The column is read as a long and narrowed to int by the cast; the setter hands the int
        /// to SetFieldValue as it is.
        /// </summary>
        public int SwConstEnumValue
        {
            get { return (int)GetFieldValueLong("SwConstEnumValue"); }
            set { SetFieldValue("SwConstEnumValue", value); }
        }

        public string SmartFastenerComponentTables
        {
            get { return GetFieldValue("SmartFastenerComponentTables"); }
            set { SetFieldValue("SmartFastenerComponentTables", value); }
        }

        public string ScrewClearancesTable
        {
            get { return GetFieldValue("ScrewClearancesTable"); }
            set { SetFieldValue("ScrewClearancesTable", value); }
        }

        public string ScrewClearancesExcludedTable
        {
            get { return GetFieldValue("ScrewClearancesExcludedTable"); }
            set { SetFieldValue("ScrewClearancesExcludedTable", value); }
        }

        public bool Installed
        {
            get { return GetFieldValueBool("Installed"); }
            set { SetFieldValue("Installed", value); }
        }
    }
    #endregion

    #region RsCategories
    /// <summary>
    /// Rows of a standard's categories table. TypeID names the table that holds the category's
    /// hole types.
    /// </summary>
    public class RsCategories : DbRecordset
    {
        /// <summary>
        /// Unlike the other classes in this file, this one has no read-only form, so the recordset
        /// is always opened writable.
        /// </summary>
        public RsCategories(DbDatabase db, string sql) : base(db)
        {
            Open(sql, false);
        }

        public string TypeID
        {
            get { return GetFieldValue("TypeID"); }
            set { SetFieldValue("TypeID", value); }
        }

        /// <summary>
        /// Spelled Protected here, against protected in RsStandards.
        /// </summary>
        public bool Protected
        {
            get { return GetFieldValueBool("Protected"); }
            set { SetFieldValue("Protected", value); }
        }
    }
    #endregion

    #region RsTypes
    /// <summary>
    /// Rows of a standard's types table. CategoryID names the table that holds the type's rows.
    /// </summary>
    public class RsTypes : DbRecordset
    {
        /// <summary>
        /// Same pair of constructors as RsStandards: the two-argument form opens the recordset
        /// writable.
        /// </summary>
        public RsTypes(DbDatabase db, string sql, bool bReadOnly) : base(db)
        {
            Open(sql, bReadOnly);
        }

        public RsTypes(DbDatabase db, string sql) : this(db, sql, false)
        {
        }

        public string ID
        {
            get { return GetFieldValue("ID"); }
            set { SetFieldValue("ID", value); }
        }

        public string CategoryID
        {
            get { return GetFieldValue("CategoryID"); }
            set { SetFieldValue("CategoryID", value); }
        }

        public bool Protected
        {
            get { return GetFieldValueBool("Protected"); }
            set { SetFieldValue("Protected", value); }
        }
    }
    #endregion

    #region RsType
    /// <summary>
    /// Rows of one hole-type table: each row is a hole item with the hole types it serves
    /// (ValidHoleTypes), its size table (DataTable) and its part.
    /// </summary>
    public class RsType : DbRecordset
    {
        /// <summary>
        /// Pass true for bReadOnly when the hole items are only listed; the two-argument form below
        /// opens them writable.
        /// </summary>
        public RsType(DbDatabase db, string sql, bool bReadOnly) : base(db)
        {
            Open(sql, bReadOnly);
        }

        public RsType(DbDatabase db, string sql) : this(db, sql, false)
        {
        }

        public string ID
        {
            get { return GetFieldValue("ID"); }
            set { SetFieldValue("ID", value); }
        }

        /// <summary>
        /// Title, DataTable, DataTableSortField, SWConst_Enum_Value, Enabled, HasHoles,
        /// StackComponent and ConfigurationTable have getters only, so this class can read those
        /// columns but never change them. Only ID, PartNumberID, Filename and Protected take
        /// writes.
        /// </summary>
        public string Title
        {
            get { return GetFieldValue("Title"); }
        }

        public string DataTable
        {
            get { return GetFieldValue("DataTable"); }
        }

        public string DataTableSortField
        {
            get { return GetFieldValue("DataTableSortField"); }
        }

        /// <summary>
        /// The column name has underscores, unlike SwConstEnumValue in RsStandards. Both are read
        /// as long and narrowed to int.
        /// </summary>
        public int SWConst_Enum_Value
        {
            get { return (int)GetFieldValueLong("SWConst_Enum_Value"); }
        }

        public string PartNumberID
        {
            get { return GetFieldValue("PartNumberID"); }
            set { SetFieldValue("PartNumberID", value); }
        }

        public bool Enabled
        {
            get { return GetFieldValueBool("Enabled"); }
        }

        public bool HasHoles
        {
            get { return GetFieldValueBool("HasHoles"); }
        }

        public bool StackComponent
        {
            get { return GetFieldValueBool("StackComponent"); }
        }

        public string ConfigurationTable
        {
            get { return GetFieldValue("ConfigurationTable"); }
        }

        public string Filename
        {
            get { return GetFieldValue("Filename"); }
            set { SetFieldValue("Filename", value); }
        }

        /// <summary>
        /// The last of the four writable columns, spelled with a capital P as in RsCategories and
        /// RsTypes.
        /// </summary>
        public bool Protected
        {
            get { return GetFieldValueBool("Protected"); }
            set { SetFieldValue("Protected", value); }
        }
    }
    #endregion
}
