/*
 * Builds a per-day report of the busiest hour's packet-on count over a date range, and supplies
 * the table, date and chart metadata through the DaoBase overrides. GetPageData reads the
 * recordDate range from the condition map, falls back to today when a bound is missing, and runs
 * one nested grouped query whose table it wraps in a PageDataBean sized by the row count.
 * GetCountByCondition takes the same range and fallback but counts platform groups. Each date or
 * platId value goes through EscapeSql before it is placed in SQL text.
 */
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TorviTro.Views.TableControls.ReportRorm.Dao
{
    public class DaoMaxPackOnByDay : DaoBase
    {
        public const string DATABASE_TABLE_NAME = "tt_zenlalin_packet_on";

        /// <summary>
        /// 条码
        /// </summary>
        public const string COLUMN_BARCODE = "barcode";

        /// <summary>
        /// 平台ID
        /// </summary>
        public const string COLUMN_PLAT_ID = "platId";

        /// <summary>
        /// 扫描平台类型
        /// </summary>
        public const string COLUMN_PLAT_MODE = "platMode";

        /// <summary>
        /// 装车编号
        /// </summary> 
        public const string COLUMN_CAR_ID = "carId";

        /// <summary>
        /// 记录日期
        /// </summary>
        public const string COLUMN_RECORD_DATE = "recordDate";

        /// <summary>
        /// 总数
        /// </summary>
        public const string COLUMN_TOTAL = "num";

        /// <summary>
        /// Alias of the day column in GetPageData's outer query ("as date") and the chart's X
        /// column, so the two must stay equal.
        /// </summary>
        public const string COLUMN_TIME_MONTH = "date";
        /// <summary>
        /// instance
        /// </summary>
        private static DaoMaxPackOnByDay instance = null;

        /// <summary>
        /// instance
        /// </summary>
        public static DaoMaxPackOnByDay Instance
        {
            // Creates the shared instance on the first read; every later read returns that same
            // object.
            get
            {
                if (instance == null)
                {

                    instance = new DaoMaxPackOnByDay();
                }
                return instance;
            }
        }
        private Dictionary<string, int> totalMap = new Dictionary<string, int>();

        /// <summary>
        /// Doubles each backslash and single quote so the value stays inside its quoted SQL
        /// literal: "a'b" becomes "a''b" and "a\b" becomes "a\\b". Null stays null, which C#
        /// concatenation inserts as nothing, leaving ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns one row per day that has records in the range, with columns date and num; a day
        /// without records gets no row. The page bean's total is that row count, so a seven-day
        /// range with records every day gives 7.
        /// </summary>
        public override PageDataBean GetPageData(int pageSize, int currentPage, int count, Dictionary<string, ParamBean> maps, string keywords, string[] ignoreKeys, string group = null, string having = null, bool isOrderDesc = false)
        {
            string startTime = null;
            String endTime = null;
            string year_month = null;
            if (maps != null)
            {
                // A non-null maps must hold a recordDate entry whose Value is a DateBean: a
                // missing key throws KeyNotFoundException and another value type throws
                // InvalidCastException.
                ParamBean paramBean = maps[COLUMN_RECORD_DATE];//字典类型中取出Key为COLUMN_RECORD_DATE的值
                DateBean dateConditionBean = (DateBean)paramBean.Value;

                startTime = dateConditionBean.BeginDate;//取得开始时间
                // BeginDate is expected as "yyyy-MM-dd HH:mm:ss". A value whose first
                // space-separated part has fewer than two '-' parts throws here; a bean without a
                // begin date falls back to today below.
                if (startTime != null)
                {
                    string[] startTimeArr = startTime.Split(' ');
                    string startDate = startTimeArr[0];
                    string[] startDateArr = startDate.Split('-');
                    string year = startDateArr[0];
                    string month = startDateArr[1];
                    year_month = year + month;//生成年月group
                }
                endTime = dateConditionBean.EndDate;//取得结束时间

            }

            // With no period, the range is today, as in GetCountByCondition.
            if (startTime == null || endTime == null)
            {
                // A missing bound on either side replaces both, so a begin date given without an
                // end date is dropped and the range becomes today 00:00:00 to 23:59:59.
                year_month = DateTime.Now.ToString("yyyy-MM");
                var OneDay = DateTime.Now.ToString("yyyy-MM-dd");
                startTime = OneDay + " 00:00:00";
                endTime = OneDay + " 23:59:59";
            }

            // LEFT(recordDate, 13) keeps "yyyy-MM-dd HH", so the inner query counts records per
            // hour. LEFT(time, 10) keeps "yyyy-MM-dd", so the outer MAX keeps that day's top hour.
            // If a day has 40 records at 9 and 55 at 10, its row gets num = 55. Both bounds are
            // inclusive.
            string sql = "  SELECT LEFT(time, 10) as date  , MAX(total) as num  FROM (SELECT LEFT(recordDate, 13) as time, COUNT(*) as total FROM  " + DATABASE_TABLE_NAME + "  WHERE " + COLUMN_RECORD_DATE + ">= '" + EscapeSql(startTime) + "' AND " + COLUMN_RECORD_DATE + "<='" + EscapeSql(endTime) + "' GROUP BY LEFT(recordDate, 13)  )AS packOn   GROUP BY LEFT(time, 10);";

            DataTable tableQuery =  DaoDBHelper.QueryBySql(sql);
            if(tableQuery == null)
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
            // Counts platform groups, not days: with records on platforms 1, 2 and 3 the inner
            // GROUP BY platId WITH ROLLUP query returns four rows (three platforms plus the rollup
            // total), so the result is 4. Unlike GetPageData, it also drops rows whose platId is
            // '0'.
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
                // A platId entry limits the inner query to that platform, so the result is 2 when
                // it has records: its own row plus the rollup row.
                if (maps.ContainsKey(COLUMN_PLAT_ID))
                {
                    string plat_id = maps[COLUMN_PLAT_ID].Value.ToString();

                    sqlWhere += " AND  "+ COLUMN_PLAT_ID + " =  '"+ EscapeSql(plat_id) + "' ";
                }
            }

                // The closing parenthesis and alias finish the derived table that sql opens on the
                // next line; the two strings form valid SQL only together.
                string sqlGroup = " GROUP BY platId WITH ROLLUP ) AS packetOnCount";

                string sql = "SELECT count(1) FROM  ( SELECT count(1) FROM " + DATABASE_TABLE_NAME+ sqlWhere+ sqlGroup;

            return DaoDBHelper.QueryByScalar(sql);
        }

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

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
        /// The chart plots the date alias of GetPageData's outer query on X against the num alias
        /// from GetChartYColumn.
        /// </summary>
        public override String[] GetChartXColumn()
        {
            return new String[] { COLUMN_TIME_MONTH };
        }

        public override String[] GetChartYColumn()
        {
            return new String[] { COLUMN_TOTAL };
        }
    }
}
