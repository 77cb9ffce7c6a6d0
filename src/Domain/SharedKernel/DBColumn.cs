namespace Domain.SharedKernel
{
    /// <summary>
    /// 数据库表的一列
    /// </summary>
    public class DBColumn
    {
        /// <summary>
        /// 数据库文件名
        /// </summary>
        public string DBName { get; set; }
        /// <summary>
        /// 表名
        /// </summary>
        public string Table { get; set; }
        /// <summary>
        /// 列名
        /// </summary>
        public string Column { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// 默认值
        /// </summary>
        public object DefaultValue { get; set; }
    }
}
