/*
 * Gives tests one shared database connection, set up the way the program does it, and helpers to
 * reset a table to known rows, insert a row and query.
 */
using CalraNor.Common.Log;
using CalraNor.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorleDex.Tests
{
    /// <summary>
    /// The database as the program joins it (settings, DbManager), plus row set-up for the tests.
    /// </summary>
    public static class TestDb
    {
        /// <summary>
        /// Runs once, before the first use of TestDb, so every helper finds logging and DbManager
        /// already initialized.
        /// </summary>
        static TestDb()
        {
            Logger.Instance.ReadConfiguration();
            DbManager.Instance.ReadConfiguration();
            DbManager.Instance.Init();
        }

        /// <summary>
        /// Empties the tables, then inserts the rows, each given as column/value pairs.
        /// </summary>
        public static void Reset(string table, params object[][] rows)
        {
            using (DbOperator opt = DbManager.Instance.CreateDbOperator())
            {
                // Truncate empties the table before inserting, so rows from earlier tests never
                // remain.
                opt.ExecuteUpdate("truncate " + table);
                foreach (object[] row in rows)
                {
                    Insert(opt, table, row);
                }
            }
        }

        public static void Insert(string table, params object[] row)
        {
            using (DbOperator opt = DbManager.Instance.CreateDbOperator())
            {
                Insert(opt, table, row);
            }
        }

        private static void Insert(DbOperator opt, string table, object[] row)
        {
            List<DbParameter> parameters = new List<DbParameter>();
            List<string> columns = new List<string>();
            for (int i = 0; i < row.Length; i += 2)
            {
                columns.Add((string)row[i]);
                parameters.Add(opt.CreateDbParameter("@p" + i, row[i + 1], row[i + 1] is int ? DbType.Int32 : DbType.String));
            }
            string sql = "insert into " + table + " (" + string.Join(",", columns) + ") values ("
                + string.Join(",", parameters.Select(p => p.ParameterName)) + ")";
            // Every insert must affect exactly one row, otherwise the test fails here.
            Assert.Equal(1, opt.ExecuteUpdate(sql, parameters));
        }

        public static DataTable Query(string sql)
        {
            return DbManager.Instance.GlobalDbHelper.QueryBySql(sql);
        }
    }
}
