/*
 * Contract for records, looked up by id, Extend1 or name, and listed by date, by uid or by a paged
 * search.
 */
using RepositorySQLite.Models;
using System;
using System.Collections.Generic;

namespace IRepository
{
    public interface IRecordInfoRepository
    {
        int Add(RecordInfo model);
        RecordInfo GetRecordInfo(int recordId);
        RecordInfo GetRecordInfo(string extend1);
        List<RecordInfo> GetList(DateTime? begin = null);
        List<RecordInfo> GetList(string uid);
        /// <summary>
        /// Paged search. In the tests pageNum counts from zero, totalCount is the match count
        /// before paging, and RecordType "aud" matches "audio".
        /// </summary>
        List<RecordInfo> GetList(string uid, string likeKey, int pageSize, int pageNum, out int totalCount, string group = "", string RecordType = null);
        RecordInfo GetModel(string name);
        RecordInfo GetModel(long id);
        void Delete(int Id);
        void Update(RecordInfo model);
    }
}
