/*
 * Stores and reads recording records and their detail lines in SQLite through an Entity Framework
 * context, and manages SQLite schemas with raw commands. Each repository method opens its own
 * short-lived MasterDBContext, so the entities it returns are detached and Update re-attaches
 * whatever the caller passes in. Both repository constructors run UserDBContext.CreateTable first
 * and throw if it fails, so construction must succeed before any query runs. SQLiteDBManager
 * builds tables step by step. NewTable creates a table holding only an autoincrement ID, then each
 * column is added with ALTER TABLE only when a probe of the table's schema shows it is absent.
 */
using Domain.SharedKernel;
using IRepository;
using RepositorySQLite.Master;
using RepositorySQLite.Models;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace RepositorySQLite
{
    /// <summary>
    /// Repository over RecordInfo rows; every method below wraps failures in a new Exception that
    /// carries the original as InnerException.
    /// </summary>
    public class RecordInfoRepository : IRecordInfoRepository
    {
        public RecordInfoRepository()
        {
            // CreateTable returns false instead of throwing on any error, so the constructor turns
            // that into an exception and no instance is left with a missing table.
            if (!UserDBContext.CreateTable(nameof(RecordInfo), UserDBContext.RecordInfoTable))
            {
                throw new Exception("RecordInfoTable create error");
            }
            // Delete and the paged search also read RecordDetail.
            if (!UserDBContext.CreateTable(nameof(RecordDetail), UserDBContext.RecordDetailTable))
            {
                throw new Exception("RecordDetailTable create error");
            }
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int Add(RecordInfo model)
        {
            // Inserts the row and returns its generated key: after SaveChanges, EF writes the
            // database-assigned Id back into the passed model, which is then cast to int.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    dbContext.RecordInfos.Add(model);
                    dbContext.SaveChanges();
                    return (int)model.Id;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Insert into RecordInfo error", e);
            }
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="recordId"></param>
        /// <returns></returns>
        public RecordInfo GetRecordInfo(int recordId)
        {
            // Returns the first row with that Id, or null when none matches; the entity is
            // detached once the context is disposed.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    return dbContext.RecordInfos.FirstOrDefault(m => m.Id == recordId);
                }
            }
            catch (Exception em)
            {
                throw new Exception("RecordInfo error", em);
            }
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="extend1"></param>
        /// <returns></returns>
        public RecordInfo GetRecordInfo(string extend1)
        {
            // Looks up by Extend1 instead of Id; if several rows share the value, only the first
            // one the query yields is returned, and null means no match.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    return dbContext.RecordInfos.FirstOrDefault(m => m.Extend1 == extend1);
                }
            }
            catch (Exception em)
            {
                throw new Exception("RecordInfo error", em);
            }
        }
        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="begin">对应者时间区间,开始时间</param>
        /// <returns></returns>
        public List<RecordInfo> GetList(DateTime? begin = null)
        {
            // A null begin disables the date filter so every row is returned; otherwise only rows
            // created at or after begin are returned. Results are newest first by CreateTime.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    return dbContext.RecordInfos.Where(t => begin == null || t.CreateTime >= begin).OrderByDescending(t => t.CreateTime).ToList();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Get DetectFiles error.", e);
            }
        }
        /// <summary>
        ///  查询用户列表
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public List<RecordInfo> GetList(string uid)
        {
            // Returns all records whose UserId equals uid, in no explicit order, or an empty list
            // when the user has none.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    return dbContext.RecordInfos.Where(info => info.UserId == uid).ToList();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Get DetectFiles error.", e);
            }
        }
        /// <summary>
        ///  查询用户列表
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public List<RecordInfo> GetList(string uid, string likeKey, int pageSize, int pageNum, out int totalCount, string group = "", string RecordType = null)
        {
            // Paged search over one user's records, newest Id first. pageNum is zero-based:
            // pageSize 10 and pageNum 2 skip 20 rows and return at most 10, while totalCount
            // counts every row that passes the filters, ignoring paging.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    // Without likeKey only the group and type filters apply; with likeKey a record
                    // must also match by its name or by the text of one of its details.
                    if (string.IsNullOrEmpty(likeKey))
                    {
                        // An empty group matches any group; otherwise group must equal Extend4,
                        // with a null Extend4 replaced by a fixed string, so only a group equal to
                        // that string matches records without Extend4. RecordType is a prefix
                        // match, so "A" matches "AB".
                        var rcinfos = dbContext.RecordInfos.Where(p => p.UserId == uid && (string.IsNullOrEmpty(group) || group.Equals(p.Extend4 ?? "talriNor1234")) && (string.IsNullOrEmpty(RecordType) || p.RecordType.StartsWith(RecordType))).OrderByDescending(p => p.Id);
                        var q = rcinfos.Skip(pageSize * pageNum).Take(pageSize);
                        // q and this count are both deferred queries over rcinfos, so the database
                        // is queried twice: once here for the count and once when q is
                        // materialised.
                        totalCount = rcinfos.Count();
                        return q.ToList();
                    }

                    // Loads every detail row into memory before filtering, so Contains runs as
                    // ordinal, case-sensitive .NET matching and not in SQL; a null Original or
                    // Translation is treated as empty. The result is the RecordIds of the details
                    // that contain likeKey.
                    var ids = dbContext.RecordDetails.ToList().Where(p => (p.Original ?? "").Contains(likeKey) || (p.Translation ?? "").Contains(likeKey)).OrderByDescending(p => p.Id).Select(p => p.RecordId);
                    // Distinct drops repeated ids when a record has several matching details; EF
                    // turns the Contains test below into a comparison against this in-memory list
                    // of ids.
                    var distinctIds = ids.Distinct();
                    // A record qualifies when it belongs to uid and either one of its details
                    // matched or its RecordName contains likeKey. It must then pass the same group
                    // and type filters as the branch without likeKey.
                    var rcinfos1 = dbContext.RecordInfos.Where(p =>
                                p.UserId == uid
                                && ((p.UserId == uid && distinctIds.Contains(p.Id)) || p.RecordName.Contains(likeKey))
                                && (string.IsNullOrEmpty(group) || group.Equals(p.Extend4 ?? "talriNor1234"))
                                && (string.IsNullOrEmpty(RecordType) || p.RecordType.StartsWith(RecordType)))
                                .OrderByDescending(p => p.Id);
                    var q1 = rcinfos1.Skip(pageSize * pageNum).Take(pageSize);
                    // The count runs over the unpaged filtered query, so totalCount can exceed the
                    // number of rows returned.
                    totalCount = rcinfos1.Count();
                    return q1.ToList();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Get DetectFiles error.", e);
            }
        }
        /// <summary>
        /// 根据RecordName查询
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public RecordInfo GetModel(string name)
        {
            // Returns the first record whose RecordName equals name exactly, or null; names are
            // not treated as unique here.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    return dbContext.RecordInfos.FirstOrDefault(t => t.RecordName == name);
                }
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("GetModel error.RecordName:{0}.msg:{1}", name, e.Message), e);
            }
        }

        /// <summary>
        /// Same lookup by Id as GetRecordInfo(int) but with a long key; returns null when nothing
        /// matches.
        /// </summary>
        public RecordInfo GetModel(long id)
        {
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    return dbContext.RecordInfos.FirstOrDefault(t => t.Id == id);
                }
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("GetModel error.RecordName:{0}.msg:{1}", id, e.Message), e);
            }
        }
        /// <summary>
        ///  根据Id删除
        /// </summary>
        /// <param name="Id"></param>
        public void Delete(int Id)
        {
            // Deletes a record together with all of its detail rows; an Id with no record does
            // nothing and does not throw.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    var model = dbContext.RecordInfos.Where(m => m.Id == Id).FirstOrDefault();
                    if (model != null)
                    {
                        // RemoveRange enumerates this query on the same context and marks each
                        // detail Deleted, so the details and the record are removed by the single
                        // SaveChanges below.
                        var details = dbContext.RecordDetails.Where(m => m.RecordId == model.Id);
                        dbContext.RecordDetails.RemoveRange(details);
                        dbContext.RecordInfos.Attach(model);
                        // Setting the entry state to Deleted schedules the record's own removal
                        // alongside its details.
                        dbContext.Entry(model).State = System.Data.Entity.EntityState.Deleted;
                        dbContext.SaveChanges();
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("MarkInfo Delete error.msg:" + e.Message, e);
            }
        }

        /// <summary>
        /// Overwrites the stored row with every property of the given model. Attaching it and
        /// marking it Modified makes SaveChanges write all columns, matched by the model's Id, so
        /// the caller must supply a complete entity whose key exists; otherwise SaveChanges fails
        /// and the error is rethrown wrapped.
        /// </summary>
        public void Update(RecordInfo model)
        {
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    dbContext.RecordInfos.Attach(model);
                    dbContext.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    dbContext.SaveChanges();
                }
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Update into RecordDetail errors.RecordName:{0}.msg:{1}", model.RecordName, e.Message), e);
            }
        }
    }

    /// <summary>
    /// Repository over RecordDetail rows, following the same one-context-per-call and
    /// wrap-and-rethrow pattern as RecordInfoRepository.
    /// </summary>
    public class RecordDetailRepository : IRecordDetailRepository
    {
        /// <summary>
        /// Creates the RecordDetail table on construction and throws if CreateTable reports
        /// failure.
        /// </summary>
        public RecordDetailRepository()
        {
            if (!UserDBContext.CreateTable(nameof(RecordDetail), UserDBContext.RecordDetailTable))
            {
                throw new Exception("RecordDetailTable create error");
            }
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int Add(RecordDetail model)
        {
            // Returns the new row's generated Id, which SaveChanges writes back into model.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    dbContext.RecordDetails.Add(model);
                    dbContext.SaveChanges();
                    return (int)model.Id;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Insert into RecordDetail error", e);
            }
        }

        /// <summary>
        /// Inserts all given details with one SaveChanges, so the batch is saved together or, on
        /// failure, not at all; the generated ids are written back into each element.
        /// </summary>
        public void Add(List<RecordDetail> model)
        {
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    dbContext.RecordDetails.AddRange(model);
                    dbContext.SaveChanges();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Insert into RecordDetail error", e);
            }
        }
        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="recordId"></param>
        /// <returns></returns>
        public List<RecordDetail> GetList(long recordId)
        {
            // Returns the details belonging to one record in ascending Id order, or an empty list
            // when the record has none.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    return dbContext.RecordDetails.Where(p => p.RecordId == recordId).OrderBy(p => p.Id).ToList();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Get GetList error.msg:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="extend1"></param>
        /// <returns></returns>
        public List<RecordDetail> GetList(string extend1)
        {
            // Same as the recordId overload but keyed by the detail's Extend1 value.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    return dbContext.RecordDetails.Where(p => p.Extend1 == extend1).OrderBy(p => p.Id).ToList();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Get GetList error.msg:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RecordDetail GetModel(long id)
        {
            // Returns the detail with that Id, or null.
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    return dbContext.RecordDetails.FirstOrDefault(t => t.Id == id);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("GetModel error.recordId:{0}.msg:{1}", id, ex.Message), ex);
            }
        }

        /// <summary>
        /// Like RecordInfoRepository.Update, marks the whole detached model Modified so all of its
        /// columns are written back.
        /// </summary>
        public void Update(RecordDetail model)
        {
            try
            {
                using (MasterDBContext dbContext = new MasterDBContext())
                {
                    dbContext.RecordDetails.Attach(model);
                    dbContext.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    dbContext.SaveChanges();
                }
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Update into RecordDetail errors.recordId:{0}.msg:{1}", model.RecordId, e.Message), e);
            }
        }
    }

    /// <summary>
    /// Runs schema changes on named database files in Constant.DatabaseDirectory through raw
    /// ADO.NET commands; Message accumulates error text across calls and is never cleared here.
    /// </summary>
    public class SQLiteDBManager : IDBManager
    {
        /// <summary>
        /// 获取sqlite连接字符串
        /// </summary>
        /// <returns></returns>
        private string GetConnectionString(string dbName)
        {
            // Joins the directory and file name with a backslash, so dbName is a file name, not a
            // path; Synchronous=Off tells SQLite not to wait for disk flushes.
            return String.Format("Data Source={0}\\{1};Synchronous=Off;", Constant.DatabaseDirectory, dbName);
        }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string Message { get; private set; }

        public bool AlterTableAddColumns(List<DBColumn> columns)
        {
            // Returns true only if every column was added or was already present: with three
            // columns and one refused, success ends at 2 and the result is false. A null or empty
            // list sets Message and returns false.
            var success = 0;
            if (columns != null && columns.Count > 0)
            {
                // An SQLite error in AlterTableAddColumn is rethrown, which stops this loop and
                // leaves the earlier columns already added.
                foreach (var col in columns)
                {
                    if (AlterTableAddColumn(col))
                    {
                        success++;
                    }
                }
                return success == columns.Count;
            }
            else { Message = "colums could not be null"; return false; }
        }
        /// <summary>
        /// Ensures the table exists with just its ID key, then adds the listed columns; an existing
        /// table is kept and only its missing columns are added.
        /// </summary>
        public bool CreateTable(string DBName, string tableName, List<DBColumn> columns)
        {
            if (NewTable(tableName, DBName))
            {
                return AlterTableAddColumns(columns);
            }
            else { Message = "创建表失败"; return false; }
        }
        public bool AlterTableAddColumn(DBColumn column)
        {
            string sql = "";
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(GetConnectionString(column.DBName)))
                {
                    conn.Open();
                    // Reads the table's column list without fetching rows: limit 0 returns an
                    // empty result whose schema still lists every column, and IndexOf gives -1
                    // when the column is absent.
                    SQLiteDataAdapter adapter = new SQLiteDataAdapter($"select * from {column.Table} limit 0", conn);
                    System.Data.DataSet ds = new System.Data.DataSet();
                    adapter.Fill(ds, "columns");
                    var columnIndex = ds.Tables[0].Columns.IndexOf(column.Column);
                    // An existing column returns true with no change, so calling this again for
                    // the same column does nothing.
                    if (columnIndex < 0)
                    {
                        sql = $"ALTER TABLE {column.Table} ADD COLUMN {column.Column} {column.DataType} ";
                        if (column.DefaultValue != null)
                        {
                            // Doubling single quotes keeps the default a single SQL string
                            // literal: a value of it's becomes Default 'it''s'. Every default is
                            // written quoted, numbers included.
                            sql += $"Default '{column.DefaultValue.ToString().Replace("'", "''")}'";
                        }
                        SQLiteCommand cmd = conn.CreateCommand();
                        cmd.CommandText = sql;
                        return cmd.ExecuteNonQuery() >= 0;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // sql is still empty here when the failure comes from opening or probing the
                // table, because it is set only when the ALTER statement is built.
                this.Message += string.Format("excute sql [{0}] failed.{1}", sql, Environment.NewLine);
                throw new Exception(this.Message + ex.Message, ex);
            }
        }
        /// <summary>
        /// 新增表
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private bool NewTable(string tableName, string DBName)
        {
            string sql = "";
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(GetConnectionString(DBName)))
                {
                    conn.Open();
                    var command = conn.CreateCommand();
                    // Counts tables with exactly this name in sqlite_master: 0 means absent, and a
                    // table holding only an autoincrement ID is created; an existing table returns
                    // true untouched.
                    sql = "SELECT COUNT(*) FROM sqlite_master where type='table' and name=@name;";
                    command.CommandText = sql;
                    command.Parameters.AddWithValue("@name", tableName);
                    if (Convert.ToInt32(command.ExecuteScalar()) == 0)
                    {
                        SQLiteCommand cmd = conn.CreateCommand();
                        sql = $"CREATE TABLE {tableName} (ID INTEGER PRIMARY KEY ASC AUTOINCREMENT)";
                        cmd.CommandText = sql;
                        return cmd.ExecuteNonQuery() >= 0;
                    }
                    else
                        return true;
                }
            }
            catch (SQLiteException ex)
            {
                this.Message += string.Format("excute sql [{0}] failed.{1}", sql, Environment.NewLine);
                throw new Exception(this.Message + ex.Message, ex);
            }
        }

        /// <summary>
        /// Executes the given text against the named database and returns true only when it
        /// affected at least one row, so a statement that matches nothing reports false.
        /// </summary>
        public bool Update(string cmdText, string DBName)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(GetConnectionString(DBName)))
                {
                    conn.Open();
                    SQLiteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = cmdText;
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (SQLiteException ex)
            {
                this.Message += string.Format("excute sql [{0}] failed.{1}", cmdText, Environment.NewLine);
                throw new Exception(this.Message + ex.Message, ex);
            }
        }
    }
}
namespace RepositorySQLite.Master
{
    /// <summary>
    /// Holds the CREATE TABLE statements for the master database and a helper that runs one when
    /// the named table is missing.
    /// </summary>
    public class UserDBContext
    {
        /// <summary>
        /// Read once from Constant when the class is first used; every CreateTable call connects
        /// with it.
        /// </summary>
        static string connectionString = Constant.MasterDBConnection;
        /// 音频主表
        public static string AudioInfoTable => "CREATE TABLE IF NOT EXISTS AudioInfo ( Id INTEGER PRIMARY KEY AUTOINCREMENT, Uid TEXT, Name TEXT, LanFrom TEXT, LanTo TEXT, Size TEXT, CreateTime INTEGER, LongTime INTEGER, State INTEGER, LocalPath TEXT, FileId TEXT, Description TEXT );";
        /// 音频明细表
        public static string AudioDetailTable => "CREATE TABLE IF NOT EXISTS AudioDetail ( Id INTEGER PRIMARY KEY AUTOINCREMENT, AudioId INTEGER, Source TEXT, Target TEXT, StartTime TEXT, EndTime TEXT, Description TEXT );";
        /// 记录主表
        public static string RecordInfoTable => "CREATE TABLE IF NOT EXISTS RecordInfo ( Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT, RecordType TEXT, RecordName TEXT, VedioPath TEXT, CreateTime DATETIME, FromLanguage TEXT, ToLanguage TEXT, ServiceType TEXT, Extend1 TEXT, Extend2 TEXT, Extend3 TEXT, Extend4 TEXT, Extend5 TEXT );";
        /// 记录明细表
        public static string RecordDetailTable => "CREATE TABLE IF NOT EXISTS RecordDetail ( Id INTEGER PRIMARY KEY AUTOINCREMENT, RecordId INTEGER, Original TEXT, Translation TEXT, CreateTime DATETIME, BeginTime TEXT, EndTime TEXT, Extend1 TEXT, Extend2 TEXT, Extend3 TEXT, Extend4 TEXT, Extend5 TEXT );";
        /// <summary>
        /// Returns true whether the table was created or already existed, and false on any
        /// exception, which is swallowed here. name is matched exactly against sqlite_master, so it
        /// must be the table name used inside tableQuery for the existence check to hold.
        /// </summary>
        public static bool CreateTable(string name, string tableQuery)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    // 检查表是否已存在
                    using (SQLiteCommand command = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=@name;", connection))
                    {
                        command.Parameters.AddWithValue("@name", name);
                        object result = command.ExecuteScalar();
                        // ExecuteScalar yields null when no table matches, which selects the
                        // create path.
                        if (result != null && result.ToString() == name)
                        {
                            Console.WriteLine("表 " + name + " 已存在，不需要创建。");
                        }
                        else
                        {
                            using (SQLiteCommand cmd = new SQLiteCommand(tableQuery, connection))
                            {
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    connection.Close();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
