using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace RepositorySQLite.Models
{
    [Table("RecordDetail")]
    public class RecordDetail
    {
        [Key()]
        public long Id { get; set; }
        /// <summary>
        /// 记录Id
        /// </summary>
        public long RecordId { get; set; }
        /// <summary>
        /// 识别结果
        /// </summary>
        public string Original { get; set; }
        /// <summary>
        /// 翻译结果
        /// </summary>
        public string Translation { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }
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

        public override string ToString()
        {
            return $"id:{Id},recordId:{RecordId},original:{Original},translation:{Translation},createTime:{CreateTime},beginTime:{BeginTime},endTime:{EndTime}";
        }
    }
}
