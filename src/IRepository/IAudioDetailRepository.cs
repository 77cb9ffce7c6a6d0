/*
 * Contract for the segments of one audio entry. Segments are reached by their own Id or by the
 * AudioId of their entry. The batch Add returns the stored models, whose Ids the tests read.
 */
using Domain.Models.Master;
using System.Collections.Generic;

namespace IRepository
{
    public interface IAudioDetailRepository
    {
        int Add(AudioDetail model);
        List<AudioDetail> Add(List<AudioDetail> model);
        List<AudioDetail> GetList(long audioId);
        AudioDetail GetModel(long id);
        void Update(AudioDetail model);
        void Delete(int id);
        void DeleteList(long audioId);
    }
}
