/*
 * Keeps two in-memory tables that map integer failure codes to reason text, filled from the
 * database by Init through the shared global DbHelper and read by the two lookup methods. Init
 * must run before any lookup, or lookups find nothing. The first table feeds GetFailReason and the
 * infeed table feeds GetInfeedFailReason.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CalraNor.Database;
using CalraNor.Database.Dao;
using CalraNor.Database.Bean;
using System.Data;

namespace LorleDex.Business
{
    /// <summary>
    /// 分拣异常编码表
    /// </summary>
    public class ErrorCodeDef
    {
        private static ErrorCodeDef instance;
        /// <summary>
        /// Created on first access. The private constructor makes this the only way to get an
        /// instance.
        /// </summary>
        public static ErrorCodeDef Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new ErrorCodeDef();
                }
                return instance;
            }
        }

        public Dictionary<int, string> dictionaryExcepCode = new Dictionary<int, string>();
        public Dictionary<int, string> dictionaryInfeedExcepCode = new Dictionary<int, string>();

        private string tb_name = "tb_exception_code";
        private string fields = "exceptionCode,exceptionReason";

        private string tb_name_infeed = "tb_infeed_fail_code";

        private ErrorCodeDef()
        {

        }


        /// <summary>
        /// 读取数据库，生成字典
        /// </summary>
        public void Init()
        {

            DbHelper dbhelper = DbManager.Instance.GlobalDbHelper;
            DaoParams daoPara = new DaoParams();
            // These paging settings are reused for the infeed query, since only tableName changes
            // before the second read.
            daoPara.pageSize = 100;
            daoPara.currentPage = 1;
            daoPara.count = 100;
            daoPara.fields = fields;
            daoPara.tableName = tb_name;

            PageDataBean bean = dbhelper.GetLimitData(daoPara);
            DataTable dataTable = bean.QueryDataTable;
            if (dataTable == null)
            {
                // Returning here also skips the infeed table, leaving both dictionaries empty.
                return;
            }
            int rows_count = dataTable.Rows.Count;
            for(int i = 0; i < rows_count; i++)
            {
                // The value is parsed through its text, so a non-numeric code throws and stops
                // Init partway through.
                int excepCode = Convert.ToInt32(dataTable.Rows[i]["exceptionCode"].ToString());
                string excepReason = dataTable.Rows[i]["exceptionReason"].ToString();

                // For a duplicate code the first reason read is kept. Running Init again adds only
                // new codes and never replaces existing text.
                if (!dictionaryExcepCode.ContainsKey(excepCode))
                {
                    dictionaryExcepCode.Add(excepCode, excepReason);
                }

            }

            // Reuses the same field list, so the infeed table must also have exceptionCode and
            // exceptionReason columns.
            daoPara.tableName = tb_name_infeed;
            bean = dbhelper.GetLimitData(daoPara);
            dataTable = bean.QueryDataTable;
            if (dataTable == null)
            {
                return;
            }
            rows_count = dataTable.Rows.Count;
            for (int i = 0; i < rows_count; i++)
            {
                int excepCode = Convert.ToInt32(dataTable.Rows[i]["exceptionCode"].ToString());
                string excepReason = dataTable.Rows[i]["exceptionReason"].ToString();

                if (!dictionaryInfeedExcepCode.ContainsKey(excepCode))
                {
                    dictionaryInfeedExcepCode.Add(excepCode, excepReason);
                }

            }
        }

        /// <summary>
        /// Returns an empty string for any code not loaded, including every code when Init has not
        /// run.
        /// </summary>
        public string GetFailReason(int failCode)
        {
            string strFailReason = "";
            if (dictionaryExcepCode.ContainsKey(failCode))
            {
                strFailReason = dictionaryExcepCode[failCode];
            }
            return strFailReason;
        }

        /// <summary>
        /// Same lookup as GetFailReason, but against the infeed code table.
        /// </summary>
        public string GetInfeedFailReason(int failCode)
        {
            string strFailReason = "";
            if (dictionaryInfeedExcepCode.ContainsKey(failCode))
            {
                strFailReason = dictionaryInfeedExcepCode[failCode];
            }
            return strFailReason;
        }
    }
}
