using System.ComponentModel.DataAnnotations.Schema;

namespace Domain.Models.Master
{
    [Table("AudioDetail")]
    public class AudioDetail
    {
        public long Id { get; set; }
        /// <summary>
        /// 所属音频Id
        /// </summary>
        public long AudioId { get; set; }
        /// <summary>
        /// 识别原文
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// 翻译译文
        /// </summary>
        public string Target { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
    }
}
