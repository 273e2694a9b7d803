using CalraNor.Database.Bean;
using System;
using System.Collections.Generic;

namespace CalraNor.Database.Dao
{
    /// <summary>
    /// Plain mutable holder of query settings with no constructor or checks, so every unset member
    /// keeps its type default: null for the name, condition, group, fields, having, keyword value,
    /// map and arrays, 0 for pageSize, currentPage and count, and false for isOrderDesc and isMore.
    /// Any code reading it has to accept those defaults.
    /// </summary>
    public class DaoParams
    {
        /// <summary>
        /// 表名
        /// </summary>
        public String tableName { get; set; }
        /// <summary>
        /// 添加条件
        /// </summary>
        public Dictionary<String, ParamBean> maps { get; set; }
        /// <summary>
        /// 添加参数
        /// </summary>
        public String condition { get; set; }
        /// <summary>
        /// 分组字段
        /// </summary>
        public String group { get; set; }
        /// <summary>
        /// 排序列名
        /// </summary>
        public String[] orderColumns { get; set; }
        /// <summary>
        /// 返回字段
        /// </summary>
        public String fields { get; set; }
        /// <summary>
        /// 跟group配合字段
        /// </summary>
        public String having { get; set; }
        /// <summary>
        /// 忽略的key
        /// </summary>
        public String[] ignoreKeys { get; set; }
        /// <summary>
        /// orderColumns排序
        /// </summary>
        public bool isOrderDesc { get; set; }
        /// <summary>
        /// 分页时的每页个数
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// 分页时的开始页
        /// </summary> 
        public int currentPage { get; set; }
        /// <summary>
        /// 总个数
        /// </summary> 
        public int count { get; set; }
        /// <summary>
        /// 关键字字段
        /// </summary>
        public String[] keywordColumns { get; set; }
        /// <summary>
        /// 关键字值
        /// </summary>
        public String keywordValue { get; set; }
        /// <summary>
        /// 多表情况下，是否主表模式
        /// </summary>
        public bool isMore { get; set; }
    }
}
