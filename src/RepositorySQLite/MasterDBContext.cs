/*
 * Entity Framework context over the master SQLite file, exposing the audio and record sets. Each
 * instance builds its own SQLiteConnection from Constant.MasterDBConnection.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.SQLite;
using Domain.Models.Master;
using RepositorySQLite.Models;

namespace RepositorySQLite
{
    public class MasterDBContext : DbContext
    {
        /// <summary>
        /// Passing true lets the context own the connection, so disposing the context also disposes
        /// the connection.
        /// </summary>
        public MasterDBContext() : base(CreateConnection(), true)
        {

        }

        static SQLiteConnection CreateConnection()
        {
            return new SQLiteConnection
            {
                ConnectionString = Constant.MasterDBConnection
            };
        }

        public DbSet<RecordDetail> RecordDetails { get; set; }
        public DbSet<RecordInfo> RecordInfos { get; set; }

        public DbSet<AudioInfo> AudioInfos { get; set; }
        public DbSet<AudioDetail> AudioDetails { get; set; }
    }
}
