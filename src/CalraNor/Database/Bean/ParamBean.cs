/*
 * Wraps one column value for the database helpers. It is tagged with a type code that says how the
 * value is treated (string or number, array, date, or TYPE_LIST) and with an optional table
 * prefix. The one-argument constructor sets the type to TYPE_STRING.
 */
using System;

namespace CalraNor.Database.Bean
{
    /// <summary>
    /// 数据库方法的参数类型类
    /// </summary>
    public class ParamBean
    {
        ///字段类型为字符串或数值
        public const int TYPE_STRING = 0;

        ///字段类型为数组
        public const int TYPE_ARRAY = 1;

        ///字段类型为日期
        public const int TYPE_DATE = 2;

        public const int TYPE_LIST = 3;

        ///副表
        public const string DEPUTY = "deputy";

        ///主表
        public const string MASTER = "master";

        ///值，完整类型已经合成
        private object value;

        ///类型
        private int type = TYPE_STRING;

        ///列名或字段集合的前缀，如主表别名 master.userId，初始未合成
        private string prefix;

        public object Value
        {
            get => value;
            set => this.value = value;
        }

        public int Type
        {
            get => type;
            set => type = value;
        }

        /// <summary>
        /// DaoBase.getKey keeps master and deputy as they are when it builds qualified column
        /// names; any other non-empty prefix is replaced by master.
        /// </summary>
        public string Prefix
        {
            get => prefix;
            set => prefix = value;
        }

        public ParamBean(object value)
        {
            this.value = value;
            type = TYPE_STRING;
        }

        public ParamBean(object value, int type)
        {
            this.value = value;
            this.type = type;
        }

        public ParamBean(object value, int type, string prefix)
        {
            this.value = value;
            this.type = type;
            this.prefix = prefix;
        }
    }
}
