/*
 * Contract for schema work on a named database file. Calls report success as a bool, and the tests
 * read Message after a CreateTable returns false.
 */
using Domain.SharedKernel;
using System.Collections.Generic;

namespace IRepository
{
    public interface IDBManager
    {
        string Message { get; }
        bool AlterTableAddColumns(List<DBColumn> columns);
        bool CreateTable(string DBName, string tableName, List<DBColumn> columns);
        bool AlterTableAddColumn(DBColumn column);
        bool Update(string cmdText, string DBName);
    }
}
