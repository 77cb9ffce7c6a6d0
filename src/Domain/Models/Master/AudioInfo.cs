using System.ComponentModel.DataAnnotations.Schema;

namespace Domain.Models.Master
{
    [Table("AudioInfo")]
    public class AudioInfo 
    {
        public long Id { get; set; }
        public string Uid { get; set; } //用户名
        public string Name { get; set; }
        /// <summary>
        /// 源语言
        /// </summary>
        public string LanFrom { get; set; }
        /// <summary>
        /// 目标语言
        /// </summary>
        public string LanTo { get; set; }
        public string Size { get; set; }
        /// <summary>
        /// 任务创建时间
        /// </summary>
        public long CreateTime { get; set; }
        /// <summary>
        /// 视频时长
        /// </summary>
        public long LongTime { get; set; }     
        /// <summary>
        /// 翻译状态
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 本地地址
        /// </summary>
        public string LocalPath { get; set; }
        /// <summary>
        /// 远程文件Id
        /// </summary>
        public string FileId { get; set; }
        /// <summary>
        /// 文件描述
        /// </summary>
        public string description { get; set; }
    }
}
