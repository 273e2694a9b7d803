/*
 * Builds MySQL-style SQL text from table names, column/value dictionaries and DaoParams query
 * settings, and runs it through database operators taken from the pool. Every public query or
 * update method assembles a statement string and hands it to one of four private runners
 * (QueryDataTable, ExecuteUpdate, ExecuteUpdateTrans, ExecuteScalar). Each runner opens a fresh
 * DbOperator, disposes it afterwards and turns any exception into a logged error and a sentinel
 * result: null for tables, -1 for counts and affected rows. CreateCondition is shared by the
 * select, count and delete paths and produces the where, group by, having and order by tail.
 * Values placed inside quoted literals first pass through EscapeLiteral.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;
using CalraNor.Database.Eargs;
using CalraNor.Views.Widgets;

namespace CalraNor.Database
{
    public class DbHelper
    {
        /// <summary>
        /// Only returned by GetDatabaseName; IsTableExist takes its schema name as an argument
        /// instead of reading this field.
        /// </summary>
        private string databaseName;

        /// <summary>
        /// Source of a new DbOperator for every single statement or batch, so no connection or
        /// transaction spans two calls on this helper.
        /// </summary>
        private DbOperatorFactory pool;
        
        public DbHelper(DbOperatorFactory _pool, string databaseName)
        {
            this.databaseName = databaseName;
            this.pool = _pool;
        }

        public string GetDatabaseName()
        {
            return databaseName;
        }

        public int UpdateTable(DataTable table)
        {
            return 0;
        }

        /**
        * 通用分页查询接口
        * @return 返回PageDataBean类，否则返回null
        */
        public PageDataBean GetLimitData(DaoParams daoParams)
        {
            // A page number of 0 or less, or a negative page size, yields null rather than an
            // empty page.
            if (daoParams.currentPage <= 0 || daoParams.pageSize < 0)
            {
                return null;
            }
            // The total is not queried here; the caller must set daoParams.count beforehand, for
            // example from GetCount, or an empty page comes back.
            int count = daoParams.count;
            PageDataBean bean = new PageDataBean(count, daoParams.pageSize);
            bean.CurrentPage = daoParams.currentPage;
            // With no rows counted the page bean is returned without a query, so its
            // QueryDataTable stays unset.
            if (count <= 0)
            {
                return bean;
            }
            // Unlike GetAllData, an empty fields value is not replaced by "*".
            string sql = "select " + daoParams.fields + " from " + daoParams.tableName + " ";
            sql += CreateCondition(daoParams);
            // A page size of 0 means no limit clause, so every matching row is fetched.
            if (daoParams.pageSize != 0)
            {
                // The offset comes from the 1-based page number: currentPage 3 and pageSize 20
                // give "limit 40,20", rows 41 to 60.
                sql += " limit " + ((daoParams.currentPage - 1) * daoParams.pageSize) + "," + daoParams.pageSize;
            }
            // QueryDataTable returns null when the query matches no rows and when it fails, so the
            // page's table can be null even with a positive count.
            bean.QueryDataTable = this.QueryDataTable(sql);
            return bean;
        }

        /**
         * 通用查询接口
         * @return 返回DateTable类，否则返回null
         */
        public DataTable GetAllData(DaoParams daoParams)
        {
            string fields = daoParams.fields;
            string tablename = daoParams.tableName;
            // A null or empty field list becomes "*", selecting every column.
            if (Util.IsNull(fields))
            {
                fields = "*";
            }
            string sql = "select " + fields + " from " + tablename + " " + CreateCondition(daoParams);
            return this.QueryDataTable(sql);
        }
        /**
	    * 通用更新接口
	    * @param sql
	    * @return 影响行数
	    */
        public int UpdateBySql(string sql)
        {
            // An empty statement is not sent and reports 0 affected rows.
            if (Util.IsNull(sql))
            {
                return 0;
            }
            return this.ExecuteUpdate(sql);
        }
        /**
         * 通用查询接口
         * @param sql
         * @return 返回DateTable类，否则返回null
         */
        public DataTable QueryBySql(string sql)
        {
            return this.QueryDataTable(sql);
        }

        /// <summary>
        /// Returns the first column of the first row converted to int; empty SQL gives 0 and a
        /// failure gives -1.
        /// </summary>
        public int QueryByScalar(string sql)
        {
            if (Util.IsNull(sql))
            {
                return 0;
            }
            return this.ExecuteScalar(sql);
        }

        /**
         * 添加一条数据
         * @param tableName 表名
         * @param maps 列column和值
         */
        public int AddData(string tableName, Dictionary<string, ParamBean> maps,bool isIgnore)
        {
            // Null or empty maps mean nothing to insert, and 0 is returned without touching the
            // database.
            if (maps == null || maps.Count == 0)
            {
                return 0;
            }
            string sql = "insert ";
            // With isIgnore the statement becomes "insert ignore", so rows that hit a duplicate
            // key are skipped instead of failing the statement.
            if (isIgnore)
            {
                sql += "ignore ";
            }
            sql += "into " + tableName + "(";
            // Both loops walk maps.Keys and skip the same null or empty keys, so each column stays
            // paired with its value by position.
            foreach (string column in maps.Keys)
            {
                if (column != null && !column.Equals(""))
                    sql = sql + column + ",";
            }
            sql = sql.Trim().TrimEnd(',');
            // Every value is emitted as a quoted string: {a:1, b:x} becomes "insert into t(a,b)
            // values('1','x')" once the trailing quote and comma are trimmed.
            sql += ") values('";
            foreach (string column in maps.Keys)
            {
                if (column != null && !column.Equals(""))
                    sql = sql + EscapeLiteral(maps[column].Value) + "','";
            }
            sql = sql.Trim().TrimEnd('\'');
            sql = sql.Trim().TrimEnd(',');
            sql += ")";
            return this.ExecuteUpdate(sql);
        }
        /**
         * 添加多条数据
         * @param tableName 表名
         */
        public int BatchAddData(string tableName, List<Dictionary<string, ParamBean>> list, int batchSize = 500, int commitSize = 1000)
        {
            // Stays empty for a null or empty list, and that empty list is still passed to
            // ExecuteUpdateTrans.
            List<String> sqls = new List<String>();

            if (list != null && list.Count != 0)
            {

                Dictionary<string, ParamBean> maps;

                // The column order is taken from the first row's keys, and every later row is
                // looked up by these keys in the same order.
                String columns = "";
                foreach (string column in list[0].Keys)
                {
                    columns = columns + column + ",";
                }
                columns = columns.TrimEnd(',');

                string[] keys = columns.Split(',');
                String sql = "";
                int size = list.Count;
                // Rows between progress updates; lists under 100 rows use 1. With 250 rows it is
                // 2, so progress is reported on every second row.
                int rowsPerPercent = size / 100;
                if (rowsPerPercent == 0)
                {
                    rowsPerPercent = 1;
                }

                for (int i = 0; i < size; i++)
                {
                    maps = list[i];
                    sql += "('";
                    for (int j = 0; j < maps.Count; j++)
                    {
                        // A row missing one of the first row's columns stops the whole import: a
                        // prompt is shown and 0 is returned before any statement runs.
                        if (!maps.ContainsKey(keys[j]))
                        {
                            DialogTools.ShowPromptDialog("数据错误!");
                            return 0;
                        }
                        string j_value = EscapeLiteral(maps[keys[j]].Value);
                        sql = sql + j_value + "','";
                    }
                    sql = sql.Trim().TrimEnd('\'');
                    sql = sql.Trim().TrimEnd(',');
                    sql += "),";
                    // Rows are grouped into multi-row "insert ignore" statements of batchSize
                    // rows, plus one for the remainder: 1203 rows with batchSize 500 give
                    // statements of 500, 500 and 203 rows.
                    if (((i + 1) > 0 && ((i + 1) % batchSize == 0)) || (i == list.Count - 1))
                    {
                        String sqlSub = "insert ignore into {0}({1}) values{2}";
                        sqlSub = String.Format(sqlSub, tableName, columns.TrimEnd(','), sql.TrimEnd(','));
                        sqls.Add(sqlSub);
                        sql = "";
                    }

                    if (i % rowsPerPercent == 0)
                    {
                        // The percentage can pass 100 because of integer division: 250 rows give
                        // rowsPerPercent 2, so i = 248 yields 124, which is capped to 100.
                        int percent = i / rowsPerPercent;
                        if (percent > 100)
                        {
                            percent = 100;
                        }
                        Common.Excel.ImportExcel.Instance.changeProgress("处理中。。。", percent, 100);
                    }
                }
            }

            // All batched statements go to a single operator together with commitSize; the result
            // is its return value, or -1 if it throws.
            return this.ExecuteUpdateTrans(sqls, commitSize);

        }





        /**
	     * 通用更新接口
	     * @param tableName 表名
	     * @param maps 更新列和值
	     * @param condition 条件
	     * @param value 值
	     * @return 影响行数
	     */
        public int UpdateData(string tableName, Dictionary<string, ParamBean> maps, string condition, string value)
        {
            // Sets only the columns whose value is non-empty and filters on a single column
            // equality; without a condition no where clause is added.
            string sql = "update " + tableName + " set";
            if (maps != null && maps.Count != 0)
            {
                foreach (string column in maps.Keys)
                {
                    // Null or empty values are skipped, so this method cannot write an empty
                    // string into a column.
                    if (maps[column].Value != null && !maps[column].Value.Equals(""))
                        sql = sql + " " + column + "='" + EscapeLiteral(maps[column].Value) + "',";
                }
                sql = sql.Trim().TrimEnd(',');
            }
            if (condition != null && !condition.Equals(""))
            {
                sql = sql + " where " + condition + "='" + EscapeLiteral(value) + "'";
            }
            return this.ExecuteUpdate(sql);
        }

        /**
         * 通用删除接口
         * @return 影响行数
         */
        private int DeleteData(DaoParams daoParams)
        {
            // CreateCondition output always begins with a space, so it can be appended directly;
            // with no filters it yields just " ", and the delete applies to every row.
            string sql = "delete from " + daoParams.tableName + CreateCondition(daoParams);
            return this.ExecuteUpdate(sql);
        }
        /**
         * 通过ID删除一条记录
         * @param tableName 表名
         * @return 影响行数
         */
        public int DeleteDataForId(string tableName, string condition, string value)
        {
            DaoParams daoParams = new DaoParams();
            Dictionary<string, ParamBean> maps = new Dictionary<string, ParamBean>();
            // The value is wrapped in a ParamBean under the condition column, so CreateCondition
            // turns it into the where clause.
            maps.Add(condition, new ParamBean(value));
            daoParams.tableName = tableName;
            daoParams.maps = maps;
            return DeleteData(daoParams);
        }

        public int DeleteDataForCondition(DaoParams daoParams)
        {
            return DeleteData(daoParams);
        }
        /**
         * 通用清空表接口
         * @param tableName 表名
         * @return true成功，false失败
         */
        public bool TruncateTable(string tableName)
        {
            string sql = "truncate " + tableName;
            // Only a negative result, which ExecuteUpdate reports for an exception, counts as
            // failure; 0 affected rows is success.
            if (this.ExecuteUpdate(sql) < 0)
            {
                return false;
            }
            return true;
        }
        /**
         * 通用创建表
         * @param tableName 表名
         * @param list 字段名，字段类型，字段长度
         * @return 影响行数
         */
        public int CreateTable(string tableName, List<string[]> list, string[] uniqueKey)
        {
            // Each list entry is read as [name, type, length, nullability], and an auto-increment
            // int id primary key is always added first.
            if (Util.IsNull(tableName))
            {
                return 0;
            }
            string sql = "CREATE TABLE IF NOT EXISTS `" + tableName + "` (" + "`id` int(11) NOT NULL AUTO_INCREMENT,";
            foreach (string[] arr in list)
            {
                // A caller-supplied id column is skipped because the generated id column already
                // exists.
                if (arr[0].Equals("id"))
                {
                    continue;
                }
                // An empty length leaves the type bare; otherwise {"name","varchar","50","NOT
                // NULL"} becomes "`name` varchar(50) NOT NULL ,".
                if (Util.IsNull(arr[2]))
                {
                    sql = sql + "`" + arr[0] + "` " + arr[1] + " ";
                }
                else
                {
                    sql = sql + "`" + arr[0] + "` " + arr[1] + "(" + arr[2] + ") ";
                }
                // The fourth element is appended as written in both branches, so any nullability
                // or default clause can be passed through.
                if (arr[3].Equals("NOT NULL"))
                {
                    sql += "NOT NULL ";
                }
                else
                {
                    sql = sql + arr[3] + " ";
                }
                sql += ",";
            }
            sql += "PRIMARY KEY(`id`),";

            // Index names follow tableName_column_uindex, so each uniqueKey entry gets its own
            // unique index, including one on id.
            sql = sql + "UNIQUE KEY `" + tableName + "_id_uindex` (`id`),";
            if (uniqueKey != null)
            {
                foreach (string key in uniqueKey)
                {
                    sql = sql + "UNIQUE KEY `" + tableName + "_" + key + "_uindex` (`" + key + "`),";
                }
            }

            // Drops the trailing comma left by the last key clause before the closing parenthesis.
            sql = sql.Substring(0, sql.Length - 1);
            sql += ") ENGINE = InnoDB AUTO_INCREMENT = 1 DEFAULT CHARSET = utf8";
            return this.ExecuteUpdate(sql);
        }
        /**
         * 删除表
         * @param tableName 表名
         * @return 影响行数
         */
        public int DeleteTable(string tableName)
        {
            string sql = "DROP TABLE IF EXISTS " + tableName;
            return this.ExecuteUpdate(sql);
        }
        /**
         * 查询表是否存在
         * @param databaseName 数据库名
         * @param tableName 表名
         * @return true存在，false不存在
         */
        public bool IsTableExist(string databaseName, string tableName)
        {
            // Looks the table up in INFORMATION_SCHEMA.TABLES by the schema name argument, not by
            // this helper's databaseName field.
            string sql = "select TABLE_NAME from INFORMATION_SCHEMA.TABLES where TABLE_SCHEMA='" + EscapeLiteral(databaseName) + "' and TABLE_NAME='" + EscapeLiteral(tableName) + "'";
            DataTable dt = this.QueryBySql(sql);
            // QueryBySql returns null both for zero rows and for a failed query, so a failure also
            // reports false.
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /**
         * 统计数量
         * @return 返回总记录数
         */
        public int GetCount(DaoParams daoParams)
        {
            string tableName = daoParams.tableName;
            string group = daoParams.group;
            int count = 0;
            try
            {
                string sql = "select count(id) from ";
                // With grouping, the filtered ids are wrapped in a subquery, so the result is the
                // number of groups rather than the number of rows.
                if (group != null && (group != ""))
                {
                    sql += "(select id from " + tableName + " " + CreateCondition(daoParams) + ") tb";
                }
                else
                {
                    sql += tableName + " " + CreateCondition(daoParams);
                }
                // ExecuteScalar catches its own exceptions and returns -1, so this method can
                // return -1 even though the catch below sets 0.
                count = this.ExecuteScalar(sql);
            }
            catch (Exception ex)
            {
                Logger.LogError(null, ex.Message);
                count = 0;
            }
            return count;
        }

        /// <summary>
        /// Returns the filter, grouping and ordering tail for a select, count or delete. Keyword
        /// search, the free-text condition and map filters are joined with "and", each fragment
        /// ending in " and" until the last one is cut off.
        /// </summary>
        private string CreateCondition(DaoParams daoParams)
        {
            Dictionary<string, ParamBean> maps = daoParams.maps;
            string condition = daoParams.condition;
            bool isOrderDesc = daoParams.isOrderDesc;
            string[] orderColumns = daoParams.orderColumns;
            string group = daoParams.group;
            string[] keywordColumns = daoParams.keywordColumns;
            string keywordValue = daoParams.keywordValue;
            string having = daoParams.having;
            string[] ignoreKeys = daoParams.ignoreKeys;
            bool isMore = daoParams.isMore;
            // With no filter at all, five characters are cut from this " where", leaving only a
            // leading space before any group or order clause.
            string sql = " where";
            bool flag = false;
            // Keyword search only applies when both a non-empty value and at least one column are
            // given.
            if (!Util.IsNull(keywordValue) && keywordColumns != null && keywordColumns.Length != 0)
            {
                sql = sql + " " + this.GetSearchKeywordCondition(keywordColumns, keywordValue) + " and";
                flag = true;
            }
            // The raw condition string is inserted unescaped and unwrapped, as written by the
            // caller.
            if ((condition != null) && (condition != ""))
            {
                sql = sql + " " + condition + " and";
                flag = true;
            }
            if (maps != null && maps.Count > 0)
            {
                // The "1=1" keeps the clause valid when every map entry is later skipped as
                // ignored or null.
                sql += " 1=1 and";
                foreach (string key in maps.Keys)
                {
                    // Keys listed in ignoreKeys are matched by exact string equality and left out
                    // of the where clause.
                    bool ifIgnore = false;
                    if (ignoreKeys != null && ignoreKeys.Length != 0)
                    {
                        foreach (string ig in ignoreKeys)
                        {
                            if (ig.Equals(key))
                            {
                                ifIgnore = true;
                                break;
                            }
                        }
                    }

                    if (ifIgnore)
                    {
                        continue;
                    }

                    if (maps[key] == null)
                    {
                        continue;
                    }
                    ParamBean param = maps[key];
                    // Entries with a null bean or a null value add nothing, so they do not
                    // restrict the result.
                    if (param.Value == null)
                    {
                        continue;
                    }

                    // Array and list values become one parenthesized OR group: {a, b} on col gives
                    // " (col = 'a' OR col = 'b' ) and".
                    if (param.Type == ParamBean.TYPE_ARRAY || param.Type == ParamBean.TYPE_LIST)
                    {
                        sql += " (";
                        if (param.Type == ParamBean.TYPE_ARRAY)
                        {
                            String[] values = (String[])param.Value;
                            foreach (String v in values)
                            {
                                // A value containing '*' or '_' is matched with LIKE after '*'
                                // becomes '%'; '_' stays, and in LIKE it matches any single
                                // character.
                                if (v.Contains("*") || v.Contains("_"))
                                {
                                    String value_new = v.Replace("*", "%");
                                    sql = sql + getKey(key, param.Prefix, isMore) + " like '" + EscapeLiteral(value_new) + "' OR ";
                                }
                                else
                                {
                                    sql = sql + getKey(key, param.Prefix, isMore) + " = '" + EscapeLiteral(v) + "' OR ";
                                }
                            }

                            if (values.Length > 0)
                            {
                                // Removes the final "OR " left after the last alternative.
                                sql = sql.Substring(0, sql.Length - 3);
                            }
                            else
                            {
                                // An empty array becomes the always-false "1=2", so the whole
                                // query matches nothing instead of ignoring the filter.
                                sql += "1=2";
                            }
                        }
                        else
                        {
                            List<String> values = (List<String>)param.Value;
                            foreach (string v in values)
                            {
                                if (v.Contains("*") || v.Contains("_"))
                                {
                                    String value_new = v.Replace("*", "%");
                                    sql = sql + getKey(key, param.Prefix, isMore) + " like '" + EscapeLiteral(value_new) + "' OR ";
                                }
                                else
                                {
                                    sql = sql + getKey(key, param.Prefix, isMore) + " = '" + EscapeLiteral(v) + "' OR ";
                                }
                            }

                            if (values.Count > 0)
                            {
                                // Same trimming and empty-list rule as the array branch above.
                                sql = sql.Substring(0, sql.Length - 3);
                            }
                            else
                            {
                                sql += "1=2";
                            }
                        }
                        sql += ") and";
                    }
                    else if (param.Type == ParamBean.TYPE_DATE)
                    {
                        DateBean bean = (DateBean)param.Value;
                        // Both bounds are inclusive, and an empty begin or end date leaves that
                        // side open; an empty DateBean adds nothing.
                        if ((bean.BeginDate != null) && (!bean.BeginDate.Equals("")))
                        {
                            sql += " " + getKey(key, param.Prefix, isMore) + ">='" + EscapeLiteral(bean.BeginDate) + "' and";
                        }
                        if ((bean.EndDate != null) && !bean.EndDate.Equals(""))
                        {
                            sql += " " + getKey(key, param.Prefix, isMore) + "<='" + EscapeLiteral(bean.EndDate) + "' and";
                        }
                    }
                    else if (param.Type == ParamBean.TYPE_STRING)
                    {
                        String value = param.Value.ToString();
                        // Single strings follow the same wildcard rule as array items.
                        if (value.Contains("*") || value.Contains("_"))
                        {
                            String value_new = value.Replace("*", "%");
                            sql = sql + " " + getKey(key, param.Prefix, isMore) + " like '" + EscapeLiteral(value_new) + "' and";
                        }
                        else
                        {
                            sql += " " + getKey(key, param.Prefix, isMore) + "='" + EscapeLiteral(param.Value) + "' and";
                        }
                    }
                }
                // Cuts the final "and", leaving "where 1=1 and col='v' " for one string filter.
                sql = sql.Substring(0, sql.Length - 3);
            }
            else
            {
                // Without map filters, a keyword or condition fragment only needs its trailing
                // "and" removed.
                if (flag)
                {
                    sql = sql.Substring(0, sql.Length - 3);
                }
                else
                {
                    sql = sql.Substring(0, sql.Length - 5);
                }
            }
            // Having is added only together with a group by; on its own it is ignored.
            if ((group != null) && (group != ""))
            {
                sql = sql + " group by " + group;
                if (having != null && having != "")
                {
                    sql += " having " + having;
                }
            }
            if (orderColumns != null)
            {
                sql += " order by ";
                foreach (string column in orderColumns)
                {
                    sql = sql + column + ",";
                }
                sql = sql.TrimEnd(',');
                // One direction keyword is written after the last column, so in SQL it applies
                // only to that column, and the earlier ones sort ascending by default.
                if (isOrderDesc)
                {
                    sql = sql + " desc";
                }
                else
                {
                    sql = sql + " asc";
                }
            }
            return sql;
        }

        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling backslashes and single
        /// quotes; null becomes an empty string, which matches as ''.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            if (value == null)
            {
                return "";
            }
            return value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// A column is qualified only in multi-table mode and when a prefix is set: "master" and
        /// "deputy" are kept, and any other prefix becomes "master.".
        /// </summary>
        private string getKey(string key, string prefix, bool isMore)
        {
            if (Util.IsNull(prefix) || (!isMore))
            {
                return key;
            }
            else if (prefix.Equals("master") || prefix.Equals("deputy"))
            {
                return prefix + "." + key;
            }
            else
            {
                return "master." + key;
            }
        }
        public string GetSearchKeywordCondition(string[] searchKeywords, string value)
        {
            if (searchKeywords == null || searchKeywords.Length == 0)
            {
                return "";
            }
            // Builds "(a LIKE '%v%' OR b LIKE '%v%')": a substring match of the value on any
            // listed column.
            string condition = "(";
            foreach (string column in searchKeywords)
            {
                condition = condition + column + " LIKE '%" + EscapeLiteral(value) + "%' OR ";
            }
            // Strips trailing whitespace, then trailing 'O' and 'R' characters, removing the last
            // " OR".
            condition = condition.TrimEnd().TrimEnd("OR".ToCharArray());
            condition = condition + ")";
            return condition;
        }
        /// <summary>
        /// 执行一条查询语句
        /// </summary>
        /// <param name="sql"></param>
        /// 
        /// <returns></returns>
        public DataTable QueryDataTable(string sql)
        {
            // Stays null when the query returns no rows, so callers cannot tell an empty result
            // from a failure.
            DataTable dt = null;
            try
            {
                using (DbOperator opt = pool.CreateDbOperator())
                {
                    opt.ExecuteQuery(sql, null);
                    DbDataReader reader = opt.Reader;
                    // DataTable.Load consumes the reader, filling columns and rows from the result
                    // set.
                    if (reader.HasRows)
                    {
                        dt = new DataTable();
                        dt.Load(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the exception and stack trace are not kept.
                Logger.LogError(null, ex.Message);
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// Appends to the caller's table those result rows whose value at columnIndex, as a string,
        /// is in arListFilter. Cells are copied by position as strings, so dt needs at least as
        /// many columns as the query returns, in the same order.
        /// </summary>
        public DataTable QueryDataTableByFilter(string sql, ArrayList arListFilter, int columnIndex,
            DataTable dt)
        {
            try
            {
                using (DbOperator opt = pool.CreateDbOperator())
                {
                    opt.ExecuteQuery(sql, null);
                    DbDataReader reader = opt.Reader;
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            string strColumnValue = reader[columnIndex].ToString();
                            // ArrayList.Contains compares the string with each entry using Equals,
                            // so filter entries must be strings to match.
                            if (!arListFilter.Contains(strColumnValue))
                            {
                                continue;
                            }
                            DataRow dr = dt.NewRow();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                String value = reader[i].ToString();
                                dr[i] = value;
                            }
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(null, ex.Message);
                // On an exception the table reference is replaced by null, even though rows added
                // before the failure remain in the caller's table.
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// 执行非查询命令
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>操作影响行数</returns>
        private int ExecuteUpdate(string sql)
        {
            // Returns the operator's affected-row count, or -1 after a logged exception;
            // TruncateTable relies on that -1.
            int res = 0;
            try
            {
                using (DbOperator opt = pool.CreateDbOperator())
                {
                    res = opt.ExecuteUpdate(sql, null);
                }
            }
            catch (Exception ex)
            {
                res = -1;
                Logger.LogError(null, ex.Message);
            }
            return res;
        }

        /// <summary>
        /// Hands the statement list and commitSize to the operator unchanged; commit behaviour is
        /// up to DbOperator.ExecuteUpdateTrans.
        /// </summary>
        private int ExecuteUpdateTrans(List<String> sqls, int commitSize)
        {
            int res = 0;
            try
            {
                using (DbOperator opt = pool.CreateDbOperator())
                {
                    res = opt.ExecuteUpdateTrans(sqls, commitSize);
                }
            }
            catch (Exception ex)
            {
                res = -1;
                Logger.LogError(null, ex.Message);
            }
            return res;
        }

        /// <summary>
        /// 执行一条统计查询语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        private int ExecuteScalar(string sql)
        {
            int count = 0;
            try
            {
                using (DbOperator opt = pool.CreateDbOperator())
                {
                    // Convert.ToInt32 maps a null scalar to 0; a DBNull or an out-of-range value
                    // throws and ends up as -1.
                    count = Convert.ToInt32(opt.ExecuteScalar(sql, null));
                }
            }
            catch (Exception ex)
            {
                count = -1;
                Logger.LogError(null, ex.Message);
            }
            return count;
        }

        public int BatchAddData(string tableName, Dictionary<string, ParamBean> list)
        {
            return 0;
        }
    }
}
