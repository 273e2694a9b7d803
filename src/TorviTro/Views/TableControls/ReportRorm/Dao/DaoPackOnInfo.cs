/*
 * Builds an hourly report from tt_efficiency_minute. For each platId it sums efficiencyNum into 24
 * hour columns and a total, and adds one grand-total row. GetPageData runs the aggregate SQL and
 * returns the whole result as one PageDataBean. GetCountByCondition applies the same date and
 * platId filter and counts the rows that query would return. Both methods fall back to today's
 * full day when no date range is given. The remaining overrides tell the shared table and chart
 * code which columns hold dates and which to plot.
 */
using CalraNor.Common.Log;
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace TorviTro.Views.TableControls.ReportRorm.Dao
{
    public class DaoPackOnInfo : DaoBase
    {
        public const string DATABASE_TABLE_NAME = "tt_efficiency_minute";
        public const string COLUMN_PLAT_ID = "platId";
        public const string COLUMN_NUM = "efficiencyNum";
        public const string COLUMN_RECORD_DATE = "recordDate";
        /// <summary>
        /// These column names are the aliases produced by the fields string in GetPageData, and
        /// GetChartXColumn and GetChartYColumn refer to them, so a rename must be made in both
        /// places.
        /// </summary>
        public const string COLUMN_TOTAL = "总计";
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

        private Dictionary<string, int> totalMap = new Dictionary<string, int>();

        private static DaoPackOnInfo instance = null;
        /// <summary>
        /// The single instance is created on the first read of this property.
        /// </summary>
        public static DaoPackOnInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoPackOnInfo();
                }
                return instance;
            }
        }

        /// <summary>
        /// Backslashes are doubled and single quotes are doubled so the value can sit inside a
        /// single-quoted SQL literal, for example a'b becomes a''b and c:\d becomes c:\\d; null is
        /// returned as null.
        /// </summary>
        private static String EscapeSqlValue(String value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Only maps is read to build the query. There is no LIMIT, so the result holds every
        /// platId row plus the rollup row whatever pageSize or currentPage is.
        /// </summary>
        public override PageDataBean GetPageData(int pageSize, int currentPage, int count, Dictionary<string, ParamBean> maps, string keywords, string[] ignoreKeys, string group = null, string having = null, bool isOrderDesc = false)
        {
            String beginDate = null;
            String endDate = null;
            if (maps != null)
            {
                // When maps is non-null it must contain a recordDate entry whose Value is a
                // DateBean; a missing key throws KeyNotFoundException.
                ParamBean recordDateRange = maps[COLUMN_RECORD_DATE];
                DateBean recordDates = (DateBean)recordDateRange.Value;
                beginDate = recordDates.BeginDate;
                endDate = recordDates.EndDate;
            }

            // If either bound is missing, both are replaced with today's date in local time,
            // running from 00:00:00 to 23:59:59.
            if (beginDate == null || endDate == null)
            {
                String now = DateTime.Now.ToString("yyyy-MM-dd");
                beginDate = now + " 00:00:00";
                endDate = now + " 23:59:59";
            }

            // Both bounds are inclusive. Rows with platId '0'
            // are always left out.
            String sqlDate = " where recordDate >=  '" + EscapeSqlValue(beginDate) + "' AND recordDate <= '" + EscapeSqlValue(endDate) + "' AND platId <> '0' ";

            if (maps != null)
            {
                // The platId filter is added only when the key is present, using the Value's
                // ToString text.
                if (maps.ContainsKey(DaoPackOnInfo.COLUMN_PLAT_ID))
                {
                    String platId = maps[DaoPackOnInfo.COLUMN_PLAT_ID].Value.ToString();
                    sqlDate = sqlDate + " AND  platId =  '" + EscapeSqlValue(platId) + "' ";
                }
            }


            // Each hour column adds efficiencyNum only for rows whose recordDate falls in that
            // hour and 0 for the others. Because the platId <> '0' test also drops NULL platIds,
            // the only NULL platId in the result is the rollup row, and IFNULL labels that row
            // '合计'.
            String fields = " IFNULL(platId,'合计') AS platId, sum((CASE HOUR(recordDate) WHEN '0'  THEN efficiencyNum ELSE 0  END)) AS 0点,sum((CASE HOUR(recordDate) WHEN '1'  THEN efficiencyNum ELSE 0  END)) AS 1点,sum((CASE HOUR(recordDate) WHEN '2'  THEN efficiencyNum ELSE 0  END)) AS 2点,sum((CASE HOUR(recordDate) WHEN '3'  THEN efficiencyNum ELSE 0  END)) AS 3点,sum((CASE HOUR(recordDate) WHEN '4'  THEN efficiencyNum ELSE 0  END)) AS 4点,sum((CASE HOUR(recordDate) WHEN '5'  THEN efficiencyNum ELSE 0  END)) AS 5点,sum((CASE HOUR(recordDate) WHEN '6'  THEN efficiencyNum ELSE 0  END)) AS 6点,sum((CASE HOUR(recordDate) WHEN '7'  THEN efficiencyNum ELSE 0  END)) AS 7点,sum((CASE HOUR(recordDate) WHEN '8'  THEN efficiencyNum ELSE 0  END)) AS 8点,sum((CASE HOUR(recordDate) WHEN '9'  THEN efficiencyNum ELSE 0  END)) AS 9点,sum((CASE HOUR(recordDate) WHEN '10'  THEN efficiencyNum ELSE 0  END)) AS 10点,sum((CASE HOUR(recordDate) WHEN '11'  THEN efficiencyNum ELSE 0  END)) AS 11点,sum((CASE HOUR(recordDate) WHEN '12'  THEN efficiencyNum ELSE 0  END)) AS 12点,sum((CASE HOUR(recordDate) WHEN '13'  THEN efficiencyNum ELSE 0  END)) AS 13点,sum((CASE HOUR(recordDate) WHEN '14'  THEN efficiencyNum ELSE 0  END)) AS 14点,sum((CASE HOUR(recordDate) WHEN '15'  THEN efficiencyNum ELSE 0  END)) AS 15点,sum((CASE HOUR(recordDate) WHEN '16'  THEN efficiencyNum ELSE 0  END)) AS 16点,sum((CASE HOUR(recordDate) WHEN '17'  THEN efficiencyNum ELSE 0  END)) AS 17点,sum((CASE HOUR(recordDate) WHEN '18'  THEN efficiencyNum ELSE 0  END)) AS 18点,sum((CASE HOUR(recordDate) WHEN '19'  THEN efficiencyNum ELSE 0  END)) AS 19点,sum((CASE HOUR(recordDate) WHEN '20'  THEN efficiencyNum ELSE 0  END)) AS 20点,sum((CASE HOUR(recordDate) WHEN '21'  THEN efficiencyNum ELSE 0  END)) AS 21点,sum((CASE HOUR(recordDate) WHEN '22'  THEN efficiencyNum ELSE 0  END)) AS 22点,sum((CASE HOUR(recordDate) WHEN '23'  THEN efficiencyNum ELSE 0  END)) AS 23点, SUM(efficiencyNum) AS 总计 ";

            // WITH ROLLUP adds one row that totals all groups, so two platIds give three rows.
            String sqlGroup = "GROUP BY platId WITH ROLLUP ";

            String sql = "SELECT " + fields + " FROM " + DATABASE_TABLE_NAME + sqlDate + sqlGroup;

            DataTable dataTable = DaoDBHelper.QueryBySql(sql);
            if (dataTable == null)
            { return null; }

            // The page bean is sized from the actual row count, rollup row included, and from the
            // caller's pageSize.
            PageDataBean pageData = new PageDataBean(dataTable.Rows.Count, pageSize);

            pageData.QueryDataTable = dataTable;
            if (pageData == null)
            { return null; }

            return pageData;
        }

        /// <summary>
        /// The inner query applies the same WHERE clause and GROUP BY ... WITH ROLLUP as
        /// GetPageData, and the outer query counts its rows. With two platIds in range the count is
        /// 3, which matches the row count of GetPageData.
        /// </summary>
        public override int GetCountByCondition(Dictionary<string, ParamBean> maps, String keyword, String condition, string[] ignoreKeys)
        {
            String beginDate = null;
            String endDate = null;
            if (maps != null)
            {
                ParamBean recordDateRange = maps[COLUMN_RECORD_DATE];
                DateBean recordDates = (DateBean)recordDateRange.Value;
                beginDate = recordDates.BeginDate;
                endDate = recordDates.EndDate;
            }

            if (beginDate == null || endDate == null)
            {
                String now = DateTime.Now.ToString("yyyy-MM-dd");
                beginDate = now + " 00:00:00";
                endDate = now + " 23:59:59";
            }

            String sqlDate = " where recordDate >=  '" + EscapeSqlValue(beginDate) + "' AND recordDate <= '" + EscapeSqlValue(endDate) + "' AND platId <> '0' ";

            if (maps != null)
            {
                if (maps.ContainsKey(DaoPackOnInfo.COLUMN_PLAT_ID))
                {
                    String platId = maps[DaoPackOnInfo.COLUMN_PLAT_ID].Value.ToString();
                    sqlDate = sqlDate + " AND  platId =  '" + EscapeSqlValue(platId) + "' ";
                }
            }

            // The closing parenthesis and alias end the subquery that is opened in the next
            // statement.
            String sqlGroup = " GROUP BY platId WITH ROLLUP ) AS packetOnCount";

            String sql = "SELECT count(1) FROM  ( SELECT count(1) FROM " + DATABASE_TABLE_NAME + sqlDate + sqlGroup;

            return DaoDBHelper.QueryByScalar(sql);
        }

        public override String GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        /// <summary>
        /// recordDate is the only date column.
        /// </summary>
        public override String[] GetDateColumn()
        {
            return new string[] { COLUMN_RECORD_DATE };
        }

        /// <summary>
        /// No keyword search columns and no order columns are declared for this report.
        /// </summary>
        public override String[] GetKeywordsColumn()
        {
            return null;
        }

        public override string[] GetOrderColumn()
        {
            return null;
        }


        /// <summary>
        /// The X columns are platId followed by the 24 hour columns in order, 25 names in all.
        /// </summary>
        public override String[] GetChartXColumn()
        {
            return new string[] { COLUMN_PLAT_ID, COLUMN_HOUR0, COLUMN_HOUR1, COLUMN_HOUR2, COLUMN_HOUR3,
                                   COLUMN_HOUR4,  COLUMN_HOUR5, COLUMN_HOUR6, COLUMN_HOUR7, COLUMN_HOUR8,
                                   COLUMN_HOUR9, COLUMN_HOUR10, COLUMN_HOUR11, COLUMN_HOUR12, COLUMN_HOUR13,
                                   COLUMN_HOUR14,  COLUMN_HOUR15, COLUMN_HOUR16, COLUMN_HOUR17, COLUMN_HOUR18,
                                   COLUMN_HOUR19, COLUMN_HOUR20, COLUMN_HOUR21, COLUMN_HOUR22, COLUMN_HOUR23  };
        }

        /// <summary>
        /// Only the 总计 total column is plotted on the Y axis.
        /// </summary>
        public override String[] GetChartYColumn()
        {
            return new string[] { COLUMN_TOTAL };
        }
    }
}
