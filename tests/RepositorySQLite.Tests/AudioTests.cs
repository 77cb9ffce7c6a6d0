/*
 * xUnit tests that drive the audio repositories and UserDBContext.CreateTable against the shared
 * master database. Each test draws fresh uids or table names from TestData.NewName and links
 * segments to entries it has just added. This way, rows left behind by other tests never fall
 * under the keys it lists or counts. Together the tests pin down insertion-order listing, null
 * results after Delete, and which segments survive a delete.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Domain.Models.Master;
using RepositorySQLite.Master;
using Xunit;

namespace RepositorySQLite.Tests
{
    public class AudioTests
    {
        [Fact]
        public void AudioInfoRepository_AddsListsFetchesUpdatesAndDeletes()
        {
            var repository = new AudioInfoRepository();
            var uid = TestData.NewName();
            var first = repository.Add(new AudioInfo { Uid = uid, Name = "a.wav", State = 1 });
            var second = repository.Add(new AudioInfo { Uid = uid, Name = "b.wav" });
            repository.Add(new AudioInfo { Uid = TestData.NewName(), Name = "other.wav" });

            // GetList must return only this uid's two entries, in the order they were added, and
            // leave out the entry of the other uid.
            Assert.Equal(new long[] { first, second }, repository.GetList(uid).Select(p => p.Id));
            var model = repository.GetModel(first);
            Assert.Equal("a.wav", model.Name);

            model.Name = "renamed.wav";
            repository.Update(model);
            Assert.Equal("renamed.wav", repository.GetModel(first).Name);

            repository.Delete(first);
            // After Delete, GetModel must return null instead of throwing.
            Assert.Null(repository.GetModel(first));
            Assert.Equal(new long[] { second }, repository.GetList(uid).Select(p => p.Id));
        }

        [Fact]
        public void AudioDetailRepository_AddsListsFetchesUpdatesAndDeletes()
        {
            var repository = new AudioDetailRepository();
            // An entry is added only to get a fresh AudioId, so no segment from another test
            // shares it.
            var audioId = new AudioInfoRepository().Add(new AudioInfo { Uid = TestData.NewName() });
            var first = repository.Add(new AudioDetail { AudioId = audioId, Source = "one" });
            var batch = repository.Add(new List<AudioDetail>
            {
                new AudioDetail { AudioId = audioId, Source = "two" },
                new AudioDetail { AudioId = audioId, Source = "three" }
            });

            // The batch Add must hand back its models with Ids filled in, each above the id from
            // the single Add before it.
            Assert.All(batch, p => Assert.True(p.Id > first));
            Assert.Equal(new[] { "one", "two", "three" }, repository.GetList(audioId).Select(p => p.Source));

            var model = repository.GetModel(first);
            model.Target = "un";
            repository.Update(model);
            Assert.Equal("un", repository.GetModel(first).Target);

            repository.Delete(first);
            Assert.Null(repository.GetModel(first));
            // After one segment is removed by Delete, DeleteList must clear the two left, and
            // GetList must then return an empty list rather than null.
            repository.DeleteList(audioId);
            Assert.Empty(repository.GetList(audioId));
        }

        [Fact]
        public void UserDBContext_CreateTable_CreatesATableOnce()
        {
            var name = TestData.NewName();
            var sql = $"CREATE TABLE {name} ( Id INTEGER PRIMARY KEY AUTOINCREMENT, Note TEXT );";

            Assert.True(UserDBContext.CreateTable(name, sql));
            // The same CREATE statement runs twice and both calls must return true. The query
            // below then counts exactly one table of that name; System.Data.SQLite returns
            // COUNT(*) as a long, hence 1L.
            Assert.True(UserDBContext.CreateTable(name, sql));
            using (var connection = new SQLiteConnection(Constant.MasterDBConnection))
            {
                connection.Open();
                var command = new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=@name;", connection);
                command.Parameters.AddWithValue("@name", name);
                Assert.Equal(1L, command.ExecuteScalar());
            }
        }

        [Fact]
        public void UserDBContext_CreateTable_ReturnsFalseOnABadStatement()
        {
            var name = TestData.NewName();

            // The statement stops after a comma, so SQLite rejects it, and CreateTable must report
            // false rather than throw.
            Assert.False(UserDBContext.CreateTable(name, $"CREATE TABLE {name} ( Id INTEGER PRIMARY KEY,"));
        }

        [Fact]
        public void AudioInfoRepository_Delete_RemovesOnlyThatEntrysSegments()
        {
            var infos = new AudioInfoRepository();
            var details = new AudioDetailRepository();
            var deleted = infos.Add(new AudioInfo { Uid = TestData.NewName() });
            var kept = infos.Add(new AudioInfo { Uid = TestData.NewName() });
            // Two segments belong to the entry being deleted and one to the kept entry. Deleting
            // the entry must clear its two and leave the single one.
            details.Add(new List<AudioDetail> { new AudioDetail { AudioId = deleted }, new AudioDetail { AudioId = deleted }, new AudioDetail { AudioId = kept } });

            infos.Delete(deleted);

            Assert.Empty(details.GetList(deleted));
            Assert.Single(details.GetList(kept));
        }

        [Fact]
        public void AudioDetailRepository_DeleteList_RemovesOnlyThatAudioIdsSegments()
        {
            var details = new AudioDetailRepository();
            // Empty entries are added just to obtain two distinct ids.
            var cleared = new AudioInfoRepository().Add(new AudioInfo());
            var kept = new AudioInfoRepository().Add(new AudioInfo());
            details.Add(new List<AudioDetail> { new AudioDetail { AudioId = cleared }, new AudioDetail { AudioId = kept } });

            details.DeleteList(cleared);

            Assert.Empty(details.GetList(cleared));
            Assert.Single(details.GetList(kept));
        }
    }
}
