/*
 * xUnit tests of the record repositories against the shared database. Fresh uids and keys from
 * TestData.NewName keep each test's rows apart. GetList() and GetList(begin) still span every
 * user's rows, so those checks filter by uid or compare relative positions. The paged search test
 * builds four records whose name, group, type and detail text are chosen so each filter in turn
 * drops a known subset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RepositorySQLite.Models;
using Xunit;

namespace RepositorySQLite.Tests
{
    public class RecordTests
    {
        [Fact]
        public void RecordInfoRepository_AddsFetchesListsUpdatesAndDeletes()
        {
            var repository = new RecordInfoRepository();
            var uid = TestData.NewName();
            var key = TestData.NewName();
            // Rows are added out of date order (2020, then 2030, then 2025), so the ordering
            // checks can't pass by insertion order alone.
            var oldest = repository.Add(new RecordInfo { UserId = uid, RecordType = "audio", RecordName = key, Extend1 = key, CreateTime = new DateTime(2020, 1, 1) });
            var newest = repository.Add(new RecordInfo { UserId = uid, RecordType = "audio", CreateTime = new DateTime(2030, 1, 1, 8, 30, 0) });
            var middle = repository.Add(new RecordInfo { UserId = uid, RecordType = "audio", CreateTime = new DateTime(2025, 1, 1) });

            Assert.Equal(key, repository.GetRecordInfo(oldest).RecordName);
            Assert.Equal(oldest, repository.GetRecordInfo(key).Id);
            Assert.Equal(oldest, repository.GetModel(key).Id);
            // The time of day, 08:30, must come back through the round trip, not just the date.
            Assert.Equal(new DateTime(2030, 1, 1, 8, 30, 0), repository.GetModel((long)newest).CreateTime);
            var all = repository.GetList().Select(p => p.Id).ToList();
            // GetList() must sort by CreateTime, newest first. Rows from other tests share the
            // list, so only relative positions are checked.
            Assert.True(all.IndexOf(newest) < all.IndexOf(middle) && all.IndexOf(middle) < all.IndexOf(oldest));
            // A begin of 2024-01-01 keeps the 2030 and 2025 rows, newest first, and drops the 2020
            // one.
            Assert.Equal(new long[] { newest, middle }, repository.GetList(new DateTime(2024, 1, 1)).Where(p => p.UserId == uid).Select(p => p.Id));
            // GetList(uid) order isn't asserted, so ids are sorted before comparing.
            Assert.Equal(new long[] { oldest, newest, middle }, repository.GetList(uid).Select(p => p.Id).OrderBy(p => p));

            var model = repository.GetModel((long)middle);
            model.RecordName = "renamed";
            repository.Update(model);
            Assert.Equal("renamed", repository.GetRecordInfo(middle).RecordName);

            repository.Delete(middle);
            Assert.Null(repository.GetRecordInfo(middle));
        }

        [Fact]
        public void RecordDetailRepository_AddsListsFetchesAndUpdates()
        {
            var repository = new RecordDetailRepository();
            var recordId = new RecordInfoRepository().Add(new RecordInfo { UserId = TestData.NewName(), RecordType = "audio" });
            var extend1 = TestData.NewName();
            var first = repository.Add(new RecordDetail { RecordId = recordId, Original = "one", Extend1 = extend1, CreateTime = new DateTime(2024, 5, 6) });
            repository.Add(new List<RecordDetail>
            {
                new RecordDetail { RecordId = recordId, Original = "two" },
                new RecordDetail { RecordId = recordId, Original = "three", Extend1 = extend1 }
            });

            Assert.Equal(new[] { "one", "two", "three" }, repository.GetList((long)recordId).Select(p => p.Original));
            // GetList(string) filters on Extend1: rows one and three carry the key, so two is left
            // out, and insertion order holds.
            Assert.Equal(new[] { "one", "three" }, repository.GetList(extend1).Select(p => p.Original));
            var model = repository.GetModel(first);
            // The CreateTime set on the single Add must survive the round trip.
            Assert.Equal(new DateTime(2024, 5, 6), model.CreateTime);

            model.Translation = "un";
            repository.Update(model);
            Assert.Equal("un", repository.GetModel(first).Translation);
        }

        [Fact]
        public void RecordInfoRepository_PagedSearch_MatchesKeywordGroupTypeAndPage()
        {
            var repository = new RecordInfoRepository();
            var uid = TestData.NewName();
            // Only named has budget in its name, translated matches only through its detail's
            // translation, other shares the work group without the keyword, and video is the one
            // non-audio row.
            var named = repository.Add(new RecordInfo { UserId = uid, RecordType = "audio", RecordName = "budget review", Extend4 = "work" });
            var translated = repository.Add(new RecordInfo { UserId = uid, RecordType = "audio", RecordName = "lecture" });
            var other = repository.Add(new RecordInfo { UserId = uid, RecordType = "audio", RecordName = "holiday", Extend4 = "work" });
            var video = repository.Add(new RecordInfo { UserId = uid, RecordType = "video", RecordName = "budget video", Extend4 = "work" });
            new RecordDetailRepository().Add(new RecordDetail { RecordId = translated, Original = "预算", Translation = "the budget" });
            int total;

            var found = repository.GetList(uid, "budget", 10, 0, out total, "", "aud");
            // The type filter "aud" drops video, leaving translated and named, latest added first,
            // so total is 2.
            Assert.Equal(new long[] { translated, named }, found.Select(p => p.Id));
            Assert.Equal(2, total);
            // The group work drops translated, whose Extend4 is empty, and the null type keeps
            // video.
            Assert.Equal(new long[] { video, named }, repository.GetList(uid, "budget", 10, 0, out total, "work").Select(p => p.Id));
            Assert.Equal(2, total);

            var grouped = repository.GetList(uid, "", 10, 0, out total, "work", "aud");
            // An empty keyword applies no text filter, so the group and type alone leave other and
            // named.
            Assert.Equal(new long[] { other, named }, grouped.Select(p => p.Id));

            var secondPage = repository.GetList(uid, null, 2, 1, out total, "", "aud");
            // The three audio rows, latest first, are other, translated and named. With size 2,
            // page 0 holds the first two and page 1 only named, while total still counts all 3.
            Assert.Equal(new long[] { named }, secondPage.Select(p => p.Id));
            Assert.Equal(3, total);
            repository.GetList(uid, "", 10, 0, out total);
            // With no filters, total counts all four of this uid's records.
            Assert.Equal(4, total);
        }

        [Fact]
        public void RecordInfoRepository_Delete_RemovesOnlyThatRecordsDetails()
        {
            var infos = new RecordInfoRepository();
            var details = new RecordDetailRepository();
            var deleted = infos.Add(new RecordInfo { UserId = TestData.NewName(), RecordType = "audio" });
            var kept = infos.Add(new RecordInfo { UserId = TestData.NewName(), RecordType = "audio" });
            // Two details belong to the record being deleted and one to the kept record. Delete
            // must clear the first two and leave the single one.
            details.Add(new List<RecordDetail> { new RecordDetail { RecordId = deleted }, new RecordDetail { RecordId = deleted }, new RecordDetail { RecordId = kept } });

            infos.Delete(deleted);

            Assert.Empty(details.GetList((long)deleted));
            Assert.Single(details.GetList((long)kept));
        }
    }
}
