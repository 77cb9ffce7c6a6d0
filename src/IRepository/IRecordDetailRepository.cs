/*
 * Contract for the detail rows of a record, listed by record id or by Extend1. The single Add
 * returns the new id, and the batch Add returns nothing.
 */
using RepositorySQLite.Models;
using System.Collections.Generic;

namespace IRepository
{
    public interface IRecordDetailRepository
    {
        int Add(RecordDetail model);
        void Add(List<RecordDetail> model);
        List<RecordDetail> GetList(long recordId);
        List<RecordDetail> GetList(string extend1);
        RecordDetail GetModel(long id);
        void Update(RecordDetail model);
    }
}
