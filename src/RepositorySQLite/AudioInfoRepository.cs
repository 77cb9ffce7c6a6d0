/*
 * Gives add, list, fetch, update and delete access to AudioInfo rows, opening a fresh
 * MasterDBContext for every call so no tracked state survives between calls. Every failure is
 * rethrown as a plain Exception wrapping the original. Deleting an entry also removes the
 * AudioDetail rows whose AudioId matches it, and both are saved in one SaveChanges.
 */
using Domain.Models.Master;
using IRepository;
using System;
using System.Collections.Generic;
using System.Linq;
using RepositorySQLite.Master;
using System.Data.Entity;

namespace RepositorySQLite
{
    public class AudioInfoRepository : IAudioInfoRepository
    {
        public AudioInfoRepository()
        {
            // Construction throws unless UserDBContext.CreateTable returns true for this table, so
            // an instance exists only after that call succeeds.
            if (!UserDBContext.CreateTable(nameof(AudioInfo), UserDBContext.AudioInfoTable))
            {
                throw new Exception("AudioInfoTable create error");
            }
        }

        public int Add(AudioInfo model)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    model = context.AudioInfos.Add(model);
                    context.SaveChanges();
                    // SaveChanges fills in the generated Id on the returned entity. The long key
                    // is cast to int, so the result matches the key only while it fits int range.
                    return (int)model.Id;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Insert into AudioInfo error", ex);
            }
        }

        public List<AudioInfo> GetList(string uid)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    // ToList runs the query before the context is disposed. No match gives an
                    // empty list, and results are sorted by ascending Id.
                    return context.AudioInfos.Where(p => p.Uid == uid).OrderBy(p => p.Id).ToList();
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Get GetList error.msg:{ex.Message}", ex);
            }
        }

        public AudioInfo GetModel(long id)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    return context.AudioInfos.FirstOrDefault(t => t.Id == id);
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"GetModel error.id:{id}.msg:{ex.Message}", ex);
            }
        }

        public void Update(AudioInfo model)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    context.AudioInfos.Attach(model);
                    // Marking the whole entity Modified writes every column, so the caller's
                    // object must hold all current values and an existing Id. If no row matches,
                    // SaveChanges affects zero rows and Entity Framework throws.
                    context.Entry(model).State = EntityState.Modified;
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Update into AudioInfo errors.id:{model.Id}.msg:{ex.Message}", ex);
            }
        }

        public void Delete(long id)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    var model = context.AudioInfos.Where(m => m.Id == id).FirstOrDefault();
                    if (model != null)
                    {
                        try
                        {
                            // Detail removals are only queued here and are flushed with the
                            // entry's own delete by the single SaveChanges below. Any failure
                            // while queuing them is swallowed, so the entry is still deleted.
                            var details = context.AudioDetails.Where(m => m.AudioId == model.Id);
                            context.AudioDetails.RemoveRange(details);
                        }
                        catch (Exception)
                        {
                        }
                        context.AudioInfos.Attach(model);
                        context.Entry(model).State = EntityState.Deleted;
                        context.SaveChanges();
                    }
                }
            }
            catch (Exception exe)
            {
                throw new Exception($"MarkInfo Delete error.msg:{exe.Message}", exe);
            }
        }
    }
}
