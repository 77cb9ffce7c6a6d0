/*
 * Gives add, list, fetch, update and delete access to AudioDetail rows, which belong to an
 * AudioInfo through AudioId, opening a new MasterDBContext per call. Rows can be added singly or
 * in batches, and removed one at a time or all at once for a given AudioId. Every failure is
 * rethrown as a plain Exception wrapping the original.
 */
using Domain.Models.Master;
using IRepository;
using RepositorySQLite.Master;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace RepositorySQLite
{
    public class AudioDetailRepository : IAudioDetailRepository
    {
        public AudioDetailRepository()
        {
            // Throws at construction unless UserDBContext.CreateTable returns true for the
            // AudioDetail table.
            if (!UserDBContext.CreateTable(nameof(AudioDetail), UserDBContext.AudioDetailTable))
            {
                throw new Exception("AudioDetailTable create error");
            }
        }

        public int Add(AudioDetail model)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    model = context.AudioDetails.Add(model);
                    context.SaveChanges();
                    // The generated Id is set by SaveChanges. Casting the long key to int keeps it
                    // exact only within int range.
                    return (int)model.Id;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Insert into AudioDetail error", ex);
            }
        }

        public List<AudioDetail> Add(List<AudioDetail> model)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    // AddRange returns the same entity objects it was given, so after the one
                    // SaveChanges each carries its generated Id. All rows are inserted in one
                    // save, and an empty list saves nothing and comes back empty.
                    model = context.AudioDetails.AddRange(model).ToList();
                    context.SaveChanges();
                    return model;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Insert into AudioInfo error", ex);
            }
        }

        public List<AudioDetail> GetList(long audioId)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    // Returns the segments of one entry in ascending Id order, materialized before
                    // the context is disposed. An unknown audioId yields an empty list.
                    return context.AudioDetails.Where(p => p.AudioId == audioId).OrderBy(p => p.Id).ToList();
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Get GetList error.msg:{ex.Message}", ex);
            }
        }

        public AudioDetail GetModel(long id)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    return context.AudioDetails.FirstOrDefault(t => t.Id == id);
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"GetModel error.id:{id}.msg:{ex.Message}", ex);
            }
        }

        public void Update(AudioDetail model)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    context.AudioDetails.Attach(model);
                    // Every column is written from the caller's object, and a missing row makes
                    // SaveChanges throw. The error message reports AudioId rather than Id.
                    context.Entry(model).State = EntityState.Modified;
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Update into AudioDetail errors.recordId:{model.AudioId}.msg:{ex.Message}", ex);
            }
        }

        public void Delete(int id)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    var model = context.AudioDetails.Where(m => m.Id == id).FirstOrDefault();
                    // An unknown id is a silent no-op. Attach does nothing further here because
                    // this context already loaded and tracks the entity.
                    if (model != null)
                    {
                        context.AudioDetails.Attach(model);
                        context.Entry(model).State = EntityState.Deleted;
                        context.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"MarkInfo Delete error.msg:{ex.Message}", ex);
            }
        }
        public void DeleteList(long audioId)
        {
            try
            {
                using (var context = new MasterDBContext())
                {
                    var details = context.AudioDetails.Where(m => m.AudioId == audioId);
                    // Count() runs a separate count query, so nothing is saved when no segment
                    // matches. RemoveRange then enumerates the query again, loading each row to
                    // mark it deleted before the single SaveChanges.
                    if (details != null && details.Count()>0)
                    {
                        context.AudioDetails.RemoveRange(details);
                        context.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"MarkInfo Delete error.msg:{ex.Message}", ex);
            }
        }

    }
}
