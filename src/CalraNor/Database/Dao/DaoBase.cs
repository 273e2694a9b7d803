/*
 * Base class for table-level data access. A subclass names its table, the columns searched by
 * keyword and the ordering columns, and inherits query, count, insert, update and delete calls.
 * Most methods copy their arguments into a new DaoParams and pass it to the shared DbHelper; the
 * rest call helper methods with the table name directly. The helper is read from
 * DbManager.Instance.GlobalDbHelper when the object is built, so it must already exist by then.
 * The virtual stubs at the end return null or 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Database.Bean;

namespace CalraNor.Database.Dao
{
    public abstract class DaoBase
    {
        public const string COLUMN_ID = "id";

        public abstract string GetTableName();

        public abstract string[] GetKeywordsColumn();

        public abstract string[] GetOrderColumn();

        public DbHelper DaoDBHelper { get; private set; }

        /// <summary>
        /// 数据访问对象初始化
        /// </summary>
        public DaoBase()
        {
            // The helper is read only once here, so a helper assigned to DbManager later is not
            // picked up. Since only IsTableExist checks for null, other calls on a null helper
            // throw NullReferenceException.
            DaoDBHelper = DbManager.Instance.GlobalDbHelper;
        }

        /// <summary>
        /// 判断数据访问对象的数据表是否已存在
        /// </summary>
        /// <returns></returns>
        public virtual bool IsTableExist()
        {
            if (DaoDBHelper == null)
                return false;
            var dbName = DaoDBHelper.GetDatabaseName();
            // Without a database name the table cannot be looked up, so it is reported as missing.
            if (Util.IsNull(dbName))
                return false;
            return DaoDBHelper.IsTableExist(dbName, GetTableName());
        }

        /// <summary>
        /// 获取数据访问对象指定条件的全部数据
        /// </summary>
        /// <param name="maps">参数集合，键为列名，值为列对应的值</param>
        /// <param name="condition">条件为空时使用参数集合组合条件；条件非空时直接使用条件</param>
        /// <returns>返回包含所有数据库字段的数据集，无数据时返回空集</returns>
        public virtual DataTable GetAllData(Dictionary<string, ParamBean> maps, string condition, string group,
            string having, string[] ignoreKeys, bool isOrderDesc = false)
        {
            DaoParams daoParams = new DaoParams();
            daoParams.tableName = GetTableName();
            daoParams.condition = condition;
            daoParams.maps = maps;
            daoParams.ignoreKeys = ignoreKeys;
            daoParams.group = group;
            daoParams.having = having;
            daoParams.isOrderDesc = isOrderDesc;
            // Unlike GetPageData, no keyword columns or order columns are passed here.
            daoParams.fields = DbDefines.ALL_FIELD;
            return DaoDBHelper.GetAllData(daoParams);
        }

        /// <summary>
        /// 获取数据访问对象指定页码的数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="count">数据总数</param>
        /// <param name="maps">组合条件</param>
        /// <param name="keywords">关键词</param>
        /// <param name="ignoreKeys">忽略条件集合</param>
        /// <returns>返回包含所有数据库字段的数据集，无数据时返回空集</returns>
        public virtual PageDataBean GetPageData(int pageSize, int currentPage, int count,
            Dictionary<string, ParamBean> maps, string keywords, string[] ignoreKeys, string group = null,
            string having = null, bool isOrderDesc = false)
        {
            // count is handed through unchanged as the total row count. The keyword columns and
            // order columns come from the subclass overrides.
            DaoParams daoParams = new DaoParams();
            daoParams.tableName = GetTableName();
            daoParams.pageSize = pageSize;
            daoParams.currentPage = currentPage;
            daoParams.count = count;
            daoParams.maps = maps;
            daoParams.keywordColumns = GetKeywordsColumn();
            daoParams.keywordValue = keywords;
            daoParams.ignoreKeys = ignoreKeys;
            daoParams.group = group;
            daoParams.having = having;
            daoParams.isOrderDesc = isOrderDesc;
            daoParams.orderColumns = GetOrderColumn();
            daoParams.fields = DbDefines.ALL_FIELD;
            return DaoDBHelper.GetLimitData(daoParams);
        }

        /// <summary>
        /// 根据ID从数据库中删除指定数据
        /// </summary>
        /// <param name="value">ID的值</param>
        /// <returns>成功返回大于0数值，失败返回小于0数值</returns>
        public virtual int DeleteDataInfoById(string value)
        {
            // Deletes by the fixed id column, passing the value to the helper as text.
            return DaoDBHelper.DeleteDataForId(GetTableName(), COLUMN_ID, value);
        }

        /// <summary>
        /// 对外提供获取查询关键词条件
        /// </summary>
        /// <param name="searchKeywords">关键词列名集合</param>
        /// <param name="value">关键词值</param>
        /// <returns></returns>
        public string GetSearchKeywordCondition(string[] searchKeywords, string value)
        {
            // An empty result means there is no keyword filter.
            if (searchKeywords == null || searchKeywords.Length == 0)
                return "";
            // Single quotes are doubled so the value stays inside its SQL literal; for example,
            // o'k becomes o''k. A null value becomes empty, which gives LIKE '%%'. Column names
            // are inserted exactly as given.
            var safeValue = value == null ? "" : value.Replace("'", "''");
            var condition = "(";
            foreach (var item in searchKeywords)
            {
                condition += item + " LIKE '%" + safeValue + "%' OR ";
            }
            // TrimEnd() strips the trailing space, then the O and R characters are trimmed, which
            // drops the final OR. For columns name and code with the value ab, the result is (name
            // LIKE '%ab%' OR code LIKE '%ab%' ), with a space left before the closing parenthesis.
            condition = condition.TrimEnd().TrimEnd("OR".ToCharArray());
            condition += ")";
            return condition;
        }

        private string getKey(string key, string prefix, bool isMore)
        {
            // A prefix is applied only when one is given and isMore is true. For example, key id
            // with prefix x gives master.id, and with prefix deputy it gives deputy.id.
            if (Util.IsNull(prefix) || !isMore)
            {
                return key;
            }
            else
            {
                if (prefix.Equals(ParamBean.MASTER) || prefix.Equals(ParamBean.DEPUTY))
                    return prefix + "." + key;
                return ParamBean.MASTER + "." + key;
            }
        }

        /// <summary>
        /// 根据条件从数据库中删除指定数据
        /// </summary>
        /// <returns>成功返回大于0数值，失败返回小于0数值</returns>
        public virtual int DeleteDataInfoByCondition(Dictionary<string, ParamBean> maps, string condition, string group,
            string having, string[] ignoreKeys)
        {
            // Uses the same packing as GetAllData, but sets no fields and no order flag.
            DaoParams daoParams = new DaoParams();
            daoParams.tableName = GetTableName();
            daoParams.condition = condition;
            daoParams.maps = maps;
            daoParams.ignoreKeys = ignoreKeys;
            daoParams.group = group;
            daoParams.having = having;
            return DaoDBHelper.DeleteDataForCondition(daoParams);
        }

        /// <summary>
        /// 根据条件查询数据总行数
        /// </summary>
        /// <param name="maps">组合条件</param>
        /// <param name="condition">直接使用的条件</param>
        /// <returns>返回具体数值，失败返回-1</returns>
        public virtual int GetCountByCondition(Dictionary<string, ParamBean> maps, string keywords, string condition,
            string[] ignoreKeys)
        {
            // Group and having are not set here. The keyword columns come from the subclass, as
            // they do in GetPageData.
            DaoParams daoParams = new DaoParams();
            daoParams.maps = maps;
            daoParams.keywordValue = keywords;
            daoParams.condition = condition;
            daoParams.ignoreKeys = ignoreKeys;
            daoParams.tableName = GetTableName();
            daoParams.keywordColumns = GetKeywordsColumn();
            return DaoDBHelper.GetCount(daoParams);
        }

        /// <summary>
        /// 往数据库增加一条新数据
        /// </summary>
        /// <returns>成功返回大于0数值，失败返回小于0数值</returns>
        public virtual int AddNewDataInfo(Dictionary<string, ParamBean> maps)
        {
            // isIgnore is false here; AddIgnoreDataInfo lets the caller pass true to ignore
            // unique-constraint conflicts.
            return DaoDBHelper.AddData(GetTableName(), maps, false);
        }

        /// <summary>
        /// 往数据库增加一条新数据忽略唯一性约束
        /// </summary>
        /// <returns>成功返回大于0数值，失败返回小于0数值</returns>
        public virtual int AddIgnoreDataInfo(Dictionary<string, ParamBean> maps, Boolean isIgnore)
        {
            return DaoDBHelper.AddData(GetTableName(), maps, isIgnore);
        }

        /// <summary>
        /// 批量增加数据至数据库
        /// </summary>
        /// <param name="list">数据集</param>
        /// <param name="batchSize">每批提交大小</param>
        /// <param name="commitSize">多少条记录时提交</param>
        /// <returns>0成功,其他失败</returns>
        public virtual int BatchAddData(List<Dictionary<string, ParamBean>> list, int batchSize = 500,
            int commitSize = 1000)
        {
            // The defaults of 500 per batch and a commit every 1000 records are passed to the
            // helper unchanged.
            return DaoDBHelper.BatchAddData(GetTableName(), list, batchSize, commitSize);
        }

        /// <summary>
        /// 批量增加数据至数据库
        /// </summary>
        /// <param name="list">数据集</param>
        /// <returns>0成功,其他失败</returns>
        public virtual int BatchAddData(Dictionary<string, ParamBean> list)
        {
            // This overload takes a single map, under the name list, and passes it to the helper's
            // matching BatchAddData overload.
            return DaoDBHelper.BatchAddData(GetTableName(), list);
        }

        /// <summary>
        /// 清空该对象所对应的数据库的数据
        /// </summary>
        /// <returns>成功true，失败false</returns>
        public virtual bool TruncationData()
        {
            return DaoDBHelper.TruncateTable(GetTableName());
        }

        ///DataSet数据刷新数据表
        public virtual int UpdateData(DataTable table)
        {
            // An exception from UpdateTable is logged and turned into -1; otherwise the method
            // returns 0.
            var flag = 0;
            try
            {
                DaoDBHelper.UpdateTable(table);
            }
            catch (Exception ex)
            {
                Logger.LogError(null, ex.Message);
                flag = -1;
            }

            return flag;
        }

        public virtual int UpdateDataById(Dictionary<string, ParamBean> maps, string value)
        {
            // Updates the row whose id column equals value; UpdateDataByCondition does the same
            // for any single key column.
            return DaoDBHelper.UpdateData(GetTableName(), maps, COLUMN_ID, value);
        }

        /// <summary>
        /// 根据条件更新数据
        /// </summary>
        /// <param name="maps">列名和值的集合</param>
        /// <param name="key">关键值列名称</param>
        /// <param name="value">关键值</param>
        /// <returns></returns>
        public virtual int UpdateDataByCondition(Dictionary<string, ParamBean> maps, string key, string value)
        {
            return DaoDBHelper.UpdateData(GetTableName(), maps, key, value);
        }

        public virtual int IsDataExist(Dictionary<string, ParamBean> maps)
        {
            var param = new DaoParams();
            param.tableName = GetTableName();
            param.maps = maps;
            // Returns the matching row count from GetCount rather than a flag, so a result above 0
            // means the data exists. Only the maps filter the rows, with no condition or keyword.
            return DaoDBHelper.GetCount(param);
        }

        public string GetIdColumn()
        {
            return COLUMN_ID;
        }

        /// <summary>
        /// These virtual members are default stubs that return null or 0 until a subclass overrides
        /// them.
        /// </summary>
        public virtual string[] GetDateColumn()
        {
            return null;
        }

        public virtual string GetStatisticsData(Dictionary<string, ParamBean> maps, string keywords)
        {
            return null;
        }

        public virtual int CreateTable()
        {
            return 0;
        }

        public virtual void CreateDefaultData()
        {
        }

        public virtual string[] GetChartXColumn()
        {
            return null;
        }

        public virtual string[] GetChartYColumn()
        {
            return null;
        }
    }
}
