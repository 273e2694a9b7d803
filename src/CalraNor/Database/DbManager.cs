/*
 * Reads the "Database" configuration section, decrypts the Uid and Pwd values inside its MySQL
 * connection string, and passes the string and provider name to a DbOperatorFactory under the
 * default key. One lazily created instance holds this state for the whole process, and
 * CreateDbOperator and GlobalDbHelper rely on Init having succeeded. Failures while reading,
 * initialising or creating an operator are logged and not rethrown, so callers see null fields or
 * a null operator instead of an exception.
 */
using CalraNor.Common.Config;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using System;
using System.Configuration;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace CalraNor.Database
{
    /// <summary>
    /// Process-wide holder of the database settings. ReadConfiguration must run before Init, because
    /// Init passes on the connection string and provider that it reads.
    /// </summary>
    public class DbManager
    {
        private string dbConnStrContent;
        private string dbSorterProvider;
        public const string PARAMETER_OCCUPY_PREFIX = "?";
        public const string KEY_VAGUE_MORE = "*";
        public const string KEY_VAGUE_ONE = "_";
        private DbHelper dbHelper;
        private DbOperatorFactory dbFactory = null;

        public const string MYSQL_DEFAULT_KEY = "defaultM";

        public DbHelper GlobalDbHelper { get { return this.dbHelper; } }

        private static DbManager instance;

        public static DbManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbManager();
                }
                return instance;
            }
        }

        private DbManager()
        {
        }

        public void Init()
        {
            try
            {
                this.dbFactory = new DbOperatorFactory();
                // If ReadConfiguration failed, both values passed here are still null.
                this.dbFactory.Init(this.dbConnStrContent, this.dbSorterProvider, MYSQL_DEFAULT_KEY);
                // GetDatabaseName runs a regex over the connection string, so a null string throws
                // here; the catch logs it and leaves dbHelper null.
                this.dbHelper = new DbHelper(this.dbFactory, GetDatabaseName());
            }
            catch (Exception e)
            {
                Logger.LogError("DbManager.Init", e.Message);
            }
        }

        public void ReadConfiguration()
        {
            string methodName = "DbManager.ReadConfguration";
            try
            {
                ConfigSectionDatabase configSectionDB = (ConfigSectionDatabase)ConfigurationManager.GetSection("Database");

                // GetSection returns null when the section is absent, so this member access throws
                // and the catch logs it, leaving the fields unchanged.
                this.dbSorterProvider = configSectionDB.Mysql.Provider;
                string dataconnStr = configSectionDB.Mysql.ConnectionStrSorter;
                this.dbConnStrContent = ReviewConnStr(dataconnStr, "Uid", "Pwd");
                // Carriage returns and line feeds are stripped so that a value written over
                // several lines in the config file becomes one line; surrounding spaces are
                // trimmed.
                this.dbConnStrContent = this.dbConnStrContent.Replace("\r", "").Replace("\n", "").Trim(new char[] {' '});
            }
            catch (Exception ex)
            {
                Logger.LogError(methodName, "读取配置文件失败！" + ex.Message);
            }
        }

        public void ShutDown()
        {
            if (this.dbFactory != null)
                this.dbFactory.ShutDown();
        }
        /// <summary>
        /// 工厂方法创建数据库处理对象
        /// </summary>
        public DbOperator CreateDbOperator()
        {
            DbOperator dbOperator = null;
            try
            {
                // If Init failed, dbFactory is null, and the resulting exception is logged here,
                // so null is returned.
                dbOperator = this.dbFactory.CreateDbOperator();
            }
            catch (Exception e)
            {
                Logger.LogError("DbManager", "Failed Get DbOperator！" + e.Message);
            }
            return dbOperator;
        }

        // 从连接字符串中解析出Database字段的值
        private string GetDatabaseName()
        {
            // The match is lazy and case-sensitive and needs a closing semicolon:
            // "Server=h;Database=shop;Uid=u;" yields "shop". Because the loop overwrites, the last
            // match wins, and "" comes back when nothing matches.
            string pattern = "Database" + "\\=(.*?)\\;";
            MatchCollection mcs = Regex.Matches(this.dbConnStrContent, pattern);
            string databaseName = "";
            foreach (Match mc in mcs)
            {
                databaseName = mc.Groups[1].ToString();
            }
            return databaseName;
        }
        /// <summary>
        /// 获取完整的连接字符串
        /// </summary>
        private string ReviewConnStr(string conStr, string userId, string password)
        {
            // 从连接字符串中截取出Uid或Pwd
            string pattern = "(" + userId + "|" + password + ")\\=.*?\\;";
            // Only exact-case "Uid=" and "Pwd=" entries that end in a semicolon are matched.
            MatchCollection mcs = Regex.Matches(conStr, pattern);
            foreach (Match mc in mcs)
            {
                string oriCon = mc.Value;
                oriCon = oriCon.TrimEnd(new char[] { ';' });
                // For example, "Uid=abc;" becomes "Uid=abc" and then splits into ["Uid", "abc"].
                string[] ary = oriCon.Split(new char[] { '=' });
                if (ary[0].Equals(userId))
                {
                    ary[1] = Encryption.DecryptString(ary[1], "?P?#\u001DT6?");
                }
                else if (ary[0].Equals(password))
                {
                    ary[1] = Encryption.DecryptString(ary[1], "ozCKN?M\u0018");
                }
                string newCon = ary[0] + "=" + ary[1];
                // Replace swaps every occurrence of the original "key=value" text for the
                // decrypted form.
                conStr = conStr.Replace(oriCon, newCon);
            }
            return conStr;
        }
    }
}
