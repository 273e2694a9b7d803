/*
 * SlotDao gives DaoBase only a table name and its keyword, order and date columns; everything else
 * comes from the framework. Each test calls FiveSlots, which resets the table through TestDb to
 * five known rows. It then drives counting, paging, pattern and date conditions, batch inserts,
 * deletes, a raw DbOperator, quote handling and an Excel round trip. Results are checked as slotId
 * lists, which rely on the slotId ordering. Maps builds condition dictionaries from alternating
 * name and value arguments.
 */
using CalraNor.Common;
using CalraNor.Common.Excel;
using CalraNor.Database;
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;
using CalraNor.Views.Tables;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace LorleDex.Tests
{
    /// <summary>
    /// A DAO of the framework's own kind over tt_trash_slots, with keyword, order and date columns.
    /// </summary>
    public class SlotDao : DaoBase
    {
        public override string GetTableName()
        {
            return "tt_trash_slots";
        }

        public override string[] GetKeywordsColumn()
        {
            // The keyword argument of the queries is matched against these two columns.
            return new string[] { "slotId", "typeName" };
        }

        public override string[] GetOrderColumn()
        {
            // Query results come back sorted by slotId, which every SlotIds assertion depends on.
            return new string[] { "slotId" };
        }

        public override string[] GetDateColumn()
        {
            // A DateBean condition on this column is applied as a range.
            return new string[] { "recordDate" };
        }
    }

    public class FrameworkDaoTests
    {
        /// <summary>
        /// Arguments alternate key and value. A ParamBean value is used as it is, and any other
        /// value, null included, is wrapped in a new ParamBean. An odd count runs past the end of
        /// the array.
        /// </summary>
        private static Dictionary<string, ParamBean> Maps(params object[] pairs)
        {
            Dictionary<string, ParamBean> maps = new Dictionary<string, ParamBean>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                maps.Add((string)pairs[i], pairs[i + 1] as ParamBean ?? new ParamBean(pairs[i + 1]));
            }
            return maps;
        }

        private static string[] SlotIds(PageDataBean page)
        {
            // Returns the slotId of each row in the order the query gave.
            return page.QueryDataTable.Rows.Cast<DataRow>().Select(row => row["slotId"].ToString()).ToArray();
        }

        private SlotDao FiveSlots()
        {
            // Replaces the table's contents with these rows, each written as column and value
            // pairs. Three rows have typeId 1 (A1, A2, B22), which the counting and delete tests
            // depend on.
            TestDb.Reset("tt_trash_slots",
                new object[] { "slotId", "A1", "typeId", 1, "typeName", "无信息", "recordDate", "2026-03-01 08:00:00" },
                new object[] { "slotId", "A2", "typeId", 1, "typeName", "无信息", "recordDate", "2026-03-02 08:00:00" },
                new object[] { "slotId", "B1", "typeId", 2, "typeName", "锁格超时", "recordDate", "2026-03-02 09:00:00" },
                new object[] { "slotId", "B22", "typeId", 1, "typeName", "无信息", "recordDate", "2026-03-03 08:00:00" },
                new object[] { "slotId", "C1", "typeId", 3, "typeName", "禁上传", "recordDate", "2026-03-04 08:00:00" });
            return new SlotDao();
        }

        [Fact]
        public void QueryCountsAndPagesByFieldsLikeKeywordAndDate()
        {
            SlotDao dao = FiveSlots();

            Dictionary<string, ParamBean> byType = Maps("typeId", "1");
            int count = dao.GetCountByCondition(byType, null, null, null);
            Assert.Equal(3, count);
            // Worked example: three matching rows, page size 2, page 2 gives the third row, B22.
            // The page count is 3 divided by 2, rounded up, which is 2.
            Assert.Equal(new[] { "B22" }, SlotIds(dao.GetPageData(2, 2, count, byType, null, null)));
            Assert.Equal(2, dao.GetPageData(2, 2, count, byType, null, null).PageCount);

            // An asterisk matches any run of characters, so A1 and A2 match. An underscore matches
            // exactly one character, so B1 matches and B22 does not.
            Assert.Equal(new[] { "A1", "A2" }, SlotIds(dao.GetPageData(25, 1, 2, Maps("slotId", "A*"), null, null)));
            Assert.Equal(new[] { "B1" }, SlotIds(dao.GetPageData(25, 1, 1, Maps("slotId", "B_"), null, null)));

            // The keyword is found in only one typeName, so exactly one row matches.
            Assert.Equal(1, dao.GetCountByCondition(null, "超时", null, null));
            Assert.Equal(new[] { "B1" }, SlotIds(dao.GetPageData(25, 1, 1, null, "超时", null)));

            Dictionary<string, ParamBean> byDate = Maps("recordDate", new ParamBean(new DateBean("2026-03-02 00:00:00", "2026-03-03 08:00:00"), 2));
            // Both ends of the range are inclusive. B22's time equals the upper bound and is
            // counted, and A1, earlier than the lower bound, is not.
            Assert.Equal(3, dao.GetCountByCondition(byDate, null, null, null));
            Assert.Equal(new[] { "A2", "B1", "B22" }, SlotIds(dao.GetPageData(25, 1, 3, byDate, null, null)));

            // Page size 0 is every row on one page.
            PageDataBean all = dao.GetPageData(0, 1, 5, null, null, null);
            Assert.Equal(5, all.QueryDataTable.Rows.Count);
            Assert.Equal(1, all.PageCount);
        }

        [Fact]
        public void ClearThenBatchAddWritesEveryBatch()
        {
            SlotDao dao = FiveSlots();
            // Empties the table and reports success, so the count that follows is 0.
            Assert.True(dao.TruncationData());
            Assert.Equal(0, dao.GetCountByCondition(null, null, null, null));
            List<Dictionary<string, ParamBean>> rows = Enumerable.Range(1, 7)
                .Select(i => Maps("slotId", "S" + i, "typeId", "1", "typeName", "无信息")).ToList();

            // Three statements of at most three rows, committed two statements at a time.
            Assert.Equal(7, dao.BatchAddData(rows, 3, 2));
            // S1 to S7 are single digits, so slotId order matches insertion order and every batch
            // must have been written.
            Assert.Equal(Enumerable.Range(1, 7).Select(i => "S" + i).ToArray(), SlotIds(dao.GetPageData(0, 1, 7, null, null, null)));

            // An empty cell (null) is written as empty text.
            Assert.Equal(1, dao.BatchAddData(new List<Dictionary<string, ParamBean>> { Maps("slotId", "S8", "typeId", "1", "typeName", null) }));
            // Matching an empty typeName finds the row, which shows the null cell was stored as
            // empty text.
            Assert.Equal(1, dao.IsDataExist(Maps("slotId", "S8", "typeName", "")));
        }

        [Fact]
        public void DeleteByConditionAndByAKeyColumnRemoveOnlyTheirRows()
        {
            SlotDao dao = FiveSlots();
            // The three typeId 1 rows go, leaving B1 and C1. The key-column delete then removes
            // B1.
            Assert.Equal(3, dao.DeleteDataInfoByCondition(Maps("typeId", "1"), null, null, null, null));
            Assert.Equal(1, dao.DaoDBHelper.DeleteDataForId(dao.GetTableName(), "slotId", "B1"));
            Assert.Equal(new[] { "C1" }, SlotIds(dao.GetPageData(0, 1, 1, null, null, null)));
        }

        [Fact]
        public void OneOperatorRunsStatementsAfterABatchAndKeepsNoResultOfAFailedQuery()
        {
            SlotDao dao = FiveSlots();
            using (DbOperator opt = DbManager.Instance.CreateDbOperator())
            {
                // A transactional batch and a plain update run on the same operator, one after the
                // other. Each reports one affected row.
                Assert.Equal(1, opt.ExecuteUpdateTrans(new List<string> { "delete from tt_trash_slots where slotId='A1'" }));
                Assert.Equal(1, opt.ExecuteUpdate("delete from tt_trash_slots where slotId='A2'"));
                opt.ExecuteQuery("select count(*) from tt_trash_slots");
                Assert.True(opt.Reader.Read());
                // Five rows minus the two deleted above leaves 3.
                Assert.Equal(3, System.Convert.ToInt32(opt.Reader[0]));
                opt.ExecuteQuery("select count(*) from no_such_table");
                // A failed query leaves Reader null, instead of keeping the previous result.
                Assert.Null(opt.Reader);
            }
            // A fresh query after the operator is disposed still sees both deletes.
            Assert.Equal(3, dao.GetCountByCondition(null, null, null, null));
        }

        [Fact]
        public void QuotesAndBackslashesComeBackUnchanged()
        {
            SlotDao dao = FiveSlots();
            // Single quotes and backslashes, including a trailing backslash. The string must
            // survive insert, an equality condition, a keyword search and IsDataExist unchanged.
            string name = "O'Brien \\ 'x'\\";
            Assert.Equal(1, dao.AddNewDataInfo(Maps("slotId", "Q1", "typeId", "1", "typeName", name)));

            PageDataBean page = dao.GetPageData(25, 1, 1, Maps("typeName", name), null, null);
            Assert.Equal(name, page.QueryDataTable.Rows[0]["typeName"]);
            Assert.Equal(1, dao.GetCountByCondition(null, "'x'", null, null));
            Assert.Equal(1, dao.IsDataExist(Maps("typeName", name)));
        }

        [Theory]
        [InlineData("slots.xlsx")]
        [InlineData("slots.xls")]
        public void ExportThenImportRestoresTheRows(string fileName)
        {
            SlotDao dao = FiveSlots();
            Dictionary<string, TableParams> fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", true, true, false, true, 1));
            fields.Add("slotId", new TableParams("slotId", "收容格口", false, true, true, true, 2));
            // typeId carries its key-to-text pairs. Export then shows the text, and the import
            // must map that text back to the numeric key, which the final check confirms.
            fields.Add("typeId", new TableParams("typeId", "收容类型", false, true, true, true, 2, ColumnType.TYPE_LIST, new Dictionary<string, PairInfo>
            {
                { "1", new PairInfo("1", "无信息") }, { "2", new PairInfo("2", "锁格超时") }, { "3", new PairInfo("3", "禁上传") }
            }));
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, true, 2, ColumnType.TIME));

            // As TableManager shows and exports a page: list keys as their text, headers for names.
            DataTable table = dao.GetPageData(0, 1, 5, null, null, null).QueryDataTable;
            // typeName has no entry in fields, so it is dropped from the exported sheet.
            table.Columns.Remove("typeName");
            table.Columns["typeId"].ReadOnly = false;
            table.Columns.Add("shown").SetOrdinal(1);
            foreach (DataRow row in table.Rows)
            {
                // Example: a row with typeId 2 gets the text of the pair stored under key "2".
                row["shown"] = fields["typeId"].Values[row["typeId"].ToString()].Value;
            }
            table.Columns.Remove("typeId");
            // The sheet's headers become the display names given in fields, the same names the
            // import reads the columns by.
            table.Columns["shown"].ColumnName = "收容类型";
            table.Columns["id"].ColumnName = "ID";
            table.Columns["slotId"].ColumnName = "收容格口";
            table.Columns["recordDate"].ColumnName = "记录时间";
            // The same temp path serves each format run, and the file is deleted only if every
            // assertion passes.
            string path = Path.Combine(Path.GetTempPath(), fileName);
            Assert.True(new ExportExcel().WriteExcel(table, path, null));

            // The table is emptied first, so the row count in the result comes from the import
            // alone.
            dao.TruncationData();
            string result = ImportExcel.Instance.ReadExcel(path, null, fields, dao, "", dao.GetTableName());

            // The result text reports 5 imported rows.
            Assert.Contains("导入5条", result);
            // Joins slotId, typeId and recordDate with '|' for each row in slotId order, so keys
            // and timestamps are compared as text. The id column is left out of the comparison.
            DataTable back = TestDb.Query("select concat_ws('|', slotId, typeId, recordDate) from tt_trash_slots order by slotId");
            Assert.Equal(new[] { "A1|1|2026-03-01 08:00:00", "A2|1|2026-03-02 08:00:00", "B1|2|2026-03-02 09:00:00", "B22|1|2026-03-03 08:00:00", "C1|3|2026-03-04 08:00:00" },
                back.Rows.Cast<DataRow>().Select(row => row[0].ToString()).ToArray());
            File.Delete(path);
        }
    }
}
