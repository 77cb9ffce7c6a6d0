/*
 * xUnit tests of SQLiteDBManager, each working on its own database file. xUnit builds a new class
 * instance per test, so every test gets a fresh name in db. Dispose deletes that file from
 * Constant.DatabaseDirectory afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Domain.SharedKernel;
using Xunit;

namespace RepositorySQLite.Tests
{
    public class DBManagerTests : IDisposable
    {
        readonly string db = TestData.NewName() + ".db";
        readonly SQLiteDBManager manager = new SQLiteDBManager();

        /// <summary>
        /// Builds TEXT columns of table Foo in this test's file. Only Note gets a default, and it
        /// holds an apostrophe, so the default's quoting gets checked.
        /// </summary>
        List<DBColumn> Columns(params string[] names)
        {
            var columns = new List<DBColumn>();
            foreach (var name in names)
            {
                columns.Add(new DBColumn { DBName = db, Table = "Foo", Column = name, DataType = "TEXT", DefaultValue = name == "Note" ? "it's" : null });
            }
            return columns;
        }

        public void Dispose() => File.Delete(Constant.DatabaseDirectory + "\\" + db);

        [Fact]
        public void CreateTable_MakesTheTableWithItsColumnsAndDefaults()
        {
            Assert.True(manager.CreateTable(db, "Foo", Columns("Name", "Note")));

            Assert.True(manager.Update("INSERT INTO Foo (Name) VALUES ('a')", db));
            Assert.True(manager.Update("UPDATE Foo SET Name = 'b' WHERE Note = 'it''s' AND ID = 1", db));
        }

        [Fact]
        public void CreateTable_AddsOnlyMissingColumns_AndUpdateReportsChangesAndFailures()
        {
            Assert.True(manager.CreateTable(db, "Foo", Columns("Name")));
            // Running CreateTable again on the existing table must add just Extra, which the
            // insert below then uses.
            Assert.True(manager.CreateTable(db, "Foo", Columns("Name", "Extra")));
            Assert.True(manager.Update("INSERT INTO Foo (Name, Extra) VALUES ('a', 'b')", db));

            Assert.False(manager.Update("UPDATE Foo SET Name = 'c' WHERE Name = 'none'", db));

            var sql = "UPDATE Missing SET Name = 'c'";
            // A failing statement throws a plain Exception whose message contains the SQL text.
            var error = Assert.Throws<Exception>(() => manager.Update(sql, db));
            Assert.Contains(sql, error.Message);

            // An empty column list must return false and leave its reason in Message.
            Assert.False(manager.CreateTable(db, "Foo", new List<DBColumn>()));
            Assert.Contains("colums could not be null", manager.Message);
        }
    }
}
