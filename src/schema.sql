-- The tables of the library database (.sldedb, SQLite) in their plainest form.
-- A new library database is made by running this file; the tests make theirs from it.


-- Library parts (sldtoolboxdata): folders, part files and their data tables.


-- Hole standards: standards, hole types, categories and their size tables.


-- Settings and permissions tables are created by their recordsets when first saved.

