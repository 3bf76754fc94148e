/*
 * Turns a part's rules into the full list of its configurations and gives them out three ways: as
 * rows of SolveTable, as one ToolboxSolve per row through the callback, and as name checks that
 * add SolveError items to a SolveErrors list. The constructor fixes the rule order once.
 * SolveAllConfigs then grows a list of private Config objects rule by rule and turns each finished
 * one into a row plus a ConfigElements list for the CAD host. SolveAllConfigs also fills
 * iSolvedNames and iSolvedDesignations, which SolveConfigurationNames and SolveDesignations read
 * later, so those two do nothing until a solve has produced a table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;

namespace sldtoolboxdata
{
    /// <summary>
    /// One instruction for the CAD host: a dimension value, a feature state ("resolved" or
    /// "suppressed"), a custom property or a material. In the solver, ConvertUnit is true only for
    /// dimensions whose rule lacks NoUnitConversion.
    /// </summary>
    public interface IConfigElement
    {
        ModelFeatureType FeatureType { get; }
        string FeatureName { get; }
        string FeatureValue { get; }
        bool ConvertUnit { get; }
    }

    internal class ConfigElement : IConfigElement
    {
        public ConfigElement(ModelFeatureType eType, string sName, string sValue, bool bConvertUnit)
        {
            FeatureType = eType;
            FeatureName = sName;
            FeatureValue = sValue;
            ConvertUnit = bConvertUnit;
        }

        public ModelFeatureType FeatureType { get; private set; }
        public string FeatureName { get; private set; }
        public string FeatureValue { get; private set; }
        public bool ConvertUnit { get; private set; }
    }

    /// <summary>
    /// The elements that build one configuration in the CAD host.
    /// </summary>
    public class ConfigElements
    {
        /// <summary>
        /// Holds the list passed in, not a copy; the solver passes the Config's own Elements list.
        /// </summary>
        private List<IConfigElement> iElements;

        internal ConfigElements(string sConfigName, List<IConfigElement> elements)
        {
            ConfigName = sConfigName;
            iElements = elements;
        }

        public string ConfigName { get; private set; }

        public int ElementCount
        {
            get { return iElements.Count; }
        }

        /// <summary>
        /// Uses the List indexer, so an index outside 0 to ElementCount - 1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IConfigElement GetElement(int nIndex)
        {
            return iElements[nIndex];
        }
    }

    /// <summary>
    /// Filled in iAddRow, from the part's expressions or else from the stored part number row;
    /// Comment always holds a string there.
    /// </summary>
    internal class SolvedPartNumber : IPartNumber
    {
        public string PartNumberValue { get; set; }
        public string Description { get; set; }
        public object Comment { get; set; }
    }

    /// <summary>
    /// One solved configuration, as handed to the solver's callback.
    /// </summary>
    public class ToolboxSolve
    {
        internal ToolboxSolve(ConfigElements elements, IPartNumber partNumber, string sComment, string sGridValues)
        {
            ConfigElements = elements;
            PartNumber = partNumber;
            Comment = sComment;
            GridValues = sGridValues;
        }

        public ConfigElements ConfigElements { get; private set; }
        public IPartNumber PartNumber { get; private set; }
        public string Comment { get; private set; }

        /// <summary>
        /// The values of the configuration's rules, joined by '>'; also its key in the part
        /// numbers.
        /// </summary>
        public string GridValues { get; private set; }
    }

    public class SolveError
    {
        internal SolveError(DataErrorType_e eType, string sConfigName)
        {
            DataErrorType = eType;
            ConfigName = sConfigName;
            // The enum member's name stands as the message until setErrorStr replaces it.
            ErrorString = eType.ToString();
        }

        public DataErrorType_e DataErrorType { get; private set; }

        /// <summary>
        /// The configuration name the error is about (for a duplicate part number, the part
        /// number).
        /// </summary>
        public string ConfigName { get; private set; }

        public string ErrorString { get; private set; }

        public void setErrorStr(string sError)
        {
            ErrorString = sError;
        }
    }

    /// <summary>
    /// The errors found in a part's solved configurations.
    /// </summary>
    public class SolveErrors
    {
        /// <summary>
        /// checkConfigName appends here through DataError, so errorCount also counts errors left
        /// from earlier calls.
        /// </summary>
        private List<SolveError> iErrors = new List<SolveError>();

        public SolveErrors(ToolboxFile file)
        {
        }

        public List<SolveError> DataError
        {
            get { return iErrors; }
        }

        public int errorCount()
        {
            return iErrors.Count;
        }

        public SolveError getError(int nIndex)
        {
            return iErrors[nIndex];
        }
    }

    /// <summary>
    /// Solves a part's rules into its configurations: the rules in Grid_Item_Number order each
    /// multiply the configurations found so far by their values, then the applied custom
    /// properties with a configuration per value do the same. Each configuration gets a row of
    /// SolveTable: its configuration name (rule 999's ValueList, else its values joined by
    /// spaces), a column per shown rule, the designation (rule 1001), the custom properties, its
    /// part number, description and comment (from the part's expressions, else its part number
    /// row; the comment else from rule 998), and the hidden row number, key and grid values.
    /// </summary>
    public class ToolboxSolver
    {
        /// <summary>
        /// Called synchronously, once per row added to SolveTable, in the same order as the rows.
        /// </summary>
        public delegate void SolveAddedDelegate(ToolboxSolve theSolve);

        internal const string ConfigNameColumn = "Configuration Name";
        internal const string DesignationColumn = "Designation";
        /// <summary>
        /// Holds the same text as hidden_gridvalues, the '&gt;'-joined grid values; iSetNames uses
        /// it to find a row's stored part number.
        /// </summary>
        internal const string KeyColumn = "hidden_key";
        /// <summary>
        /// The part's configurations are limited to what the page counts (250000).
        /// </summary>
        internal const int MaxConfigs = 250000;

        /// <summary>
        /// Checked once after each value rule, so a rule that alone pushes the count past the limit
        /// stops the solve; the custom property step that follows is not checked.
        /// </summary>
        private ToolboxFile iFile;
        private RulesList iRules = new RulesList();
        private DataTable iSolveTable;
        private string iErrorMessage = "";
        /// <summary>
        /// Key to the configuration name built from the rules, recorded before any stored custom
        /// name replaces it; cleared and refilled by each solve.
        /// </summary>
        private Dictionary<string, string> iSolvedNames = new Dictionary<string, string>();
        private Dictionary<string, string> iSolvedDesignations = new Dictionary<string, string>();

        /// <summary>
        /// A configuration while it is being built. Values maps field names (case-insensitive) to
        /// their values; Rows maps a table name to the row already chosen from it; Elements
        /// collects host instructions; Grid collects the values that tell configurations apart and,
        /// joined, make the key.
        /// </summary>
        private class Config
        {
            public Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, DataRow> Rows = new Dictionary<string, DataRow>(StringComparer.OrdinalIgnoreCase);
            public List<IConfigElement> Elements = new List<IConfigElement>();
            public List<string> Grid = new List<string>();

            /// <summary>
            /// Each collection is copied, so sibling branches can add values without touching each
            /// other; the DataRows and elements inside are shared.
            /// </summary>
            public Config Clone()
            {
                Config c = new Config();
                c.Values = new Dictionary<string, string>(Values, StringComparer.OrdinalIgnoreCase);
                c.Rows = new Dictionary<string, DataRow>(Rows, StringComparer.OrdinalIgnoreCase);
                c.Elements = new List<IConfigElement>(Elements);
                c.Grid = new List<string>(Grid);
                return c;
            }

            /// <summary>
            /// Returns null rather than "" for an unknown name, so callers can fall back (Resolve
            /// to "", iStandardValue to the file's tree value).
            /// </summary>
            public string Lookup(string sName)
            {
                string sValue;
                return Values.TryGetValue(sName, out sValue) ? sValue : null;
            }
        }

        internal ToolboxSolver(ToolboxFile file)
        {
            iFile = file;
            DataTable config = file.ItemDataSet.Tables["config"];
            if (config != null)
            {
                // Sorting the view by Grid_Item_Number makes that column the rule order; rows
                // without a number are skipped, and "disabled" matches in any case.
                DataView view = new DataView(config, "", "Grid_Item_Number", DataViewRowState.CurrentRows);
                foreach (DataRowView row in view)
                {
                    if (row["Grid_Item_Number"] != DBNull.Value && Convert.ToString(row["Grid_Item_Type"]).ToUpperInvariant() != "DISABLED")
                    {
                        iRules.Add(new RuleDefBase(row.Row));
                    }
                }
            }
            // Custom property rules are added after all config rules, so they always come last in
            // iRules.
            foreach (CustomPropertyDefinition definition in file.CustomPropertyDefinitions)
            {
                iRules.Add(new RuleDefCustomProperty(definition));
            }
        }

        public RulesList RulesList
        {
            get { return iRules; }
        }

        public DataTable SolveTable
        {
            get { return iSolveTable; }
        }

        public int SolveTableCount
        {
            get { return iSolveTable != null ? iSolveTable.Rows.Count : 0; }
        }

        public string ErrorMessage
        {
            get { return iErrorMessage; }
        }

        /// <summary>
        /// The file keeps its edits before the table is dropped; afterwards SolveTableCount is 0
        /// and iSetNames does nothing, while checkConfigName solves again.
        /// </summary>
        public void DisposeSolveTable()
        {
            iFile.KeepEdits();
            iSolveTable = null;
        }

        /// <summary>
        /// Custom property rules are excluded, so one with the same RuleId is never taken for a
        /// special rule; Find returns the first match in rule order.
        /// </summary>
        private RuleDefBase Special(int nRuleId)
        {
            return iRules.Find(r => r.RuleId == nRuleId && !(r is RuleDefCustomProperty));
        }

        /// <summary>
        /// The rules that make configurations, in order: all but 998, 999 and 1001.
        /// </summary>
        private IEnumerable<RuleDefBase> ValueRules()
        {
            return iRules.FindAll(r => !(r is RuleDefCustomProperty) && r.RuleId != 998 && r.RuleId != 999 && r.RuleId != 1001);
        }

        /// <summary>
        /// Text with each "[name]" replaced by lookup(name), "" when it has none.
        /// </summary>
        internal static string Resolve(string sText, Func<string, string> lookup)
        {
            // Example: "M[Size]x[Length]" with Size 8 and Length 20 gives "M8x20". The bracketed
            // name is trimmed and loses leading '~', so "[ ~Size ]" looks up Size; an unknown name
            // becomes "".
            return Regex.Replace(sText, @"\[([^\]]*)\]", m => lookup(m.Groups[1].Value.Trim().TrimStart('~')) ?? "");
        }

        /// <summary>
        /// Solves every configuration into a new SolveTable, calling onSolve for each. A cancel
        /// of worker stops with the configurations solved so far.
        /// </summary>
        public ErrorEnums SolveAllConfigs(BackgroundWorker worker, SolveAddedDelegate onSolve)
        {
            iErrorMessage = "";
            // One empty configuration to start, so the first rule's values each make one
            // configuration.
            List<Config> configs = new List<Config>();
            configs.Add(new Config());
            foreach (RuleDefBase rule in ValueRules())
            {
                List<Config> next = new List<Config>();
                foreach (Config config in configs)
                {
                    // iExpand fails only when a rule's AltDataSource table is missing; the solve
                    // then stops with iSolveTable unchanged.
                    if (!iExpand(rule, config, next))
                    {
                        return ErrorEnums.errSldToolboxDataInitFail;
                    }
                }
                configs = next;
                // Example: rules with 10, 50 and 600 values give 300000 configurations after the
                // third, so the solve stops with nothing kept.
                if (configs.Count > MaxConfigs)
                {
                    iErrorMessage = "More than " + MaxConfigs + " configurations";
                    return ErrorEnums.errTooManyConfigs;
                }
            }
            // Only custom properties shown as defining configurations multiply them; each usable
            // value is also added to Grid, so it becomes part of the key.
            foreach (RuleDefCustomProperty rule in iRules.FindAll(r => r is RuleDefCustomProperty && r.DisplayType == RuleDisplayTypeEnum.eRuleDisplayDefine))
            {
                List<Config> next = new List<Config>();
                foreach (Config config in configs)
                {
                    foreach (CustomPropertyValue value in rule.CustomPropertyDefinition.Values)
                    {
                        if (value.Enabled && !value.Deleted && value.Value.Length > 0)
                        {
                            Config c = config.Clone();
                            iSetCustomProperty(c, rule.CustomPropertyDefinition, value.Value);
                            c.Grid.Add(value.Value);
                            next.Add(c);
                        }
                    }
                }
                // A property with no usable value leaves the configurations as they were instead
                // of emptying the list.
                configs = next.Count > 0 ? next : configs;
            }

            DataTable table = iNewSolveTable();
            iSolvedNames.Clear();
            iSolvedDesignations.Clear();
            // The cancel check runs before each row, so a cancelled solve still returns NoError
            // with the rows made so far.
            foreach (Config config in configs)
            {
                if (worker != null && worker.CancellationPending)
                {
                    break;
                }
                iAddRow(table, config, onSolve);
            }
            // The new table is published only after all rows are added; until then SolveTable
            // still shows the previous solve.
            iSolveTable = table;
            return ErrorEnums.NoError;
        }

        /// <summary>
        /// Adds to next a copy of config for each value rule takes in it.
        /// </summary>
        private bool iExpand(RuleDefBase rule, Config config, List<Config> next)
        {
            // Counting next before and after tells whether this configuration produced any value
            // for the rule.
            int nBefore = next.Count;
            if (rule.AltDataSource.Length > 0)
            {
                DataTable table = iFile.ItemDataSet.Tables[rule.AltDataSource];
                if (table == null)
                {
                    iErrorMessage = "Table " + rule.AltDataSource + " does not exist";
                    return false;
                }
                DataRow chosen;
                // When an earlier rule already chose a row of this table for this configuration,
                // only that row is used, keeping values from one table on one row; otherwise every
                // enabled row, in OrderBy order.
                IEnumerable<DataRow> rows = config.Rows.TryGetValue(table.TableName, out chosen) ? new DataRow[] { chosen } : iRowsOf(table, rule);
                // Duplicates are dropped per configuration: two rows giving the same value make
                // one configuration, from the first of them.
                HashSet<string> seen = new HashSet<string>();
                foreach (DataRow row in rows)
                {
                    // With a ValueList, placeholders resolve from the row's columns first, then
                    // from the configuration; without one, the value is the row's column named
                    // like the rule, or "" when there is none.
                    string sValue = rule.ValueList.Length > 0
                        ? Resolve(rule.ValueList, n => row.Table.Columns.Contains(n) ? Convert.ToString(row[n]) : config.Lookup(n))
                        : (row.Table.Columns.Contains(rule.Name) ? Convert.ToString(row[rule.Name]) : "");
                    // iMatches runs first, so a row that does not match never reserves its value
                    // in seen.
                    if (iMatches(rule, row, config) && seen.Add(sValue))
                    {
                        next.Add(iSet(config.Clone(), rule, sValue, row));
                    }
                }
            }
            else
            {
                // A list rule: comma-separated values, each trimmed and resolved against the
                // configuration so far, e.g. "[A]0, 20" with A = 1 gives "10" and "20"; values
                // that resolve to "" are dropped.
                foreach (string sOne in rule.ValueList.Split(','))
                {
                    string sValue = Resolve(sOne.Trim(), config.Lookup);
                    if (sValue.Length > 0)
                    {
                        next.Add(iSet(config.Clone(), rule, sValue, null));
                    }
                }
            }
            // With no value the configuration still goes on, with "" for this rule, so the rule
            // multiplies it by one instead of removing it.
            if (next.Count == nBefore)
            {
                next.Add(iSet(config.Clone(), rule, "", null));
            }
            return true;
        }

        private static IEnumerable<DataRow> iRowsOf(DataTable table, RuleDefBase rule)
        {
            // Sorts only when OrderBy names a column; the brackets let the sort accept column
            // names with spaces.
            string sSort = table.Columns.Contains(rule.OrderBy) ? "[" + rule.OrderBy + "]" : "";
            foreach (DataRow row in table.Select("", sSort))
            {
                // A table without an Enabled column keeps all its rows.
                if (!table.Columns.Contains("Enabled") || ToolboxFile.IsTrue(Convert.ToString(row["Enabled"])))
                {
                    yield return row;
                }
            }
        }

        /// <summary>
        /// True when row agrees with the configuration on each field of the rule's RelationField
        /// that both have.
        /// </summary>
        private static bool iMatches(RuleDefBase rule, DataRow row, Config config)
        {
            // Example: a RelationField naming Size, configuration Size "8", row Size "10" gives
            // false. The comparison is exact and case-sensitive; a field the configuration or the
            // row lacks does not restrict.
            foreach (RuleDependency dependency in new RuleDependencies(rule.RelationField))
            {
                string sValue = config.Lookup(dependency.FieldName);
                if (sValue != null && row.Table.Columns.Contains(dependency.FieldName) && sValue != Convert.ToString(row[dependency.FieldName]))
                {
                    return false;
                }
            }
            return true;
        }

        private static Config iSet(Config config, RuleDefBase rule, string sValue, DataRow row)
        {
            // A rule without a name sets no value, and adds to Grid only when it is the
            // controller.
            if (rule.Name.Length > 0)
            {
                config.Values[rule.Name] = sValue;
            }
            // The controller's value tells the configurations apart, also where it has no name.
            if (rule.Name.Length > 0 || rule.Controller)
            {
                config.Grid.Add(sValue);
            }
            // The chosen row is kept for its table, and its columns become values unless already
            // set, so earlier values, including this rule's own, win over columns of the same
            // name.
            if (row != null)
            {
                config.Rows[row.Table.TableName] = row;
                foreach (DataColumn column in row.Table.Columns)
                {
                    if (!config.Values.ContainsKey(column.ColumnName))
                    {
                        config.Values[column.ColumnName] = Convert.ToString(row[column]);
                    }
                }
            }
            // "SUPPRESSION" in any case: a table-driven rule sets the features named in its
            // OnFeatures column to resolved and those in OffFeatures to suppressed; a list rule
            // adds nothing. Any other Dimension names a dimension set to the value.
            if (string.Compare(rule.Dimension, "SUPPRESSION", true) == 0)
            {
                if (row != null)
                {
                    iAddFeatures(config, row, rule.OnFeatures, "resolved");
                    iAddFeatures(config, row, rule.OffFeatures, "suppressed");
                }
            }
            else if (rule.Dimension.Length > 0)
            {
                config.Elements.Add(new ConfigElement(ModelFeatureType.Dimension, rule.Dimension, sValue, !rule.NoUnitConversion));
            }
            return config;
        }

        private static void iAddFeatures(Config config, DataRow row, string sColumn, string sState)
        {
            // The column holds comma-separated feature names; blank entries and a missing column
            // add nothing.
            if (sColumn.Length > 0 && row.Table.Columns.Contains(sColumn))
            {
                foreach (string sFeature in Convert.ToString(row[sColumn]).Split(','))
                {
                    if (sFeature.Trim().Length > 0)
                    {
                        config.Elements.Add(new ConfigElement(ModelFeatureType.Feature, sFeature.Trim(), sState, false));
                    }
                }
            }
        }

        private static void iSetCustomProperty(Config config, CustomPropertyDefinition definition, string sValue)
        {
            // The value is stored even when empty so lookups see it; only a non-empty value makes
            // a host element, and a material carries no name.
            config.Values[definition.Name] = sValue;
            if (sValue.Length > 0)
            {
                config.Elements.Add(definition.IsMaterial
                    ? new ConfigElement(ModelFeatureType.MaterialProperty, "", sValue, false)
                    : new ConfigElement(ModelFeatureType.Property, definition.Name, sValue, false));
            }
        }

        /// <summary>
        /// Column order: configuration name, shown named value rules (first of a repeated name
        /// only), Designation when rule 1001 exists, custom properties with ColumnNumber set to
        /// their index, then the six fixed columns.
        /// </summary>
        private DataTable iNewSolveTable()
        {
            DataTable table = new DataTable("configurations");
            table.Columns.Add(ConfigNameColumn, typeof(string));
            foreach (RuleDefBase rule in ValueRules())
            {
                if (rule.DisplayType != RuleDisplayTypeEnum.RuleDisplayTypeHidden && rule.Name.Length > 0 && !table.Columns.Contains(rule.Name))
                {
                    table.Columns.Add(rule.Name, typeof(string));
                }
            }
            if (Special(1001) != null)
            {
                table.Columns.Add(DesignationColumn, typeof(string));
            }
            foreach (RuleDefBase rule in iRules)
            {
                if (rule is RuleDefCustomProperty && !table.Columns.Contains(rule.Name))
                {
                    ((RuleDefCustomProperty)rule).ColumnNumber = table.Columns.Count;
                    table.Columns.Add(rule.Name, typeof(string));
                }
            }
            foreach (string sColumn in new string[] { "Part Number", "Description", "Comment", "hidden_RowNo", KeyColumn, "hidden_gridvalues" })
            {
                table.Columns.Add(sColumn, typeof(string));
            }
            return table;
        }

        private void iAddRow(DataTable table, Config config, SolveAddedDelegate onSolve)
        {
            // Example: grid values M8, 20 and Steel give the key "M8>20>Steel".
            string sKey = string.Join(">", config.Grid);
            PartNumber stored = iFile.PartNumbers.GetByKey(sKey);
            // Editable-text properties do not multiply configurations; each row takes its value
            // from its stored part number, "" when there is none.
            foreach (RuleDefBase rule in iRules)
            {
                if (rule is RuleDefCustomProperty && rule.DisplayType == RuleDisplayTypeEnum.EditableText)
                {
                    iSetCustomProperty(config, ((RuleDefCustomProperty)rule).CustomPropertyDefinition, stored != null ? stored.GetValue(rule.Name) : "");
                }
            }
            RuleDefBase nameRule = Special(999);
            // Without a usable rule 999 the name is the grid values joined by spaces, e.g. "M8 20
            // Steel".
            string sName = nameRule != null && nameRule.ValueList.Length > 0 ? Resolve(nameRule.ValueList, config.Lookup) : string.Join(" ", config.Grid);
            RuleDefBase designationRule = Special(1001);
            string sDesignation = designationRule != null ? Resolve(designationRule.ValueList, config.Lookup) : "";
            RuleDefBase commentRule = Special(998);
            string sComment = commentRule != null ? Resolve(commentRule.ValueList, config.Lookup) : "";
            // The rule-built values are recorded before stored custom ones replace them, so
            // iSetNames can switch back later.
            iSolvedNames[sKey] = sName;
            iSolvedDesignations[sKey] = sDesignation;
            if (stored != null && iFile.AllowCustomConfigName == true && stored.ConfigName.Length > 0)
            {
                sName = stored.ConfigName;
            }
            if (stored != null && iFile.AllowCustomDesignation == true && stored.Designation.Length > 0)
            {
                sDesignation = stored.Designation;
            }
            // Stored in Values so the generic column loop below fills these columns and
            // expressions can refer to them.
            config.Values[ConfigNameColumn] = sName;
            config.Values[DesignationColumn] = sDesignation;

            SolvedPartNumber partNumber = new SolvedPartNumber();
            partNumber.PartNumberValue = iStandardValue(config, StandardPropertyType.PartNumber, stored != null ? stored.PartNumberValue : "");
            partNumber.Description = iStandardValue(config, StandardPropertyType.Description, stored != null ? stored.Description : "");
            string sStoredComment = stored != null ? (string)stored.Comment : "";
            // The comment falls back from the part's expression to the stored comment, then to
            // rule 998's result.
            partNumber.Comment = iStandardValue(config, StandardPropertyType.Comment, sStoredComment.Length > 0 ? sStoredComment : sComment);

            DataRow row = table.NewRow();
            foreach (DataColumn column in table.Columns)
            {
                // A column with no value of its name in the configuration stays DBNull.
                string sValue = config.Lookup(column.ColumnName);
                if (sValue != null)
                {
                    row[column] = sValue;
                }
            }
            row["Part Number"] = partNumber.PartNumberValue;
            row["Description"] = partNumber.Description;
            row["Comment"] = partNumber.Comment;
            // A 1-based row number, taken before the row is added.
            row["hidden_RowNo"] = (table.Rows.Count + 1).ToString();
            row[KeyColumn] = sKey;
            row["hidden_gridvalues"] = sKey;
            table.Rows.Add(row);
            if (onSolve != null)
            {
                // The callback receives the configuration's own Elements list, not a copy.
                onSolve(new ToolboxSolve(new ConfigElements(sName, config.Elements), partNumber, (string)partNumber.Comment, sKey));
            }
        }

        /// <summary>
        /// The part's expression for eType evaluated for the configuration, or sStored when the
        /// part has none.
        /// </summary>
        private string iStandardValue(Config config, StandardPropertyType eType, string sStored)
        {
            string sExpression = iFile.GetExpression(eType);
            // Placeholders are looked up in the configuration first, then through the file's
            // TreeValue.
            return sExpression.Length > 0 ? Resolve(sExpression, n => config.Lookup(n) ?? iFile.TreeValue(n)) : sStored;
        }

        /// <summary>
        /// Puts the kept configuration names (bAllowCustom) or the solved ones into SolveTable.
        /// </summary>
        public void SolveConfigurationNames(bool bAllowCustom)
        {
            iSetNames(ConfigNameColumn, iSolvedNames, bAllowCustom, p => p.ConfigName);
        }

        public void SolveDesignations(bool bAllowCustom)
        {
            iSetNames(DesignationColumn, iSolvedDesignations, bAllowCustom, p => p.Designation);
        }

        private void iSetNames(string sColumn, Dictionary<string, string> solved, bool bAllowCustom, Func<PartNumber, string> kept)
        {
            // Nothing to do without a table, or when the column was not made (Designation exists
            // only with rule 1001).
            if (iSolveTable == null || !iSolveTable.Columns.Contains(sColumn))
            {
                return;
            }
            foreach (DataRow row in iSolveTable.Rows)
            {
                string sKey = row[KeyColumn] as string;
                PartNumber stored = iFile.PartNumbers.GetByKey(sKey);
                string sName;
                solved.TryGetValue(sKey, out sName);
                // The stored name wins only when custom names are allowed and it is non-empty;
                // otherwise the name the last solve built.
                sName = bAllowCustom && stored != null && kept(stored).Length > 0 ? kept(stored) : sName;
                // Only a name that changes is written: each write makes the grid look up the
                // configuration's part number again.
                if (Convert.ToString(row[sColumn]) != (sName ?? ""))
                {
                    row[sColumn] = sName;
                }
            }
        }

        /// <summary>
        /// Adds an error for each empty configuration name, each holding a character a
        /// configuration name may not have (\ / : * ? " &lt; &gt; | @), and each used twice.
        /// </summary>
        public bool checkConfigName(ToolboxFile file, SolveErrors errors)
        {
            // Solves first when there is no table, so the check runs on the current data.
            if (iSolveTable == null)
            {
                SolveAllConfigs(null, null);
            }
            int nBefore = errors.errorCount();
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in iSolveTable.Rows)
            {
                string sName = Convert.ToString(row[ConfigNameColumn]);
                // The checks run in this order, so a name gets at most one error; the first use of
                // a name is not flagged, only its repeats, compared case-insensitively.
                if (sName.Trim().Length == 0)
                    errors.DataError.Add(new SolveError(DataErrorType_e.EmptyConfigName, sName));
                else if (sName.IndexOfAny("\\/:*?\"<>|@".ToCharArray()) >= 0)
                    errors.DataError.Add(new SolveError(DataErrorType_e.InvalidConfig, sName));
                else if (!names.Add(sName))
                    errors.DataError.Add(new SolveError(DataErrorType_e.DuplicateConfig, sName));
            }
            // True only when this call added an error, whatever errors was already holding.
            return errors.errorCount() > nBefore;
        }

        /// <summary>
        /// Solves the part's data as it now stands; ErrorMessage tells what is wrong with it. Its
        /// callers pass nothing in either argument.
        /// </summary>
        public ErrorEnums checkNewDataConfigs(object oNewData, object oNewConfig)
        {
            return SolveAllConfigs(null, null);
        }
    }
}
