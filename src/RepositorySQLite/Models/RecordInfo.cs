using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace RepositorySQLite.Models
{
    [Table("RecordInfo")]
    public class RecordInfo
    {
        [Key()]
        public long Id { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 记录类型
        /// </summary>
        public string RecordType { get; set; }
        /// <summary>
        /// 记录名称
        /// </summary>
        public string RecordName { get; set; }
        /// <summary>
        /// 视频路径
        /// </summary>
        public string VedioPath { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 源语种
        /// </summary>
        public string FromLanguage { get; set; }
        /// <summary>
        /// 目标语种
        /// </summary>
        public string ToLanguage { get; set; }
        /// <summary>
        /// 服务类型
        /// </summary>
        public string ServiceType { get; set; }
        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string Extend1 { get; set; }
        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string Extend2 { get; set; }
        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string Extend3 { get; set; }
        /// <summary>
        /// 扩展字段4
        /// </summary>
        public string Extend4 { get; set; }
        /// <summary>
        /// 扩展字段5
        /// </summary>
        public string Extend5 { get; set; }
    }
}
