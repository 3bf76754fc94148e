using System;
using System.Data;

namespace sldtoolboxdata
{
    public interface IPartNumber
    {
        string PartNumberValue { get; }
        string Description { get; }
        object Comment { get; }
    }

    /// <summary>
    /// One row of a part's "partnumbers" table: what is kept for one configuration, found by its
    /// key (the configuration's rule values).
    /// </summary>
    public class PartNumber : IPartNumber
    {
        private DataRow iRow;

        internal PartNumber(DataRow row)
        {
            iRow = row;
        }

        private string Get(string sColumn)
        {
            return iRow.Table.Columns.Contains(sColumn) ? iRow[sColumn] as string ?? "" : "";
        }

        public string ConfigName
        {
            get { return Get("ConfigName"); }
        }

        public string PartNumberValue
        {
            get { return Get("PartNumber"); }
        }

        public string Description
        {
            get { return Get("Description"); }
        }

        public object Comment
        {
            get { return Get("Comment"); }
        }

        public string Designation
        {
            get { return Get("Designation"); }
        }

        /// <summary>
        /// A value kept in a column of its own, such as a custom property's.
        /// </summary>
        internal string GetValue(string sColumn)
        {
            return Get(sColumn);
        }
    }

    /// <summary>
    /// The part numbers of a part, over its "partnumbers" table. Dirty marks that the grid was
    /// edited, so the solved table is copied into the part numbers when the part is saved.
    /// </summary>
    public class PartNumbers
    {
        private static readonly string[] Columns = { "ConfigKey", "ConfigName", "PartNumber", "Description", "Comment", "Designation" };
        private ToolboxFile iFile;
        private bool iDirty;

        internal PartNumbers(ToolboxFile file)
        {
            iFile = file;
        }

        /// <summary>
        /// Set when the grid was edited, which the part's save then writes.
        /// </summary>
        public bool Dirty
        {
            get { return iDirty; }
            set
            {
                iDirty = value;
                if (value)
                {
                    iFile.Dirty = ToolboxDirtyFlags.Dataset | ToolboxDirtyFlags.NeedsSave;
                }
            }
        }

        internal static DataTable NewTable()
        {
            DataTable table = new DataTable("partnumbers");
            foreach (string sColumn in Columns)
            {
                table.Columns.Add(sColumn, typeof(string));
            }
            return table;
        }

        /// <summary>
        /// The part's "partnumbers" table, added when it has none.
        /// </summary>
        internal DataTable Table
        {
            get
            {
                DataTable table = iFile.ItemDataSet.Tables["partnumbers"];
                if (table == null)
                {
                    table = NewTable();
                    iFile.ItemDataSet.Tables.Add(table);
                }
                return table;
            }
        }

        public int Count
        {
            get { return Table.Rows.Count; }
        }

        public object GetPartNumberByConfigName(string sConfigName)
        {
            return Find("ConfigName", sConfigName);
        }

        internal PartNumber GetByKey(string sKey)
        {
            return Find("ConfigKey", sKey);
        }

        private PartNumber Find(string sColumn, string sValue)
        {
            foreach (DataRow row in Table.Rows)
            {
                if (row.RowState != DataRowState.Deleted && sValue == row[sColumn] as string)
                {
                    return new PartNumber(row);
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the values of each solved configuration into its part number row, made when
        /// missing; rows of configurations not solved now are kept.
        /// </summary>
        internal void SetFromSolveTable(DataTable solved, string[] extraColumns)
        {
            DataTable table = Table;
            foreach (string sColumn in extraColumns)
            {
                if (!table.Columns.Contains(sColumn))
                {
                    table.Columns.Add(sColumn, typeof(string));
                }
            }
            foreach (DataRow solvedRow in solved.Rows)
            {
                string sKey = solvedRow[ToolboxSolver.KeyColumn] as string;
                DataRow row = null;
                foreach (DataRow one in table.Rows)
                {
                    if (one.RowState != DataRowState.Deleted && sKey == one["ConfigKey"] as string)
                    {
                        row = one;
                    }
                }
                if (row == null)
                {
                    row = table.Rows.Add();
                    row["ConfigKey"] = sKey;
                }
                row["ConfigName"] = solvedRow[ToolboxSolver.ConfigNameColumn];
                row["PartNumber"] = solvedRow["Part Number"];
                row["Description"] = solvedRow["Description"];
                row["Comment"] = solvedRow["Comment"];
                if (solved.Columns.Contains(ToolboxSolver.DesignationColumn))
                {
                    row["Designation"] = solvedRow[ToolboxSolver.DesignationColumn];
                }
                foreach (string sColumn in extraColumns)
                {
                    row[sColumn] = solvedRow[sColumn];
                }
            }
            Dirty = false;
        }
    }

    /// <summary>
    /// Marks that configuration names typed in the grid are to be kept; they are kept in the
    /// part numbers.
    /// </summary>
    public class CustomConfigNames
    {
        public bool Dirty { get; set; }
    }

    /// <summary>
    /// Marks that designations typed in the grid are to be kept; they are kept in the part
    /// numbers.
    /// </summary>
    public class CustomDesignations
    {
        public bool Dirty { get; set; }
    }
}
