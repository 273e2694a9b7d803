/*
 * Buckets tt_zenlalin_packet_on rows by a time key and counts them. Select fields that build the
 * key and count are passed through DaoParams to DaoDBHelper.GetLimitData, grouped by tpkey.
 * GetPageData then rewrites each key as a full "yyyy-MM-dd HH:mm:ss" timestamp.
 * GetCountByCondition counts buckets, not records. The bucket size is shared state held in
 * m_strInterval and read at query time, so setInterval must be called before a query for a new
 * size to apply.
 */
using CalraNor.Common.Log;
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;


namespace TorviTro.Views.TableControls.ReportRorm.Dao
{
    /// <summary>
    /// Throughput report that counts tt_zenlalin_packet_on records per time bucket of m_strInterval
    /// minutes, or per calendar day when the interval is 1440.
    /// </summary>
    public class DaoThruputGeneral : DaoBase
    {
        /// <summary>
        /// tpkey is the alias for the bucket label and total is the alias for the count per bucket;
        /// the chart column methods return these aliases.
        /// </summary>
        public const string DATABASE_TABLE_NAME     = "tt_zenlalin_packet_on";
        public const string COLUMN_RECORD_DATE      = "recordDate";
        public const string COLUMN_DROPPED_TOTAL    = "total";
        public const string COLUMN_TPKEY_DATE       = "tpkey";

        private Hashtable    m_htFailTotalInfo = new Hashtable();
        /// <summary>
        /// Set to tpkey before each query that GetPageData and getStatisticCount build.
        /// </summary>
        private String m_strGroup = null;

        // 统计内容的间隔时间(1|3|5|10|15|20|30|45|60|1440)之一
        private String m_strInterval = "3";

        private static DaoThruputGeneral instance = null;
        /// <summary>
        /// Single shared instance, so the interval set through setInterval applies to every caller.
        /// </summary>
        public static DaoThruputGeneral Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoThruputGeneral();
                }
                return instance;
            }
        }

        public override String[] GetKeywordsColumn()
        {
            return null;
        }

        public override string[] GetOrderColumn()
        {
            return null;
        }

        public override PageDataBean GetPageData(int pageSize, int currentPage, int count, Dictionary<string, ParamBean> maps, String keywords, string[] ignoreKeys, string group = null, string having = null, bool isOrderDesc = false)
        {
            String fields = "";
            if (m_strInterval != "1440")
            {
                // The minute is floored to a multiple of the interval and left unpadded. With
                // interval 15 and minute 37, floor(37/15)*15 = 30 gives "HH:30:00". With interval
                // 3 and minute 05 the result is 3, giving "HH:3:00", which getFormatTimePageData
                // later normalises.
                fields = "concat(date_format(recordDate,'%Y-%m-%d %H:'),floor(date_format(recordDate,'%i')/" + m_strInterval + ")*" + m_strInterval + ",':00') as tpkey,count(barcode) as total";
            }
            else
            {
                // The interval "1440" switches to one key per calendar day. This form counts every
                // row with COUNT(*), while the minute form uses count(barcode), which skips rows
                // whose barcode is NULL.
                fields = "DATE_FORMAT(recordDate, '%Y-%m-%d') as tpkey, COUNT( * ) as total ";
            }

            m_strGroup = COLUMN_TPKEY_DATE;

            DaoParams param = new DaoParams();
            param.tableName = GetTableName();
            param.pageSize = pageSize;
            param.currentPage = currentPage;
            param.count = count;
            param.maps = maps;
            param.keywordColumns = GetKeywordsColumn();
            param.keywordValue = keywords;
            param.ignoreKeys = ignoreKeys;
            param.group = m_strGroup;
            param.having = having;
            param.isOrderDesc = isOrderDesc;
            param.fields = fields;

            // The result from GetLimitData is passed on for key formatting; if it is null, it is
            // returned as is.
            PageDataBean pageData = DaoDBHelper.GetLimitData(param);
            return getFormatTimePageData(pageData);
        }

        private PageDataBean getFormatTimePageData(PageDataBean pageData)
        {
            PageDataBean rePageDataBean = pageData;
            //处理修改时间显示内容
            if (pageData == null || pageData.QueryDataTable == null || pageData.QueryDataTable.Rows.Count == 0)
            {
                // Null, table-less or empty results are returned unchanged.
                return pageData;
            }
            // If a key fails to parse, the loop stops there, the exception is swallowed, and the
            // bean is returned with only the rows before it converted.
            try
            {
                DataTable dataDataTableBean = pageData.QueryDataTable;
                // The loaded column is as wide as the SQL's text (10 for a day key); lift that cap.
                dataDataTableBean.Columns[COLUMN_TPKEY_DATE].MaxLength = -1;
                // Each key is rewritten in place. A day key gains " 00:00:00", growing from 10 to
                // 19 characters, which is why the length cap is lifted first.
                foreach (DataRow row in dataDataTableBean.Rows)
                {
                    String mapTimeValue = row[COLUMN_TPKEY_DATE] as String;
                    mapTimeValue = Convert.ToDateTime(mapTimeValue).ToString("yyyy-MM-dd HH:mm:ss");
                    row[COLUMN_TPKEY_DATE] = mapTimeValue;
                }

                rePageDataBean.QueryDataTable = dataDataTableBean;
            }
            catch (Exception ee)
            {
            }

            return rePageDataBean;
        }

        /// <summary>
        /// Asks for page 1 with a page size of 1 and returns the total of the first row returned.
        /// It returns 0 when the bean or table is null, and also when any exception is caught, for
        /// example an empty table making Rows[0] throw.
        /// </summary>
        private int getStatisticCount(int pageSize, int currentPage, int count, Dictionary<string, ParamBean> maps, String keyword, string[] ignoreKeys)
        {
            int actualCount = 0;
            try
            {
                String fields = "";
                if (m_strInterval != "1440")
                {
                    fields = "concat(date_format(recordDate,'%Y-%m-%d %H:'),floor(date_format(recordDate,'%i')/" + m_strInterval + ")*" + m_strInterval + ",':00') as tpkey,count(barcode) as total";
                }
                else
                {
                    fields = "DATE_FORMAT(recordDate, '%Y-%m-%d') as tpkey, COUNT( * ) as total ";
                }

                m_strGroup = COLUMN_TPKEY_DATE;

                DaoParams param = new DaoParams();
                param.tableName = GetTableName();
                param.pageSize = 1;
                param.currentPage = 1;
                param.count = count;
                param.maps = maps;
                param.keywordColumns = GetKeywordsColumn();
                param.keywordValue = keyword;
                param.ignoreKeys = ignoreKeys;
                param.group = m_strGroup;
                param.fields = fields;

                PageDataBean pageDataBean = DaoDBHelper.GetLimitData(param);

                if (pageDataBean == null)
                {
                    return actualCount;
                }

                DataTable table = pageDataBean.QueryDataTable;
                if (table == null)
                {
                    return actualCount;
                }
                actualCount = Convert.ToInt32(table.Rows[0][COLUMN_DROPPED_TOTAL]);

            }
            catch (Exception ex)
            {
            }

            return actualCount;
        }

        /// <summary>
        /// Counts buckets as the number of rows in the grouped result, requested with pageSize 0,
        /// currentPage 1 and count 1. The condition argument is not read, and the method returns 0
        /// when the bean or table is null.
        /// </summary>
        public override int GetCountByCondition(Dictionary<string, ParamBean> maps, String keyword, String condition, string[] ignoreKeys)
        {
            String fields = "";
            if (m_strInterval != "1440")
            {
                fields = "concat(date_format(recordDate,'%Y-%m-%d %H:'),floor(date_format(recordDate,'%i')/" + m_strInterval + ")*" + m_strInterval + ",':00') as tpkey,count(barcode) as total";
            }
            else
            {
                fields = "DATE_FORMAT(recordDate, '%Y-%m-%d') as tpkey, COUNT(* ) as total  ";
            }

            String group = COLUMN_TPKEY_DATE;

            DaoParams param = new DaoParams();
            param.tableName = GetTableName();
            param.pageSize = 0;
            param.currentPage = 1;
            param.count = 1;
            param.maps = maps;
            param.keywordColumns = GetKeywordsColumn();
            param.keywordValue = keyword;
            param.ignoreKeys = ignoreKeys;
            param.group = group;
            param.fields = fields;

            PageDataBean pageDataBean = DaoDBHelper.GetLimitData(param);
            int count = 0;
            if (pageDataBean == null)
            {
                return count;
            }

            DataTable table = pageDataBean.QueryDataTable;
            if (table == null)
            {
                return count;
            }
            count = table.Rows.Count;
            return count;
        }

        public override String GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        public override String[] GetDateColumn()
        {
            return new string[] { COLUMN_RECORD_DATE };
        }

        /// <summary>
        /// Text that is not an integer leaves the previous interval in place. Parsed input is
        /// stored as the integer's own text, so " 015" becomes "15" and only an optional minus sign
        /// and digits are ever joined into the SQL. "1440" selects the daily form, and any other
        /// number is used as the minute divisor.
        /// </summary>
        public void setInterval(String strInterval)
        {
            int parsedInterval;
            if (int.TryParse(strInterval, out parsedInterval))
            {
                m_strInterval = parsedInterval.ToString();
            }
        }

        /// <summary>
        /// Returns m_strTotalStatic whatever the arguments are; it starts as an empty string.
        /// </summary>
        public override string GetStatisticsData(Dictionary<string, ParamBean> maps, string keywords)
        {
            return m_strTotalStatic;
        }

        private String m_strTotalStatic = "";

        //图表的x轴值
        public override String[] GetChartXColumn()
        {
            return new string[] { COLUMN_TPKEY_DATE };
        }

        /// <summary>
        /// The per-bucket count is plotted on the Y axis.
        /// </summary>
        public override String[] GetChartYColumn()
        {
            return new string[] { COLUMN_DROPPED_TOTAL };
        }
    }
}
