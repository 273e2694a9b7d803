/*
 * GetPageData returns one row per day of the chosen period, and GetCountByCondition returns a row
 * count taken from a rolled-up per-platform grouping. Both read the period from the recordDate
 * entry of the parameter map and fall back to the current day when either bound is missing. Each
 * value spliced into SQL passes through EscapeSql first. The chart overrides name the aliases that
 * the day query produces, so its date and num columns feed the chart axes.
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
    /// Daily loading report over tt_zenlalin_packet_on. Rows are grouped per calendar day of
    /// recordDate, and one slot-count query supplies the total.
    /// </summary>
    public class DaoPackOnByMonth : DaoBase
    {
        public const string DATABASE_TABLE_NAME = "tt_zenlalin_packet_on";

        /** 条码 */
        public const string COLUMN_BARCODE = "barcode";

        /** 格口号 */
        public const string COLUMN_PLAT_ID = "platId";

        /** 月台分拣模式 */
        public const string COLUMN_PLAT_MODE = "platMode";

        /** 车牌 */
        public const string COLUMN_CAR_ID = "carId";

        /** 时间 */
        public const string COLUMN_RECORD_DATE = "recordDate";

        /** 总量 */
        public const string COLUMN_TOTAL = "num";

        /** 时间 */
        public const string COLUMN_TIME_MONTH = "date";

        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        private static DaoPackOnByMonth instance;
        public static DaoPackOnByMonth Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoPackOnByMonth();
                }
                return DaoPackOnByMonth.instance;
            }
        }

        private Dictionary<String, int> totalMap = new Dictionary<string, int>();

        /// <summary>
        /// Doubles each backslash and then each single quote before a value goes inside a quoted
        /// SQL literal, so O'Neil becomes O''Neil and a\b becomes a\\b; null passes through as
        /// null, which string concatenation then renders as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Runs one day-grouped query for the period and wraps the whole result table in a page
        /// bean whose total is the number of day rows; it returns null when the query yields no
        /// table.
        /// </summary>
        public override PageDataBean GetPageData(int pageSize, int currentPage, int count, Dictionary<string, ParamBean> maps, string keywords, string[] ignoreKeys, string group = null, string having = null, bool isOrderDesc = false)
        {

            string beginDateTime = null;
            string endDateTime = null;
            string limitMonth = null;

            if (maps != null)
            {
                // When a map is passed, it must hold a recordDate entry whose value is a DateBean;
                // the dictionary indexer throws for a missing key, and the cast throws for any
                // other type.
                ParamBean paramBean = maps[COLUMN_RECORD_DATE];
                DateBean dateBean = (DateBean)paramBean.Value; // 开始时间
                beginDateTime = dateBean.BeginDate;
                // A bean without a begin date falls back to today below.
                if (beginDateTime != null)
                {
                    string[] beginDateTimeArray = beginDateTime.Split(' ');
                    string yearAndMonth = beginDateTimeArray[0];
                    string[] beginDateArray = yearAndMonth.Split('-');
                    string year = beginDateArray[0];
                    string month = beginDateArray[1];
                    limitMonth = year + month;
                }
                endDateTime = dateBean.EndDate;
            }


            // With no period, the range is today, as in GetCountByCondition.
            if(beginDateTime == null || endDateTime == null)
            {
                // A null in either bound replaces both, so a begin date given without an end date
                // is discarded as well.
                limitMonth = DateTime.Now.ToString("yyyy-MM");
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                beginDateTime = today + " 00:00:00";
                endDateTime = today + " 23:59:59";
            }

            // LEFT(recordDate, 10) keeps the first ten characters, the yyyy-MM-dd day part, so
            // rows group per calendar day; the aliases date and num match COLUMN_TIME_MONTH and
            // COLUMN_TOTAL.
            string sql = "  SELECT LEFT(recordDate, 10) as date, COUNT(* ) as num FROM  " + DATABASE_TABLE_NAME + " ";
            sql += " WHERE recordDate>= '"+ EscapeSql(beginDateTime) + "' AND recordDate<='"+ EscapeSql(endDateTime) + "'" + " ";
            sql += "GROUP BY LEFT(recordDate, 10)";

           
            DataTable dataTable = DaoDBHelper.QueryBySql(sql);
            if (dataTable == null) return null;
            PageDataBean pageDataBean = new PageDataBean(dataTable.Rows.Count, pageSize);
            pageDataBean.QueryDataTable = dataTable;
            if (pageDataBean == null) return null;
            return pageDataBean;
        }

        public override int GetCountByCondition(Dictionary<string, ParamBean> maps, string keyword, string condition, string[] ignoreKeys)
        {
            string beginDateTime = null;
            string endDateTime = null;
            if (maps != null)
            {
                ParamBean paramBean = maps[COLUMN_RECORD_DATE];
                DateBean dateBean = (DateBean)paramBean.Value; // 开始时间
                beginDateTime = dateBean.BeginDate;
                endDateTime = dateBean.EndDate;
            }


            // With no period, the count covers today from 00:00:00 to 23:59:59. Both bounds are
            // inclusive, so records at exactly those times count.
            if (beginDateTime == null || endDateTime == null)
            {
                string today = DateTime.Now.ToString("yyyy-MM-dd");

                beginDateTime = today + " 00:00:00";
                endDateTime = today + " 23:59:59";
            }

            // Rows whose platId is '0' are left out of the count.
            string where = " where recordDate >=  '" + EscapeSql(beginDateTime) + "' AND recordDate <= '" + EscapeSql(endDateTime) + "' AND platId <> '0' ";

            if (maps != null)
            {
                if (maps.ContainsKey(COLUMN_PLAT_ID))
                {
                    // The platId entry's Value must be non-null, because ToString is called on it
                    // directly.
                    string platId = maps[COLUMN_PLAT_ID].Value.ToString();
                    where += " AND " + " " + COLUMN_PLAT_ID + " = " + " '" + EscapeSql(platId) + "' ";
                }
            }
            // WITH ROLLUP adds one summary row after the per-platId rows, and the derived table
            // needs the alias packetOnCount.
            string rollupStr = " GROUP BY platId WITH ROLLUP ) AS packetOnCount";


            // The outer count counts grouped rows, not records: three platIds give three group
            // rows plus one rollup row, so 4; with a matching platId filter, one group row plus
            // the rollup row gives 2.
            string sql = "SELECT count(1) FROM " + " ( SELECT count(1) FROM " +  DATABASE_TABLE_NAME + where  +  rollupStr;

            return DaoDBHelper.QueryByScalar(sql);
        }

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        public override string[] GetDateColumn()
        {
            return new String[] { COLUMN_RECORD_DATE };
        }

        public override string[] GetKeywordsColumn()
        {
            return null;
        }

        public override string[] GetOrderColumn()
        {
            return null;
        }
        public override string[] GetChartXColumn()
        {
            return new String[] { COLUMN_TIME_MONTH };
        }
        public override string[] GetChartYColumn()
        {
            return new String[] { COLUMN_TOTAL };
        }
    }
}
