/*
 * Builds an hourly packet-on report for a date range: one row per platform with a count for each
 * hour of the day and a total, followed by a grand-total row. GetPageData reads the recordDate
 * range and an optional platId from the condition map, falls back to today, and runs a single
 * query grouped by platform WITH ROLLUP. GetCountByCondition applies the same filter and counts
 * the rows that query yields. The hour column constants serve both as SQL aliases and as the
 * columns the chart reads, so renaming one changes both.
 */
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TorviTro.Views.TableControls.ReportRorm.Dao
{
    /// <summary>
    /// DaoPackOnInfoExtend
    /// </summary>
    public class DaoPackOnInfoExtend : DaoBase
    {
        public const string DATABASE_TABLE_NAME = "tt_zenlalin_packet_on";

        /// <summary>
        /// 平台ID
        /// </summary>
        public const string COLUMN_PLAT_ID = "platId";

        /// <summary>
        /// 记号
        /// </summary>
        public const string COLUMN_NUM = "efficiencyNum";

        /// <summary>
        /// 记录日期
        /// </summary>
        public const string COLUMN_RECORD_DATE = "recordDate";

        /// <summary>
        /// 总数
        /// </summary>
        public const string COLUMN_TOTAL = "总计";

        /// <summary>
        /// Each hour alias is used in GetPageData's SQL and again in GetChartXColumn, so a new name
        /// takes effect in the result table and the chart at once.
        /// </summary>
        public const string COLUMN_HOUR0 = "0点";
        public const string COLUMN_HOUR1 = "1点";
        public const string COLUMN_HOUR2 = "2点";
        public const string COLUMN_HOUR3 = "3点";
        public const string COLUMN_HOUR4 = "4点";
        public const string COLUMN_HOUR5 = "5点";
        public const string COLUMN_HOUR6 = "6点";
        public const string COLUMN_HOUR7 = "7点";
        public const string COLUMN_HOUR8 = "8点";
        public const string COLUMN_HOUR9 = "9点";
        public const string COLUMN_HOUR10 = "10点";
        public const string COLUMN_HOUR11 = "11点";
        public const string COLUMN_HOUR12 = "12点";
        public const string COLUMN_HOUR13 = "13点";
        public const string COLUMN_HOUR14 = "14点";
        public const string COLUMN_HOUR15 = "15点";
        public const string COLUMN_HOUR16 = "16点";
        public const string COLUMN_HOUR17 = "17点";
        public const string COLUMN_HOUR18 = "18点";
        public const string COLUMN_HOUR19 = "19点";
        public const string COLUMN_HOUR20 = "20点";
        public const string COLUMN_HOUR21 = "21点";
        public const string COLUMN_HOUR22 = "22点";
        public const string COLUMN_HOUR23 = "23点";
        /// <summary>
        /// instance
        /// </summary>
        private static DaoPackOnInfoExtend instance = null;

        /// <summary>
        /// instance
        /// </summary>
        public static DaoPackOnInfoExtend Instance
        {
            // Creates the shared instance on the first read; later reads return it.
            get
            {
                if (instance == null)
                {

                    instance = new DaoPackOnInfoExtend();
                }
                return instance;
            }
        }
        private Dictionary<string, int> totalMap = new Dictionary<string, int>();

        /// <summary>
        /// Doubles backslashes and single quotes, so "a'b" is written as 'a''b' inside the literal.
        /// Null gives null, which concatenates as nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns the platform-by-hour table: one row per platId with records in the range, then a
        /// last row labelled 合计 holding the column sums. The page bean is sized by the table's row
        /// count, so three platforms give 4.
        /// </summary>
        public override PageDataBean GetPageData(int pageSize, int currentPage, int count, Dictionary<string, ParamBean> maps, string keywords, string[] ignoreKeys, string group = null, string having = null, bool isOrderDesc = false)
        {
            string start = null;
            string end = null;
            if (maps != null)
            {
                // A non-null maps must contain recordDate with a DateBean value; otherwise the
                // indexer throws KeyNotFoundException or the cast throws InvalidCastException.
                ParamBean paramBean = maps[COLUMN_RECORD_DATE];//字典类型中取出Key为COLUMN_RECORD_DATE的值
                DateBean dateConditionBean = (DateBean)paramBean.Value;
                start = dateConditionBean.BeginDate;//取得开始时间
                end = dateConditionBean.EndDate;//取得结束时间

            }
            // If either bound is missing, both are replaced, so a lone begin date gives way to
            // today's full day.
            if (start == null || end == null)
            {
                var OneDay = DateTime.Now.ToString("yyyy-MM-dd");
                start = OneDay + " 00:00:00";
                end = OneDay + " 23:59:59";
            }
            // Both bounds are inclusive. Without dates, the range
            // falls on today's date. Platform 0 rows are left out.
            string sqlWhere = " where recordDate >=  '" + EscapeSql(start) + "' AND " + COLUMN_RECORD_DATE + " <= '" + EscapeSql(end) + "' AND platId <> '0' ";

            // An optional platId entry restricts the query to one platform. The result then has
            // that platform's row and a 合计 row with the same numbers.
            if (maps != null)
            {
                if (maps.ContainsKey(COLUMN_PLAT_ID))
                {
                    string plat_id = maps[COLUMN_PLAT_ID].Value.ToString();

                    sqlWhere += " AND  "+ COLUMN_PLAT_ID + " =  '"+ EscapeSql(plat_id) + "' ";
                }
            }

            // Each CASE adds 1 for rows whose recordDate falls in that hour, so a record at 14:05
            // counts once under 14点; MySQL compares the integer from HOUR() with the quoted digit
            // as a number. count(recordDate) equals the sum of the 24 hour columns, because the
            // range filter already drops NULL dates. IFNULL labels the rollup row 合计. That row has
            // the only NULL platId, because platId <> '0' yields NULL for NULL platIds and filters
            // them out.
            String sqlFields = " IFNULL(platId,'合计') AS platId, "+
                "sum((CASE HOUR(recordDate) WHEN '0'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR0 + "," +
                "sum((CASE HOUR(recordDate) WHEN '1'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR1 + "," +
                "sum((CASE HOUR(recordDate) WHEN '2'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR2 + "," +
                "sum((CASE HOUR(recordDate) WHEN '3'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR3 + "," +
                "sum((CASE HOUR(recordDate) WHEN '4'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR4 + "," +
                "sum((CASE HOUR(recordDate) WHEN '5'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR5 + "," +
                "sum((CASE HOUR(recordDate) WHEN '6'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR6 + "," +
                "sum((CASE HOUR(recordDate) WHEN '7'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR7 + "," +
                "sum((CASE HOUR(recordDate) WHEN '8'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR8 + "," +
                "sum((CASE HOUR(recordDate) WHEN '9'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR9 + "," +
                "sum((CASE HOUR(recordDate) WHEN '10'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR10 + "," +
                "sum((CASE HOUR(recordDate) WHEN '11'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR11 + "," +
                "sum((CASE HOUR(recordDate) WHEN '12'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR12 + "," +
                "sum((CASE HOUR(recordDate) WHEN '13'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR13 + "," +
                "sum((CASE HOUR(recordDate) WHEN '14'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR14 + "," +
                "sum((CASE HOUR(recordDate) WHEN '15'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR15 + "," +
                "sum((CASE HOUR(recordDate) WHEN '16'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR16 + "," +
                "sum((CASE HOUR(recordDate) WHEN '17'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR17 + "," +
                "sum((CASE HOUR(recordDate) WHEN '18'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR18 + "," +
                "sum((CASE HOUR(recordDate) WHEN '19'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR19 + "," +
                "sum((CASE HOUR(recordDate) WHEN '20'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR20 + "," +
                "sum((CASE HOUR(recordDate) WHEN '21'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR21 + "," +
                "sum((CASE HOUR(recordDate) WHEN '22'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR22 + "," +
                "sum((CASE HOUR(recordDate) WHEN '23'  THEN 1 ELSE 0  END)) AS " + COLUMN_HOUR23 + "," +
                " count(" + COLUMN_RECORD_DATE + ")  AS " + COLUMN_TOTAL + " ";

            // WITH ROLLUP appends one super-aggregate row with platId NULL after the per-platform
            // rows. This string has no leading space and relies on the WHERE text ending in one.
            string sqlGroup = "GROUP BY platId WITH ROLLUP ";

            string sql = "SELECT " + sqlFields + " FROM " + DATABASE_TABLE_NAME+ sqlWhere+ sqlGroup;

            // A null from QueryBySql is returned as null rather than as an empty page.
            DataTable tableQuery = DaoDBHelper.QueryBySql(sql);
            if (tableQuery == null)
            {
                return null;
            }

            PageDataBean pageDataBean = new PageDataBean(tableQuery.Rows.Count, pageSize);
            pageDataBean.QueryDataTable = tableQuery;
            if (pageDataBean == null)
                return null;
            return pageDataBean;
        }

        /// <summary>
        /// 获取符合查询条件的数据条数
        /// </summary>
        public override int GetCountByCondition(Dictionary<string, ParamBean> maps, string keyword, string condition, string[] ignoreKeys)
        {
            // Counts the rows of the same grouped query that GetPageData shows, that is, the
            // distinct platforms plus the rollup row; platforms 1, 2 and 5 give 4. The range
            // fallback and platId filter match GetPageData's, so both methods agree for one
            // condition map.
            string startTime = null;
            string endTime = null;
            if (maps != null)
            {
                ParamBean paramBean = maps[COLUMN_RECORD_DATE];//字典类型中取出Key为COLUMN_RECORD_DATE的值
                DateBean dateConditionBean = (DateBean)paramBean.Value;
                startTime = dateConditionBean.BeginDate;//取得开始时间
                endTime = dateConditionBean.EndDate;//取得结束时间

            }
            if (startTime == null || endTime == null)
            {
                var OneDay = DateTime.Now.ToString("yyyy-MM-dd");
                startTime = OneDay + " 00:00:00";
                endTime = OneDay + " 23:59:59";
            }
            string sqlWhere = " where recordDate >=  '" + EscapeSql(startTime) + "' AND " + COLUMN_RECORD_DATE + " <= '" + EscapeSql(endTime) + "' AND platId <> '0' ";



            if (maps != null)
            {
                if (maps.ContainsKey(COLUMN_PLAT_ID))
                {
                    string plat_id = maps[COLUMN_PLAT_ID].Value.ToString();

                    sqlWhere += " AND  " + COLUMN_PLAT_ID + " =  '" + EscapeSql(plat_id) + "' ";
                }
            }

            // The parenthesis and alias close the derived table opened in sql below, so the two
            // must change together.
            string sqlGroup = " GROUP BY platId WITH ROLLUP ) AS packetOnCount";

            string sql = "SELECT count(1) FROM  ( SELECT count(1) FROM " + DATABASE_TABLE_NAME + sqlWhere + sqlGroup;

            return DaoDBHelper.QueryByScalar(sql);
        }

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        /// <summary>
        /// recordDate is the only date column and the key both query methods read the range from.
        /// </summary>
        public override string[] GetDateColumn()
        {
            return new string[] { COLUMN_RECORD_DATE };
        }

        public override string[] GetKeywordsColumn()
        {
            return null;
        }

        public override string[] GetOrderColumn()
        {
            return null;
        }

        /// <summary>
        /// X columns are platId and the 24 hour aliases in order, matching the result table's
        /// column names, with the 总计 total returned as Y.
        /// </summary>
        public override String[] GetChartXColumn()
        {
            return new String[] { COLUMN_PLAT_ID,
                COLUMN_HOUR0,

                COLUMN_HOUR1,

                COLUMN_HOUR2,
                   COLUMN_HOUR3,
                   COLUMN_HOUR4,
                   COLUMN_HOUR5,
                   COLUMN_HOUR6,
                   COLUMN_HOUR7,
                   COLUMN_HOUR8,
                   COLUMN_HOUR9,
                   COLUMN_HOUR10,
                   COLUMN_HOUR11,
                   COLUMN_HOUR12,
                   COLUMN_HOUR13,
                   COLUMN_HOUR14,
                   COLUMN_HOUR15,
                   COLUMN_HOUR16,
                   COLUMN_HOUR17,
                   COLUMN_HOUR18,
                   COLUMN_HOUR19,
                   COLUMN_HOUR20,
                   COLUMN_HOUR21,
                   COLUMN_HOUR22,
                   COLUMN_HOUR23
            };
        }

        public override String[] GetChartYColumn()
        {
            return new String[] { COLUMN_TOTAL };
        }
    }
}
