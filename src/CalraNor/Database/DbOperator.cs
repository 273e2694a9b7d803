/*
 * Wraps one DbConnection and the provider factory that created it, and runs queries, single
 * updates, batched transactional updates and scalar reads through commands built on that
 * connection. Each execute method first checks that the connection is open and returns at once if
 * it is not. Exceptions are logged and not rethrown. A query leaves its open reader in Reader
 * until the next query or Dispose closes it, and successful updates store their row count in
 * AffectRows.
 */
using CalraNor.Common.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace CalraNor.Database
{
    public sealed class DbOperator : IDisposable
    {
        private DbProviderFactory factory;

        private DbConnection connection;
        /// <summary>
        /// 查询名称
        /// </summary>
        private string name;
        /// <summary>
        /// 查询结果
        /// </summary>
        private DbDataReader reader;
        /// <summary>
        /// 增删改后影响的条数
        /// </summary>
        private int affectRows;

        /// <summary>
        /// The connection is stored as given; its state is checked only when a command is run.
        /// </summary>
        public DbOperator(DbProviderFactory _factory, DbConnection _connection)
        {
            this.factory = _factory;
            this.connection = _connection;
        }

        public string Name { get { return this.name; } set { this.name = value; } }
        public DbDataReader Reader { get { return this.reader; } set { this.reader = value; } }
        public int AffectRows { get { return this.affectRows; } set { this.affectRows = value; } }

        /// <summary>
        /// 获取连接状态
        /// </summary>
        public ConnectionState GetConnectionState()
        {
            // Unlike the execute methods, this does not guard against a null connection.
            return this.connection.State;
        }

        /// <summary>
        /// 执行查询语句
        /// </summary>
        public void ExecuteQuery(string sql, List<DbParameter> paramsList = null)
        {
            try
            {
                // The result is left in Reader. If the connection is not open or the query fails,
                // Reader is null.
                this.DoQuery(sql, paramsList);
            }
            catch (Exception e)
            {
                Logger.LogError("DbOperator.ExecuteQuery", "Catch an exception : " + e.Message);
            }
            // The SQL is logged even when the query was skipped or failed.
            PrintSQL(sql);
        }

        /// <summary>
        /// 执行更新语句（插入；删除；更新）
        /// </summary>
        public int ExecuteUpdate(string sql, List<DbParameter> paramsList = null)
        {
            int affectRows = 0;
            // The result is -1 when the connection is not open, 0 when the command throws, and
            // otherwise the provider's affected-row count.
            if (connection == null || connection.State != ConnectionState.Open)
            {
                return -1;
            }

            try
            {
                using (DbCommand command = this.CreateDbCommand(sql))
                {
                    if (paramsList != null && paramsList.Count > 0)
                    {
                        foreach (DbParameter param in paramsList)
                        {
                            command.Parameters.Add(param);
                        }
                    }
                    affectRows = command.ExecuteNonQuery();
                    // AffectRows changes only on success, so after a failure it keeps the previous
                    // count.
                    this.affectRows = affectRows;
                }
            }
            catch (Exception e)
            {
                Logger.LogError("DbOperator.ExecuteUpdate", "Catch an exception : " + e.Message);
            }
            PrintSQL(sql);
            return affectRows;
        }

        /// <summary>
        /// 带事务的批量更新
        /// </summary>
        /// <param name="CommitSize">每批次最大执行数量</param>
        /// <returns>影响行数</returns>
        public int ExecuteUpdateTrans(List<string> sqls, int CommitSize = 1000)
        {
            int affectRows = 0;
            DbTransaction trans = null;
            if (connection == null || connection.State != ConnectionState.Open)
            {
                return -1;
            }

            try
            {
                using (DbCommand command = this.factory.CreateCommand())
                {
                    command.Connection = connection;

                    // begin transaction
                    trans = connection.BeginTransaction();
                    command.Transaction = trans;

                    for (int i = 0; i < sqls.Count; i++)
                    {
                        // execute sql
                        if (!sqls[i].Trim().Equals(""))
                        {
                            command.CommandText = sqls[i];
                            int ret = command.ExecuteNonQuery();
                            // Non-positive results, such as a provider's -1 for statements that
                            // touch no rows, are not added.
                            if (ret > 0)
                                affectRows += ret;
                        }
                        // commit
                        if ((i + 1) > 0)
                        {
                            // With CommitSize 1000 and 2500 statements, commits happen after
                            // indexes 999, 1999 and 2499. A CommitSize of 0 makes the modulo throw
                            // on the first pass, which leads to a rollback and a result of 0.
                            if ((i + 1) % CommitSize == 0 || (i == sqls.Count - 1))
                            {
                                trans.Commit();
                                // new transaction
                                trans = connection.BeginTransaction();
                                command.Transaction = trans;
                            }
                        }
                    }
                    // The transaction begun after the last commit, or the only one of an empty
                    // list, holds nothing; committing it leaves the connection free for the next
                    // call.
                    trans.Commit();
                    this.affectRows = affectRows;
                }
            }
            catch (Exception e)
            {
                if (trans != null)
                {
                    // Only the currently open transaction rolls back. Batches committed earlier
                    // stay in the database, yet 0 is returned.
                    trans.Rollback();
                }
                affectRows = 0;
                Logger.LogError("DbOperator.ExecuteUpdate", "Catch an exception : " + e.Message);
            }
            // PrintSQLS has an empty body, so the statements of a batch are not logged.
            PrintSQLS(sqls);
            return affectRows;
        }

        public object ExecuteScalar(string sql, List<DbParameter> paramsList = null)
        {
            object result = null;
            if (connection == null || connection.State != ConnectionState.Open)
            {
                // Returns the boxed int -1 rather than null when the connection is not open. Null
                // comes back when the command throws or, as in ADO.NET, when the query yields no
                // rows.
                return -1;
            }

            try
            {
                using (DbCommand command = this.CreateDbCommand(sql))
                {
                    if (paramsList != null && paramsList.Count > 0)
                    {
                        foreach (DbParameter param in paramsList)
                        {
                            command.Parameters.Add(param);
                        }
                    }
                    result = command.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                Logger.LogError("DbOperator.ExecuteScalar", "Catch an exception : " + e.Message);
            }
            PrintSQL(sql);
            return result;
        }
        /// <summary>
        /// 创建数据库连接参数
        /// </summary>
        /// <param name="name">参数名称:带不带?都可以</param>
        public DbParameter CreateDbParameter(string name, object value, DbType type, int size = 0)
        {
            DbParameter param = this.DoCreateDbParameter();
            param.ParameterName = name;
            param.Value = value;
            param.DbType = type;

            // A size of zero or less leaves the provider's default size in place.
            if (size > 0)
            {
                param.Size = size;
            }
            return param;
        }

		/// <summary>
		/// 处置资源
		/// </summary>
		public void Dispose()
		{
			// The reader is closed before the connection, since an open reader keeps the
			// connection busy.
			if (this.reader != null)
			{
				this.reader.Close();
				this.reader = null;
			}
			if (this.connection != null)
			{
				// The connection is closed but the field is kept, so later calls see a non-open
				// state and return early.
				this.connection.Close();
			}
		}

        /// <summary>
        /// 执行查询
        /// </summary>
        private void DoQuery(string sql, List<DbParameter> paramsList)
        {
            DbDataReader dbDataReader = null;
            // The previous result is closed first: it would keep the connection busy, and a
            // failed query must not leave it to be read as this one's.
            if (this.reader != null)
            {
                this.reader.Close();
                this.reader = null;
            }
            // The old reader has already been cleared, so returning here leaves Reader null.
            if (connection == null || connection.State != ConnectionState.Open)
            {
                return;
            }

            try
            {
                using (DbCommand command = this.CreateDbCommand(sql))
                {
                    if (paramsList != null && paramsList.Count > 0)
                    {
                        foreach (DbParameter param in paramsList)
                        {
                            command.Parameters.Add(param);
                        }
                    }
                    // Only the command is disposed when the using block ends; the reader is kept
                    // in the field and stays open.
                    dbDataReader = command.ExecuteReader();
                }
                this.reader = dbDataReader;
            }
            catch (Exception e)
            {
                Logger.LogError("DbOperator.DoQuery", "Catch an exception : " + e.Message);
                // Reaching this point with a reader would mean the failure came after
                // ExecuteReader; that reader is closed and never stored.
                if (dbDataReader != null)
                {
                    dbDataReader.Close();
                }
                dbDataReader = null;
            }
        }

        private DbCommand CreateDbCommand(string sql)
        {
            // No transaction is set on the command, so ExecuteUpdateTrans attaches its own instead
            // of using this helper.
            DbCommand command = factory.CreateCommand();
            command.Connection = connection;
            command.CommandText = sql;
            return command;
        }

        private DbParameter DoCreateDbParameter()
        {
            return factory.CreateParameter();
        }

        private void PrintSQL(string sql)
        { 
            // SQL is written at debug level only.
            Logger.LogDebug("【Sql】", sql);
        }

        private void PrintSQLS(List<string> sql)
        {
        }
    }
}
