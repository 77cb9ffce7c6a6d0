/*
 * Contract for audio entries owned by a uid. Add returns the new entry's id, and the tests require
 * Delete to clear that entry's segments too.
 */
using Domain.Models.Master;
using System.Collections.Generic;

namespace IRepository
{
    public interface IAudioInfoRepository
    {
        int Add(AudioInfo model);
        List<AudioInfo> GetList(string uid);
        AudioInfo GetModel(long id);
        void Update(AudioInfo model);
        void Delete(long id);
    }
}
