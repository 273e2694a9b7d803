/*
 * Builds a scanned-item summary for a date range: one row per platform with its total and its
 * split by slotsFlag, followed by a 合计 row from WITH ROLLUP. GetPageData and GetCountByCondition
 * read the same recordDate range, today's fallback and optional platId filter from the condition
 * map, so the count equals the number of rows GetPageData returns. The column alias fields feed
 * both the SQL and the chart column lists.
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
    /// DaoScanInfo
    /// </summary>
    public class DaoScanInfo : DaoBase
    {
        public const string DATABASE_TABLE_NAME = "tt_zenlalin_scanned_info";

        /// <summary>
        /// 条码
        /// </summary>
        public const string COLUMN_BARCODE = "barcode";

        /// <summary>
        /// 平台ID
        /// </summary>
        public const string COLUMN_PLAT_ID = "platId";

        /// <summary>
        /// 记录日期
        /// </summary>
        public const string COLUMN_RECORD_DATE = "recordDate";

        /// <summary>
        /// 总数
        /// </summary>
        public const string COLUMN_TOTAL = "总计";

        /// <summary>
        /// These two aliases are static fields, not constants, and they are read each time the SQL
        /// and chart lists are built. Assigning a new name therefore changes both the query alias
        /// and the chart X column.
        /// </summary>
        public static string COLUMN_SLOTFLAG_0 = "有信息件";
        
        public static string COLUMN_SLOTFLAG_1 = "无信息件";

        public const string COLUMN_SLOTFLAG = "slotsFlag";
        /// <summary>
        /// instance
        /// </summary>
        private static DaoScanInfo instance = null;

        /// <summary>
        /// instance
        /// </summary>
        public static DaoScanInfo Instance
        {
            // Creates the shared instance on the first read and reuses it afterwards.
            get
            {
                if (instance == null)
                {

                    instance = new DaoScanInfo();
                }
                return instance;
            }
        }
        private Dictionary<string, int> totalMap = new Dictionary<string, int>();

        /// <summary>
        /// Doubles backslashes and single quotes, so a platId of a'b is written as 'a''b'.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// The page bean is sized by the table's row count: records on two platforms give three
        /// rows, the last one being 合计.
        /// </summary>
        public override PageDataBean GetPageData(int pageSize, int currentPage, int count, Dictionary<string, ParamBean> maps, string keywords, string[] ignoreKeys, string group = null, string having = null, bool isOrderDesc = false)
        {
            string start = null;
            string end = null;
            if (maps != null)
            {
                // A non-null maps must hold recordDate with a DateBean value, or the indexer or
                // the cast throws.
                ParamBean paramBean = maps[COLUMN_RECORD_DATE];//字典类型中取出Key为COLUMN_RECORD_DATE的值
                DateBean dateConditionBean = (DateBean)paramBean.Value;
                start = dateConditionBean.BeginDate;//取得开始时间
                end = dateConditionBean.EndDate;//取得结束时间

            }
            // A missing bound on either side replaces both with today's 00:00:00 to 23:59:59.
            if (start == null || end == null)
            {
                var OneDay = DateTime.Now.ToString("yyyy-MM-dd");
                start = OneDay + " 00:00:00";
                end = OneDay + " 23:59:59";
            }
            // Both bounds are inclusive. Platform 0 rows are left out.
            string sqlWhere = " where recordDate >=  '" + EscapeSql(start) + "' AND " + COLUMN_RECORD_DATE + " <= '" + EscapeSql(end) + "' AND platId <> '0' ";

            if (maps != null)
            {
                if (maps.ContainsKey(COLUMN_PLAT_ID))
                {
                    string plat_id = maps[COLUMN_PLAT_ID].Value.ToString();

                    sqlWhere += " AND  "+ COLUMN_PLAT_ID + " =  '"+ EscapeSql(plat_id) + "' ";
                }
            }
            // slotsFlag 0 counts toward 有信息件 and 1 toward 无信息件, while any other flag counts only
            // in 总计: 10 rows with 0, 3 with 1 and 1 with 2 give 14, 10 and 3. count(platId) counts
            // every row, since NULL platIds fail platId <> '0'.
            string sqlFields = "  IFNULL(platId, '合计') AS platId, count(" + COLUMN_PLAT_ID + ") as " + COLUMN_TOTAL +
            ",sum(case when " + COLUMN_SLOTFLAG + " =0 then 1 else 0 end) as " + COLUMN_SLOTFLAG_0 +
            ",sum(case when " + COLUMN_SLOTFLAG + " = 1  then 1 else 0 end) as " + COLUMN_SLOTFLAG_1;

            // Relies on the WHERE text's trailing space. The NULL platId of the ROLLUP row becomes
            // 合计 through IFNULL.
            string sqlGroup = "GROUP BY platId WITH ROLLUP ";

            string sql = "SELECT " + sqlFields + " FROM " + DATABASE_TABLE_NAME+ sqlWhere+ sqlGroup;

            // A null table from QueryBySql yields null.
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

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        /// <summary>
        /// Counts the grouped rows including the rollup row, so two platforms give 3.
        /// </summary>
        public override int GetCountByCondition(Dictionary<string, ParamBean> maps, string keywords, string condition, string[] ignoreKeys)
        {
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

            // Closes the derived table opened in sql below; the two strings form valid SQL only
            // together.
            string sqlGroup = " GROUP BY platId WITH ROLLUP ) AS packetOnCount";

            string sql = "SELECT count(1) FROM  ( SELECT count(1) FROM " + DATABASE_TABLE_NAME + sqlWhere + sqlGroup;
            return DaoDBHelper.QueryByScalar(sql);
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
        /// X lists the total and the two flag columns of GetPageData's result, and GetChartYColumn
        /// names none.
        /// </summary>
        public override String[] GetChartXColumn()
        {
            return new String[] { COLUMN_TOTAL, COLUMN_SLOTFLAG_1, COLUMN_SLOTFLAG_0 };
        }

        public override String[] GetChartYColumn()
        {
            return new String[] { };
        }
    }
}
