/*
 * Supplies SQLite connection strings and a data folder path, each built once on first use. Two of
 * them hold a {0} slot for a database name, and the master and user strings name fixed files under
 * the user's local application data folder.
 */
using System;

namespace RepositorySQLite
{
    public class Constant
    {
        /// <summary>
        /// Its {0} slot gets .dt appended, while BaseDBConnection expects the full file name.
        /// Synchronous=Off makes SQLite skip its disk syncs on write.
        /// </summary>
        public static string DynamicConnectionString = "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + @"data\{0}.dt;Synchronous=Off;";

        /// <summary>
        /// Base数据数据库链接语句
        /// </summary>
        public static readonly string BaseDBConnection = "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + @"data\{0};Synchronous=Off;";

        /// <summary>
        /// Master数据数据库链接语句
        /// </summary>
        public static readonly string MasterDBConnection = $@"Data Source={new System.IO.DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).FullName}\talriNorVoiceTranslator\data\master.db;Synchronous=Off;";

        /// <summary>
        /// User数据数据库链接语句
        /// </summary>
        public static readonly string UserDBConnection = $@"Data Source={new System.IO.DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).FullName}\talriNorVoiceTranslator\data\user.db;Synchronous=Off;";
        /// <summary>
        /// 数据库路径
        /// </summary>
        public static readonly string DatabaseDirectory = $@"{AppDomain.CurrentDomain.BaseDirectory}\data";
    }
}
