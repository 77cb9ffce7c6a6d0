/*
 * Example: stores one audio entry with two segments through the library's repositories and prints
 * that user's entries and the entry's segments back.
 */
using System;
using System.Collections.Generic;
using Domain.Models.Master;
using RepositorySQLite;

namespace Example
{
    public class Program
    {
        public static void Main()
        {
            // Both repositories are built with no arguments, so no connection or path is handed to
            // them here.
            var audioInfoRepository = new AudioInfoRepository();
            var audioDetailRepository = new AudioDetailRepository();

            // Add returns the new entry's id, and that id links the segments below to this entry.
            // CreateTime is stored as Unix seconds.
            var audioId = audioInfoRepository.Add(new AudioInfo { Uid = "demo", Name = "meeting.wav", LanFrom = "zh", LanTo = "en", CreateTime = DateTimeOffset.Now.ToUnixTimeSeconds() });
            // The two segments go in with one batch call and carry back-to-back time ranges.
            audioDetailRepository.Add(new List<AudioDetail>
            {
                new AudioDetail { AudioId = audioId, Source = "你好", Target = "Hello", StartTime = "00:00:00", EndTime = "00:00:02" },
                new AudioDetail { AudioId = audioId, Source = "谢谢", Target = "Thank you", StartTime = "00:00:02", EndTime = "00:00:04" }
            });

            // Entries are listed by uid, so every stored entry of "demo" is printed, not only the
            // one just added.
            foreach (var info in audioInfoRepository.GetList("demo"))
            {
                Console.WriteLine($"entry {info.Id}: {info.Name} ({info.LanFrom} -> {info.LanTo})");
            }
            // Segments are looked up by the id returned above, so only this entry's two segments
            // are printed.
            foreach (var detail in audioDetailRepository.GetList(audioId))
            {
                Console.WriteLine($"  segment {detail.Id} of entry {detail.AudioId}: {detail.StartTime}-{detail.EndTime} {detail.Source} / {detail.Target}");
            }
        }
    }
}
