/*
 * Builds a per-platform summary of the packet-off table for a date range, counting each platform's
 * records and splitting them by droppedErrorCode and destinationCode. GetPageData runs the grouped
 * query and hands back all of its rows in one PageDataBean. GetCountByCondition wraps the same
 * grouped query to count those rows. Both methods build the same date and platId filter and must
 * be kept in step. When no dates are given, the range falls back to the current day.
 */
using CalraNor.Database.Dao;
using System;
using CalraNor.Common;
using System.Collections.Generic;
using CalraNor.Database.Bean;

namespace TorviTro.Views.TableControls.ReportRorm.Dao
{
    //询码下车统计类
    public class DaoPackOffInfo : DaoBase
    {
        /// <summary>
        /// Column names in the table; the Chinese constants below are the result aliases, which
        /// GetChartXColumn reuses.
        /// </summary>
        public const String DATABASE_TABLE_NAME = "tt_zenlalin_packet_off";
        public const String COLUMN_BARCODE = "barcode";
        public const String COLUMN_PLAT_ID = "platId";
        public const String COLUMN_TRASH_CODE = "droppedErrorCode";
        public const String COLUMN_DESTINATION_CODE = "destinationCode";
        public const String COLUMN_RECORD_DATE = "recordDate";
        public const String COLUMN_TOTAL = "总计";
        public const String COLUMN_SPEED = "speed";
        public const String COLUMN_NORMAL_SORT = "正常分拣";
        public const String COLUMN_UNNORMAL_SORT = "异常口";
        public const String COLUMN_LOCKSLOT_OVERTIME = "锁格超时收容";
        public const String COLUMN_NOSLOT_TRASH = "无格口收容";
        public const String COLUMN_NOSORTPLAN = "无分拣方案";
        public const String COLUMN_NOVALID_CODE = "无有效三段码";
        public const String COLUMN_VIDEO_DROPPEDSLOT = "有效补码落格";
        public const String COLUMN_VIDEO_NOSORTPLAN = "有效补码无方案收容";
        public const String COLUMN_VIDEO_OVERTIME = "补码超时收容";
        public const String COLUMN_VIDEO_ERROR = "输入补码错误收容";
        public const String COLUMN_MAX_TURNNUMBER = "最大再循环2圈";

        /// <summary>
        /// Created lazily on the first read of Instance and shared from then on.
        /// </summary>
        private static DaoPackOffInfo instance;

        public static DaoPackOffInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoPackOffInfo();
                }
                return instance;
            }
        }

        /// <summary>
        /// 获取分页的数据
        /// </summary>
        /// <param name="pageSize">查询页数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="count">查询总数</param>
        /// <param name="maps">条件map</param>
        /// <param name="keyWord">关键字</param>
        /// <param name="ignoreKeys">要忽略的字段</param>
        /// <param name="group">统计条件</param>
        /// <param name="having"></param>
        /// <param name="isOrderDesc">是否反转</param>
        /// <returns></returns>
        public override PageDataBean GetPageData(int pageSize, int currentPage, int count, Dictionary<string, ParamBean> maps, string keywords, string[] ignoreKeys, string group = null, string having = null, bool isOrderDesc = false)
        {
            string fromDate = null;
            string toDate = null;
            var condition = "";
            var column = "";
            string groupColumn; //要group的列

            if (maps != null)
            {
                // When maps is non-null, it must hold a recordDate entry whose Value is a
                // DateBean, or the indexer or the cast throws.
                var dateBean = maps[COLUMN_RECORD_DATE];
                var beanValue = (DateBean)dateBean.Value;
                fromDate = beanValue.BeginDate;
                toDate = beanValue.EndDate;
            }

            // If either bound is missing, both are replaced by today's date formatted yyyy-MM-dd
            // and padded to 00:00:00 and 23:59:59, covering the whole day.
            if (fromDate == null || toDate == null)
            {
                var date = DateTime.Now.ToString("yyyy-MM-dd");
                fromDate = date + " 00:00:00";
                toDate = date + " 23:59:59";
            }

            // Both bounds are inclusive, so a record stamped exactly at fromDate or toDate counts.
            // platId <> '0' also drops rows whose platId is NULL, so the only NULL platId
            // left is the ROLLUP total row.
            condition = $" where {COLUMN_RECORD_DATE} >=  '{EscapeSql(fromDate)}' AND {COLUMN_RECORD_DATE} <= '{EscapeSql(toDate)}' AND platId <> '0' ";

            if (maps != null)
            {

                // An optional platId entry narrows the query to one platform; ROLLUP still adds
                // its total row, so two rows come back.
                if (maps.ContainsKey(COLUMN_PLAT_ID))
                {

                    String platId = maps[COLUMN_PLAT_ID].Value.ToString();
                    condition += $" AND  platId =  '{EscapeSql(platId)}' ";
                }
            }

            // Rows with code 1 or 2 count as abnormal and are split by destinationCode. For rows
            // with codes 0, 1 and 2 and destinations 5, 0 and 3, the counts are total 3, normal 1,
            // abnormal 2, lock-slot timeout 1 and no-slot 1. A NULL droppedErrorCode makes every
            // case false, so that row adds only to the total.
            column = $"  IFNULL({COLUMN_PLAT_ID}, '合计') AS {COLUMN_PLAT_ID}, count({COLUMN_PLAT_ID}) as {COLUMN_TOTAL}," +
            $"sum(case when {COLUMN_TRASH_CODE} != 1 and {COLUMN_TRASH_CODE} != 2 then 1 else 0 end) as {COLUMN_NORMAL_SORT}," +
            $"sum(case when {COLUMN_TRASH_CODE} = 1 or {COLUMN_TRASH_CODE} = 2 then 1 else 0 end) as {COLUMN_UNNORMAL_SORT}," +
            $"sum(case when({COLUMN_TRASH_CODE} = 1 or {COLUMN_TRASH_CODE} = 2)  AND {COLUMN_DESTINATION_CODE} != 0 then 1 else 0 end) as {COLUMN_LOCKSLOT_OVERTIME}," +
            $"sum(case when  {COLUMN_DESTINATION_CODE} = 0 and ({COLUMN_TRASH_CODE} = 1 or {COLUMN_TRASH_CODE} = 2 ) then 1 else 0 end) as {COLUMN_NOSLOT_TRASH}";


            // ROLLUP appends one more row with NULL platId that holds the grand totals; IFNULL
            // above labels it.
            groupColumn = $"GROUP BY {COLUMN_PLAT_ID} WITH ROLLUP ";

            var query = $"SELECT {column} FROM {DATABASE_TABLE_NAME}{condition}{groupColumn}";



            //查询当前页数据
            var table = DaoDBHelper.QueryBySql(query);
            if (table == null)
            {
                return null;
            }

            // The row count includes the ROLLUP total row.
            var pageDataBean = new PageDataBean(table.Rows.Count, pageSize);

            pageDataBean.QueryDataTable = table;

            if (pageDataBean == null)
            {
                return null;
            }
            return pageDataBean;
        }

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        public override int GetCountByCondition(Dictionary<string, ParamBean> maps, string keywords, string condition, string[] ignoreKeys)
        {
            string fromDate = null;
            string toDate = null;

            if (maps != null)
            {
                var dateBean = maps[COLUMN_RECORD_DATE];
                var beanValue = (DateBean)dateBean.Value;
                fromDate = beanValue.BeginDate;
                toDate = beanValue.EndDate;
            }

            if (fromDate == null || toDate == null)
            {
                var date = DateTime.Now.ToString("yyyy-MM-dd");
                fromDate = date + " 00:00:00";
                toDate = date + " 23:59:59";
            }


            condition = $" where {COLUMN_RECORD_DATE} >=  '{EscapeSql(fromDate)}' AND {COLUMN_RECORD_DATE} <= '{EscapeSql(toDate)}' AND platId <> '0' ";
            if (maps != null)
            {

                if (maps.ContainsKey(COLUMN_PLAT_ID))
                {

                    String platId = maps[COLUMN_PLAT_ID].Value.ToString();
                    condition += $" AND  platId =  '{EscapeSql(platId)}' ";
                }
            }



            // Counts the rows of the grouped subquery, which is one per platId plus the ROLLUP
            // row. Three platforms give 4, matching the row count GetPageData reports.
            var tail = " GROUP BY platId WITH ROLLUP ) AS packetOnCount";
            var query = $"SELECT count(1) FROM  ( SELECT count(1) FROM {DATABASE_TABLE_NAME}{condition}{tail}";
           
            return DaoDBHelper.QueryByScalar(query);
        }

        /// <summary>
        /// recordDate is also the key GetPageData and GetCountByCondition read the date range from.
        /// </summary>
        public override String[] GetDateColumn()
        {
            return new String[] { COLUMN_RECORD_DATE };
        }

        public override String[] GetKeywordsColumn()
        {
            return null;
        }

        public override String[] GetOrderColumn()
        {
            return null;
        }


        /// <summary>
        /// These must match the aliases in the SELECT built by GetPageData.
        /// </summary>
        public override String[] GetChartXColumn()
        {
            return new String[] { COLUMN_TOTAL, COLUMN_NORMAL_SORT, COLUMN_UNNORMAL_SORT, COLUMN_LOCKSLOT_OVERTIME, COLUMN_NOSLOT_TRASH };
        }

        public override String[] GetChartYColumn()
        {
            return new String[] { };
        }

        //转义SQL字符串字面量中的特殊字符
        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }


        private Dictionary<String, int> totalMap = new Dictionary<String, int>();

    }
}
