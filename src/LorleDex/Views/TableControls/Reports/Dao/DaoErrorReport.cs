/*
 * Serves a statistics table held in memory to a paged grid instead of querying per page. Code
 * outside the class fills Data, often from GetDataTable or GetDataTableEx, which pass SQL straight
 * to DaoDBHelper. GetPageData and GetCountByCondition then read only that table, so Data must be
 * set before the grid loads or both report nothing.
 */
using System.Collections;
using CalraNor.Database.Bean;
using System.Collections.Generic;
using System;
using System.Data;
using CalraNor.Database.Dao;

namespace LorleDex.Views.TableControls.Reports.Dao
{
    public class DaoErrorReport : DaoBase
    {
        private string DATABASE_TABLE_NAME = "DaoErrorReport";

        private static DaoErrorReport _instance;

        /// <summary>
        /// Must be assigned by the caller; while it is null, GetPageData yields a null table and
        /// the count is 0.
        /// </summary>
        public DataTable Data { get; set; }    // 统计表格

        public static DaoErrorReport Instance
        {
            get
            {
                return _instance ?? (_instance = new DaoErrorReport());
            }
        }

        /// <summary>
        /// Returns null for both keyword and order columns, so this Dao offers neither to the grid.
        /// </summary>
        public override string[] GetKeywordsColumn()
        {
            return null;
        }


        public override string[] GetOrderColumn()
        {
            return null;
        }

        /// <summary>
        /// Ignores every paging, filter, keyword, group and sort argument and returns all rows of
        /// Data as page 1. It returns Data.Copy, so changes made to the returned table do not reach
        /// Data.
        /// </summary>
        public override PageDataBean GetPageData(int pageSize, int currentPage, int count, Dictionary<string, ParamBean> maps, string keywords, string[] ignoreKeys, string group = null, string having = null, bool isOrderDesc = false)
        {
            PageDataBean pageDataBean = new PageDataBean(1, 25);
            pageDataBean.QueryDataTable = Data?.Copy();
            pageDataBean.CurrentPage = 1;
            return pageDataBean;
        }

        /// <summary>
        /// The count is simply the number of rows in Data, for example 40 rows gives 40, whatever
        /// filter is passed in.
        /// </summary>
        public override int GetCountByCondition(Dictionary<string, ParamBean> maps, string keywords, string condition, string[] ignoreKeys)
        {
            if (Data == null)
            {
                return 0;
            }

            return Data.Rows.Count;
        }

        public DataTable GetDataTable(String strSql)
        {
            return DaoDBHelper.QueryBySql(strSql);
        }

        public DataTable GetDataTableEx(String strSql, ArrayList arListFilter, int columnIndex, DataTable dt)
        {
            return DaoDBHelper.QueryDataTableByFilter(strSql, arListFilter, columnIndex, dt);
        }

        /// <summary>
        /// Returns the fixed name stored in DATABASE_TABLE_NAME; none of the reads in this class
        /// use it.
        /// </summary>
        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }
    }
}
