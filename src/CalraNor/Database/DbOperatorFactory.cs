/*
 * Builds DbOperator objects, each wrapping its own newly opened connection. Init must run first:
 * it stores the connection string, provider name and pool name, and resolves the provider factory.
 * CreateDbOperator then gets a connection from CreateDbConnection, which opens it with the stored
 * string, and wraps it together with the factory. Failures are logged rather than thrown, so a
 * caller sees only a null operator. The private trigger helpers queue the get/release events on
 * the thread pool so that subscribers run off the caller's thread.
 */
using CalraNor.Common;
using CalraNor.Common.Log;
using CalraNor.Database.Eargs;
using System;
using System.Data;
using System.Data.Common;
using System.Threading;

namespace CalraNor.Database
{
    public class DbOperatorFactory
    {
        //事件
        public event EventHandler<EargsGetDbOperator> OnGetDbOperatorEvent;
        public event EventHandler<EargsReleaseDbOperator> OnReleaseDbOperatorEvent;

        //数据库连接字符串
        private string connectionString;
        //数据库驱动器
        private string dbProvider;
        private string poolName;
        //数据库连接池
        private DbProviderFactory dbProviderFactory;

        /// <summary>
        /// Call this before CreateDbOperator. If the provider name cannot be resolved, the error is
        /// only logged and the factory stays null, so every later CreateDbOperator call logs an
        /// exception and returns null.
        /// </summary>
        public void Init(string _connectionString,string _provider,string _poolName)
        {
            //初始化基础属性
            this.connectionString = _connectionString;
            this.dbProvider = _provider;
            this.poolName = _poolName;

            //初始化数据库连接池
            try
            {
                // Looks up the ADO.NET provider registered under this invariant name; it throws if
                // no such provider is registered.
                dbProviderFactory = DbProviderFactories.GetFactory(dbProvider);
            }
            catch(Exception ex)
            {
                Logger.LogError("DbConnPool",ex.Message);
            }
        }

        public void ShutDown()
        {

        }

        /// <summary>
        /// 构造DbOperator实体
        /// </summary>
        /// <returns></returns>
        public DbOperator CreateDbOperator()
        {
            // Stays null on any failure path, so a null return means no usable connection was
            // obtained.
            DbOperator dbOperator = null;
            try
            {
                DbConnection dbConn = CreateDbConnection();
                // A connection that came back null or is not Open is rejected, so the caller never
                // receives an operator on an unopened connection.
                if (dbConn == null || dbConn.State != ConnectionState.Open)
                {
                    return dbOperator;
                }
                dbOperator = new DbOperator(dbProviderFactory, dbConn);
                // The pool name is appended to a fixed prefix; for example, pool "main" gives
                // "DBOP-main".
                dbOperator.Name = "DBOP-" + poolName;
            }
            catch (Exception e)
            {
                Logger.LogError("CreateDbOperator","【Database】： Catch an exception : " + e.Message);
            }

            return dbOperator;
        }
        
        /// <summary>
        /// 连接池名称
        /// </summary>
        public string PoolName { get { return poolName; } }

        /// <summary>
        /// Returns an opened connection or null. Errors from setting the connection string or from
        /// Open are logged and turned into null. An exception from CreateConnection itself, such as
        /// when Init left the factory null, escapes to the catch block in CreateDbOperator.
        /// </summary>
        private DbConnection CreateDbConnection()
        {
            DbConnection dbConn = dbProviderFactory.CreateConnection();
            if(dbConn == null)
            {
                return dbConn;
            }

            try
            {
                // The connection string has to be set before Open is called.
                dbConn.ConnectionString = connectionString;
                dbConn.Open();
            }
            catch (Exception e)
            {
                Logger.LogError("CreateDbConnection","【Database】： Catch an exception : " + e.Message);
                // Null tells CreateDbOperator that the open failed.
                dbConn = null;
            }

            return dbConn;
        }

        #region 事件触发

        /// <summary>
        /// Queues the event onto a thread-pool thread so the caller is not blocked by subscribers.
        /// The null check only skips queuing when nobody is subscribed.
        /// </summary>
        private void TriggerGetOperatorEvent(string operatorName)
        {
            try
            {
                if (null != OnGetDbOperatorEvent)
                {
                    //异步调用事件
                    ThreadPool.QueueUserWorkItem(DoTriggerGetOperatorEvent, operatorName);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("TriggerGetOperatorEvent", "Catch an exception :" + e.Message);
            }
        }
        /// <summary>
        /// Thread-pool callback. The state object is the operator name handed to QueueUserWorkItem,
        /// cast back to a string.
        /// </summary>
        private void DoTriggerGetOperatorEvent(object operatorNameObj)
        {
            var operatorName = operatorNameObj as string;
            EargsGetDbOperator eargs = new EargsGetDbOperator();
            eargs.OperatorName = operatorName;
            EventHandlerTrigger.TriggerEvent<EargsGetDbOperator>(OnGetDbOperatorEvent, this, eargs);
        }

        /// <summary>
        /// Same asynchronous pattern as the get event, but for the release event.
        /// </summary>
        private void TriggerReleaseOperatorEvent(string operatorName)
        {
            try
            {
                if (null != OnReleaseDbOperatorEvent)
                {
                    //异步调用事件
                    ThreadPool.QueueUserWorkItem(DoTriggerReleaseOperatorEvent, operatorName);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("TriggerReleaseOperatorEvent", "Catch an exception :" + e.Message);
            }
        }
        private void DoTriggerReleaseOperatorEvent(object operatorNameObj)
        {
            var operatorName = operatorNameObj as string;
            EargsReleaseDbOperator eargs = new EargsReleaseDbOperator();
            eargs.OperatorName = operatorName;
            EventHandlerTrigger.TriggerEvent<EargsReleaseDbOperator>(OnReleaseDbOperatorEvent, this, eargs);
        }
        #endregion
    }
}
