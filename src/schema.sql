-- The tables of the library database (.sldedb, SQLite) in their plainest form.
-- A new library database is made by running this file; the tests make theirs from it.


-- Library parts (sldtoolboxdata): folders, part files and their data tables.
-- The folders are those on disk below the parts folder; only the part files have data here.
-- One row per part file; Filename is its path below the parts folder, folders joined by '\'.
CREATE TABLE IF NOT EXISTS TbParts (
    PartID INTEGER PRIMARY KEY,
    Filename TEXT NOT NULL COLLATE NOCASE,
    PartNumberID TEXT NOT NULL UNIQUE
);
-- The tables of each part's ItemDataSet, in order: properties, config, partnumbers, the data
-- tables (Userlib_data, size tables, ...). Each is kept whole, with the columns and rows it has,
-- as a table of its own named TbPart<PartID>_<Position>.
CREATE TABLE IF NOT EXISTS TbPartTables (
    PartID INTEGER NOT NULL,
    Position INTEGER NOT NULL,
    TableName TEXT NOT NULL,
    PRIMARY KEY (PartID, Position)
);
-- The custom properties defined on the library root. Vals holds the allowed values, one a line,
-- each prefixed by 1 (enabled) or 0.
CREATE TABLE IF NOT EXISTS TbCustomProperties (
    Name TEXT PRIMARY KEY,
    Type INTEGER NOT NULL,
    NewCfgPerValue BOOLEAN NOT NULL,
    AddAsCfgProperty BOOLEAN NOT NULL,
    ShowInPropMgr BOOLEAN NOT NULL,
    IsMaterial BOOLEAN NOT NULL,
    Vals TEXT NOT NULL
);
-- The custom properties applied to each part.
CREATE TABLE IF NOT EXISTS TbCustomPropertyApplications (
    PartID INTEGER NOT NULL,
    Name TEXT NOT NULL,
    PRIMARY KEY (PartID, Name)
);


-- Hole standards: standards, hole types, categories and their size tables.
-- A standard with [hasholes] appears in the hole wizard tree. Its own tables all start with its
-- TableNamePrefix (a copied standard gets USER<n>_ in front); its row names its categories table
-- (CategoryID) and its types table (TypeID). Those tables come with the standard's data, and the
-- code reads these columns of them:
--   categories: [name], [TypeID] (a hole-type table), [Protected].
--   types: [ID], [name], [CategoryID] (the hole-type table that holds the type's rows),
--     [HasHoles], [Protected].
--   a hole-type table, one row per hole item: [ID], [name], [Title], [ValidHoleTypes] (a HoleType
--     value), [DataTable] (the size table, its first character standing for the prefix),
--     [DataTableSortField], [SWConst_Enum_Value], [PartNumberID], [Enabled], [HasHoles],
--     [StackComponent], [ConfigurationTable], [Filename], [Protected].
--   a size table, the thread data and the screw clearances: [key] integer primary key,
--     [enabled] boolean, and their values ([SIZE], [thd_dia], ...).
create table [standards] ([name] text, [enabled] boolean, [protected] boolean, [OrderId] integer,
    [TableNamePrefix] text, [CategoryID] text, [TypeID] text, [DefaultUnits] text,
    [TypeConvertTable] text, [HasStackComponents] boolean, [HasHoles] boolean, [IsToolbox] boolean,
    [SwConstEnumValue] integer, [SmartFastenerComponentTables] text, [ScrewClearancesTable] text,
    [ScrewClearancesExcludedTable] text, [Installed] boolean);


-- The settings tables are created by their recordsets when first opened, the permissions table
-- by AccessControl.Save.

