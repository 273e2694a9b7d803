/*
 * Drives the report, record, trash-slot and error-analysis DAOs through the same calls their
 * screens make, against tables reset by TestDb.Reset with each test's seed rows. ScreenCalls
 * rebuilds those calls. Maps builds the condition map with the date range under recordDate plus
 * typed text fields. Query asks for the count and then the first page using it, and AssertRow
 * checks one row's cells by position. Report tests seed rows inside and outside the range and on
 * today's date, then check per-platform pivots that end in a 合计 row. DAO singletons keep state
 * between tests, so DaoThruputGeneral's interval and DaoErrorReport's Data are set in every test
 * that relies on them.
 */
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;
using LorleDex.Business;
using LorleDex.Views.TableControls.Basics.Dao;
using LorleDex.Views.TableControls.Reports.Dao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TorviTro.Views.TableControls.ReportRorm.Dao;
using Xunit;

namespace LorleDex.Tests
{
    /// <summary>
    /// The DAO calls the screens make through TableManager, without the screens (WPF).
    /// </summary>
    internal static class ScreenCalls
    {
        /// <summary>
        /// Begin and End span the whole seeded day; rows on the following day fall outside them.
        /// </summary>
        public const string Begin = "2026-03-02 00:00:00";
        public const string End = "2026-03-02 23:59:59";
        /// <summary>
        /// Reaches the end of the day after Begin, so rows on both seeded days count.
        /// </summary>
        public const string EndNextDay = "2026-03-03 23:59:59";

        public static string Today
        {
            // Formatted like the date part of the seeded timestamps, so rows seeded as Today plus
            // a time land on the day 刷新 shows, and date keys in results compare equal to it.
            get { return DateTime.Now.ToString("yyyy-MM-dd"); }
        }

        /// <summary>
        /// The Instance of the DAO class a record screen names, as the DaoBase the screen hands
        /// TableManager.
        /// </summary>
        public static DaoBase Dao(string typeName)
        {
            // Passing true makes GetType throw when the name is not in DaoBase's assembly, so a
            // mistyped InlineData name fails with an error instead of a null.
            Type type = typeof(DaoBase).Assembly.GetType(typeName, true);
            // Instance is read as a static property, hence the null target.
            return (DaoBase)type.GetProperty("Instance").GetValue(null, null);
        }

        /// <summary>
        /// The maps DoQueryItem builds: the pickers' range under recordDate (the only date column
        /// the screens give pickers; the others get an empty bean), then each typed text field.
        /// </summary>
        public static Dictionary<string, ParamBean> Maps(DaoBase dao, string begin, string end, params string[] fields)
        {
            Dictionary<string, ParamBean> maps = new Dictionary<string, ParamBean>();
            foreach (string column in dao.GetDateColumn())
            {
                // Only recordDate gets the begin/end range, and other date columns are still
                // present with an empty bean; with null begin and end, recordDate still gets a
                // DateBean holding two nulls.
                maps.Add(column, column == "recordDate" ? new ParamBean(new DateBean(begin, end), 2) : new ParamBean(null));
            }
            // fields is read as name/value pairs: ("platId", "1") becomes maps["platId"] =
            // ParamBean("1"); an odd count throws at fields[i + 1].
            for (int i = 0; i < fields.Length; i += 2)
            {
                maps.Add(fields[i], new ParamBean(fields[i + 1]));
            }
            return maps;
        }

        /// <summary>
        /// DoRefreshTask: the count, then the first page with that count; maps == null is 刷新.
        /// </summary>
        public static DataTable Query(DaoBase dao, Dictionary<string, ParamBean> maps, out int count)
        {
            // A null keyword goes with null maps, as in 刷新; a query with maps uses an empty
            // keyword.
            string keyword = maps == null ? null : "";
            // The count comes first because GetPageData takes it; for the report DAOs it counts
            // pivot rows, 合计 included.
            count = dao.GetCountByCondition(maps, keyword, null, null);
            // Page size 25, page 1: every seed here stays well under 25 result rows, so the first
            // page holds the whole result.
            PageDataBean page = dao.GetPageData(25, 1, count, maps, keyword, null, null, null);
            Assert.NotNull(page);
            return page.QueryDataTable;
        }

        /// <summary>
        /// The one row whose keyColumn reads key has these values in these comma-separated columns.
        /// </summary>
        public static void AssertRow(DataTable table, string keyColumn, string key, string columns, params int[] values)
        {
            // Keys compare as text, so an int platId of 1 matches "1" and the 合计 row matches by
            // its label.
            DataRow[] rows = table.Rows.Cast<DataRow>().Where(r => r[keyColumn].ToString() == key).ToArray();
            // The failure message lists the keys that were found, so a missing or duplicated key
            // shows what came back instead.
            Assert.True(rows.Length == 1, key + " not once in " + string.Join(", ", table.Rows.Cast<DataRow>().Select(r => r[keyColumn])));
            DataRow row = rows[0];
            string[] names = columns.Split(',');
            for (int i = 0; i < names.Length; i++)
            {
                // values pairs with names by position, so it needs at least as many entries as
                // there are column names; each cell goes through Convert.ToInt32 whatever its
                // stored type.
                Assert.True(values[i] == Convert.ToInt32(row[names[i]]), key + " " + names[i] + ": expected " + values[i] + ", got " + row[names[i]]);
            }
        }
    }

    /// <summary>
    /// Most reports get three checks: the seeded date range, the same range with one typed
    /// platform, and 刷新, which shows only today's rows.
    /// </summary>
    public class ReportDaoTests
    {
        private static string Today
        {
            get { return ScreenCalls.Today; }
        }

        // ---- 供件效率（1周）: efficiencyNum summed per hour and platform, 2026-03-02 only.
        private static DaoBase SeedEfficiency()
        {
            // In range, platform 1 has 5 at 08:15 and 3 at 08:40, so its 8点 is 8; platform 2 has 4
            // at 09:10. The next-day row and today's row fall outside Begin..End.
            TestDb.Reset("tt_efficiency_minute",
                new object[] { "platId", 1, "efficiencyNum", 5, "recordDate", "2026-03-02 08:15:00" },
                new object[] { "platId", 1, "efficiencyNum", 3, "recordDate", "2026-03-02 08:40:00" },
                new object[] { "platId", 2, "efficiencyNum", 4, "recordDate", "2026-03-02 09:10:00" },
                new object[] { "platId", 1, "efficiencyNum", 7, "recordDate", "2026-03-03 08:00:00" },
                new object[] { "platId", 2, "efficiencyNum", 9, "recordDate", Today + " 10:00:00" });
            return DaoPackOnInfo.Instance;
        }

        [Fact]
        public void PackOnInfoSumsEfficiencyPerHourAndPlatformInTheDateRange()
        {
            DaoBase dao = SeedEfficiency();
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.End), out int count);
            // Three rows, platforms 1 and 2 plus 合计, so the count includes the totals row.
            Assert.Equal(3, count);
            Assert.Equal(3, table.Rows.Count);
            ScreenCalls.AssertRow(table, "platId", "1", "8点,9点,总计", 8, 0, 8);
            ScreenCalls.AssertRow(table, "platId", "2", "8点,9点,总计", 0, 4, 4);
            // 合计 adds the platform rows column by column: 8+0, 0+4, and 8+4 = 12.
            ScreenCalls.AssertRow(table, "platId", "合计", "8点,9点,总计", 8, 4, 12);
        }

        [Fact]
        public void PackOnInfoNarrowsToTheTypedPlatform()
        {
            DaoBase dao = SeedEfficiency();
            // Typing platform 1 leaves its own row and a 合计 equal to it, so the count drops to 2.
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.End, "platId", "1"), out int count);
            Assert.Equal(2, count);
            Assert.Equal(2, table.Rows.Count);
            ScreenCalls.AssertRow(table, "platId", "1", "8点,总计", 8, 8);
            ScreenCalls.AssertRow(table, "platId", "合计", "8点,总计", 8, 8);
        }

        [Fact]
        public void PackOnInfoRefreshShowsToday()
        {
            DaoBase dao = SeedEfficiency();
            // Only today's 10:00 row, platform 2 with 9, is left, giving its row and 合计.
            DataTable table = ScreenCalls.Query(dao, null, out int count);
            Assert.Equal(2, count);
            ScreenCalls.AssertRow(table, "platId", "2", "10点,总计", 9, 9);
            ScreenCalls.AssertRow(table, "platId", "合计", "10点,总计", 9, 9);
        }

        // ---- tt_zenlalin_packet_on for 供件效率（历史）, 按日统计, 每日峰值 and 间隔统计:
        // 2026-03-02: plat 1 at 08:05, 08:20; plat 2 at 08:25, 09:40. 2026-03-03: plat 1 at 10:10,
        // 11:50. Outside: 2026-03-01 08:00. Today: plat 2 at 10:00, plat 1 at 10:30.
        private static void SeedPacketOn()
        {
            TestDb.Reset("tt_zenlalin_packet_on",
                new object[] { "barcode", "P1", "platId", 1, "recordDate", "2026-03-02 08:05:00" },
                new object[] { "barcode", "P2", "platId", 1, "recordDate", "2026-03-02 08:20:00" },
                new object[] { "barcode", "P3", "platId", 2, "recordDate", "2026-03-02 08:25:00" },
                new object[] { "barcode", "P4", "platId", 2, "recordDate", "2026-03-02 09:40:00" },
                new object[] { "barcode", "P5", "platId", 1, "recordDate", "2026-03-03 10:10:00" },
                new object[] { "barcode", "P6", "platId", 1, "recordDate", "2026-03-03 11:50:00" },
                new object[] { "barcode", "P7", "platId", 1, "recordDate", "2026-03-01 08:00:00" },
                new object[] { "barcode", "T1", "platId", 2, "recordDate", Today + " 10:00:00" },
                new object[] { "barcode", "T2", "platId", 1, "recordDate", Today + " 10:30:00" });
        }

        [Fact]
        public void PackOnInfoExtendCountsParcelsPerHourAndPlatformInTheDateRange()
        {
            SeedPacketOn();
            DaoBase dao = DaoPackOnInfoExtend.Instance;
            // Within Begin..EndNextDay, platform 1 has P1 and P2 in 8点, P5 in 10点 and P6 in 11点, 4
            // in all; platform 2 has P3 in 8点 and P4 in 9点, 2 in all. P7 and today's rows fall
            // outside.
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.EndNextDay), out int count);
            Assert.Equal(3, count);
            Assert.Equal(3, table.Rows.Count);
            ScreenCalls.AssertRow(table, "platId", "1", "8点,9点,10点,11点,总计", 2, 0, 1, 1, 4);
            ScreenCalls.AssertRow(table, "platId", "2", "8点,9点,10点,11点,总计", 1, 1, 0, 0, 2);
            // Each hour's 合计 adds both platforms, so 8点 is 2+1 = 3.
            ScreenCalls.AssertRow(table, "platId", "合计", "8点,9点,10点,11点,总计", 3, 1, 1, 1, 6);
        }

        [Fact]
        public void PackOnInfoExtendNarrowsToTheTypedPlatform()
        {
            SeedPacketOn();
            DaoBase dao = DaoPackOnInfoExtend.Instance;
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.EndNextDay, "platId", "2"), out int count);
            Assert.Equal(2, count);
            Assert.Equal(2, table.Rows.Count);
            // Only platform 2's P3 and P4 remain, so its row and 合计 are equal.
            ScreenCalls.AssertRow(table, "platId", "2", "8点,9点,总计", 1, 1, 2);
            ScreenCalls.AssertRow(table, "platId", "合计", "8点,9点,总计", 1, 1, 2);
        }

        [Fact]
        public void PackOnInfoExtendRefreshShowsToday()
        {
            SeedPacketOn();
            // T1 (platform 2, 10:00) and T2 (platform 1, 10:30) share 10点, so 合计 shows 2.
            DataTable table = ScreenCalls.Query(DaoPackOnInfoExtend.Instance, null, out int count);
            Assert.Equal(3, count);
            ScreenCalls.AssertRow(table, "platId", "1", "10点,总计", 1, 1);
            ScreenCalls.AssertRow(table, "platId", "2", "10点,总计", 1, 1);
            ScreenCalls.AssertRow(table, "platId", "合计", "10点,总计", 2, 2);
        }

        // The count of 按日统计 and 每日峰值 is platforms + 合计 (as in the other reports), their
        // page one row per day; their pages do not read platId (their screens have no such field).
        [Fact]
        public void PackOnByMonthCountsParcelsPerDayInTheDateRange()
        {
            SeedPacketOn();
            DaoBase dao = DaoPackOnByMonth.Instance;
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.EndNextDay), out int count);
            // The count is 3 while the page has 2 rows: the count follows platforms plus 合计, the
            // page follows days.
            Assert.Equal(3, count);
            Assert.Equal(2, table.Rows.Count);
            // P1 to P4 fall on Begin's day and P5 and P6 on the next.
            ScreenCalls.AssertRow(table, "date", "2026-03-02", "num", 4);
            ScreenCalls.AssertRow(table, "date", "2026-03-03", "num", 2);
        }

        [Fact]
        public void PackOnByMonthCountNarrowsToTheTypedPlatform()
        {
            SeedPacketOn();
            DaoBase dao = DaoPackOnByMonth.Instance;
            // With platform 2 typed, the count is 2, its row plus 合计, even though the page does
            // not narrow.
            Assert.Equal(2, dao.GetCountByCondition(ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.EndNextDay, "platId", "2"), "", null, null));
        }

        [Fact]
        public void PackOnByMonthRefreshShowsToday()
        {
            SeedPacketOn();
            DataTable table = ScreenCalls.Query(DaoPackOnByMonth.Instance, null, out int count);
            Assert.Equal(3, count);
            // Today's T1 and T2 make one day row with 2 parcels, while the count stays at
            // platforms plus 合计.
            Assert.Equal(1, table.Rows.Count);
            ScreenCalls.AssertRow(table, "date", Today, "num", 2);

            // A date range without dates is today too.
            table = ScreenCalls.Query(DaoPackOnByMonth.Instance, ScreenCalls.Maps(DaoPackOnByMonth.Instance, null, null), out count);
            Assert.Equal(3, count);
            ScreenCalls.AssertRow(table, "date", Today, "num", 2);
        }

        [Fact]
        public void MaxPackOnByDayKeepsEachDaysBusiestHour()
        {
            SeedPacketOn();
            DaoBase dao = DaoMaxPackOnByDay.Instance;
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.EndNextDay), out int count);
            Assert.Equal(3, count);
            Assert.Equal(2, table.Rows.Count);
            // On Begin's day, 8点 holds P1, P2 and P3 across both platforms, 3, beating 9点's 1. On
            // the next day, 10点 and 11点 hold one each, so the peak is 1.
            ScreenCalls.AssertRow(table, "date", "2026-03-02", "num", 3);
            ScreenCalls.AssertRow(table, "date", "2026-03-03", "num", 1);
        }

        [Fact]
        public void MaxPackOnByDayCountNarrowsToTheTypedPlatform()
        {
            SeedPacketOn();
            DaoBase dao = DaoMaxPackOnByDay.Instance;
            Assert.Equal(2, dao.GetCountByCondition(ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.EndNextDay, "platId", "2"), "", null, null));
        }

        [Fact]
        public void MaxPackOnByDayRefreshShowsToday()
        {
            SeedPacketOn();
            // T1 and T2 both fall in 10点, so today's busiest hour holds 2.
            DataTable table = ScreenCalls.Query(DaoMaxPackOnByDay.Instance, null, out int count);
            Assert.Equal(3, count);
            Assert.Equal(1, table.Rows.Count);
            ScreenCalls.AssertRow(table, "date", Today, "num", 2);

            // A date range without dates is today too.
            table = ScreenCalls.Query(DaoMaxPackOnByDay.Instance, ScreenCalls.Maps(DaoMaxPackOnByDay.Instance, null, null), out count);
            Assert.Equal(3, count);
            ScreenCalls.AssertRow(table, "date", Today, "num", 2);
        }

        // 间隔统计: the screen's interval box calls setInterval; the count is the number of buckets.
        [Fact]
        public void ThruputCountsParcelsPerIntervalInTheDateRange()
        {
            SeedPacketOn();
            // The interval is set on the singleton before each query, because a value left by
            // another test would change the buckets.
            DaoThruputGeneral.Instance.setInterval("30");
            DaoBase dao = DaoThruputGeneral.Instance;
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.EndNextDay), out int count);
            Assert.Equal(4, count);
            Assert.Equal(4, table.Rows.Count);
            // With 30-minute buckets keyed by their start, P1 08:05, P2 08:20 and P3 08:25 fall in
            // 08:00. P4 09:40 falls in 09:30, P5 10:10 in 10:00 and P6 11:50 in 11:30.
            ScreenCalls.AssertRow(table, "tpkey", "2026-03-02 08:00:00", "total", 3);
            ScreenCalls.AssertRow(table, "tpkey", "2026-03-02 09:30:00", "total", 1);
            ScreenCalls.AssertRow(table, "tpkey", "2026-03-03 10:00:00", "total", 1);
            ScreenCalls.AssertRow(table, "tpkey", "2026-03-03 11:30:00", "total", 1);
        }

        [Fact]
        public void ThruputCountsParcelsPerDayWithTheWholeDayInterval()
        {
            SeedPacketOn();
            // 1440 minutes is one day, so each bucket starts at midnight: P1 to P4 make 4 on
            // Begin's day, P5 and P6 make 2 on the next.
            DaoThruputGeneral.Instance.setInterval("1440");
            DaoBase dao = DaoThruputGeneral.Instance;
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.EndNextDay), out int count);
            Assert.Equal(2, count);
            ScreenCalls.AssertRow(table, "tpkey", "2026-03-02 00:00:00", "total", 4);
            ScreenCalls.AssertRow(table, "tpkey", "2026-03-03 00:00:00", "total", 2);
        }

        [Fact]
        public void ThruputNarrowsToThePlatform()
        {
            SeedPacketOn();
            DaoThruputGeneral.Instance.setInterval("30");
            DaoBase dao = DaoThruputGeneral.Instance;
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.EndNextDay, "platId", "2"), out int count);
            Assert.Equal(2, count);
            // Platform 2's P3 at 08:25 and P4 at 09:40 land in two separate buckets.
            ScreenCalls.AssertRow(table, "tpkey", "2026-03-02 08:00:00", "total", 1);
            ScreenCalls.AssertRow(table, "tpkey", "2026-03-02 09:30:00", "total", 1);
        }

        [Fact]
        public void ThruputRefreshCountsEveryDay()
        {
            // Unlike the other reports there is no fall-back to today: 刷新 buckets the whole table.
            SeedPacketOn();
            DaoThruputGeneral.Instance.setInterval("30");
            DataTable table = ScreenCalls.Query(DaoThruputGeneral.Instance, null, out int count);
            // All nine rows are bucketed: P7's 08:00, two buckets on Begin's day, two on the next
            // day, and today's 10:00 and 10:30 make seven.
            Assert.Equal(7, count);
            Assert.Equal(7, table.Rows.Count);
            ScreenCalls.AssertRow(table, "tpkey", "2026-03-01 08:00:00", "total", 1);
            ScreenCalls.AssertRow(table, "tpkey", "2026-03-02 08:00:00", "total", 3);
            ScreenCalls.AssertRow(table, "tpkey", Today + " 10:00:00", "total", 1);
            ScreenCalls.AssertRow(table, "tpkey", Today + " 10:30:00", "total", 1);
        }

        // ---- 收容统计: droppedErrorCode 1/2 are 收容 (异常口); destinationCode '0' means no slot.
        private static DaoBase SeedPacketOff()
        {
            TestDb.Reset("tt_zenlalin_packet_off",
                new object[] { "platId", 1, "droppedErrorCode", 0, "destinationCode", "1110|1111", "recordDate", "2026-03-02 08:00:00" },
                new object[] { "platId", 1, "droppedErrorCode", 1, "destinationCode", "0", "recordDate", "2026-03-02 09:00:00" },
                new object[] { "platId", 1, "droppedErrorCode", 2, "destinationCode", "1110", "recordDate", "2026-03-02 10:00:00" },
                new object[] { "platId", 2, "droppedErrorCode", 0, "destinationCode", "1112", "recordDate", "2026-03-02 11:00:00" },
                new object[] { "platId", 2, "droppedErrorCode", 2, "destinationCode", "0", "recordDate", "2026-03-02 12:00:00" },
                new object[] { "platId", 2, "droppedErrorCode", 1, "destinationCode", "0", "recordDate", "2026-03-03 08:00:00" },
                new object[] { "platId", 1, "droppedErrorCode", 2, "destinationCode", "1113", "recordDate", Today + " 10:00:00" });
            return DaoPackOffInfo.Instance;
        }

        /// <summary>
        /// AssertRow pairs the values passed after this string with these columns in this order.
        /// </summary>
        private const string PackOffColumns = "总计,正常分拣,异常口,锁格超时收容,无格口收容";

        [Fact]
        public void PackOffInfoSplitsDropsPerPlatformInTheDateRange()
        {
            DaoBase dao = SeedPacketOff();
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.End), out int count);
            Assert.Equal(3, count);
            Assert.Equal(3, table.Rows.Count);
            // Platform 1 in range: code 0 counts as 正常分拣. Code 1 with destination '0' counts in
            // 异常口 and 无格口收容. Code 2 with destination 1110 counts in 异常口 and 锁格超时收容. That gives
            // 3,1,2,1,1.
            ScreenCalls.AssertRow(table, "platId", "1", PackOffColumns, 3, 1, 2, 1, 1);
            // Platform 2 in range: code 0 is 正常分拣, and code 2 with destination '0' counts in 异常口
            // and 无格口收容, not in 锁格超时收容. Its next-day code 1 row is outside the range.
            ScreenCalls.AssertRow(table, "platId", "2", PackOffColumns, 2, 1, 1, 0, 1);
            ScreenCalls.AssertRow(table, "platId", "合计", PackOffColumns, 5, 2, 3, 1, 2);
        }

        [Fact]
        public void PackOffInfoNarrowsToTheTypedPlatform()
        {
            DaoBase dao = SeedPacketOff();
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.End, "platId", "2"), out int count);
            Assert.Equal(2, count);
            Assert.Equal(2, table.Rows.Count);
            ScreenCalls.AssertRow(table, "platId", "2", PackOffColumns, 2, 1, 1, 0, 1);
            ScreenCalls.AssertRow(table, "platId", "合计", PackOffColumns, 2, 1, 1, 0, 1);
        }

        [Fact]
        public void PackOffInfoRefreshShowsToday()
        {
            DaoBase dao = SeedPacketOff();
            DataTable table = ScreenCalls.Query(dao, null, out int count);
            Assert.Equal(2, count);
            // Today's only row is platform 1, code 2 with destination 1113, so it is one 异常口 and
            // one 锁格超时收容.
            ScreenCalls.AssertRow(table, "platId", "1", PackOffColumns, 1, 0, 1, 1, 0);
            ScreenCalls.AssertRow(table, "platId", "合计", PackOffColumns, 1, 0, 1, 1, 0);
        }

        // ---- 无信息统计: slotsFlag 0 有信息件, 1 无信息件.
        private static DaoBase SeedScanInfo()
        {
            TestDb.Reset("tt_zenlalin_scanned_info",
                new object[] { "platId", 1, "slotsFlag", 0, "recordDate", "2026-03-02 08:00:00" },
                new object[] { "platId", 1, "slotsFlag", 1, "recordDate", "2026-03-02 09:00:00" },
                new object[] { "platId", 1, "slotsFlag", 0, "recordDate", "2026-03-02 10:00:00" },
                new object[] { "platId", 2, "slotsFlag", 1, "recordDate", "2026-03-02 11:00:00" },
                new object[] { "platId", 2, "slotsFlag", 0, "recordDate", "2026-03-03 08:00:00" },
                new object[] { "platId", 2, "slotsFlag", 1, "recordDate", Today + " 10:00:00" });
            return DaoScanInfo.Instance;
        }

        [Fact]
        public void ScanInfoSplitsScansPerPlatformInTheDateRange()
        {
            DaoBase dao = SeedScanInfo();
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.End), out int count);
            Assert.Equal(3, count);
            Assert.Equal(3, table.Rows.Count);
            // In range, platform 1 has slotsFlag 0, 1, 0, so 2 有信息件 and 1 无信息件; platform 2 has one
            // slotsFlag 1 row, because its next-day row is outside.
            ScreenCalls.AssertRow(table, "platId", "1", "总计,有信息件,无信息件", 3, 2, 1);
            ScreenCalls.AssertRow(table, "platId", "2", "总计,有信息件,无信息件", 1, 0, 1);
            ScreenCalls.AssertRow(table, "platId", "合计", "总计,有信息件,无信息件", 4, 2, 2);
        }

        [Fact]
        public void ScanInfoNarrowsToTheTypedPlatform()
        {
            DaoBase dao = SeedScanInfo();
            DataTable table = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.End, "platId", "1"), out int count);
            Assert.Equal(2, count);
            Assert.Equal(2, table.Rows.Count);
            ScreenCalls.AssertRow(table, "platId", "1", "总计,有信息件,无信息件", 3, 2, 1);
            ScreenCalls.AssertRow(table, "platId", "合计", "总计,有信息件,无信息件", 3, 2, 1);
        }

        [Fact]
        public void ScanInfoRefreshShowsToday()
        {
            DaoBase dao = SeedScanInfo();
            DataTable table = ScreenCalls.Query(dao, null, out int count);
            Assert.Equal(2, count);
            // Today's only row is platform 2 with slotsFlag 1, so it and 合计 read 1,0,1.
            ScreenCalls.AssertRow(table, "platId", "2", "总计,有信息件,无信息件", 1, 0, 1);
            ScreenCalls.AssertRow(table, "platId", "合计", "总计,有信息件,无信息件", 1, 0, 1);
        }
    }

    /// <summary>
    /// Each case names a DAO by its full type name, then its table and the name/value pairs its
    /// screen's text fields send.
    /// </summary>
    public class RecordDaoTests
    {
        /// <summary>
        /// Each record screen's query with every one of its text condition fields typed and its
        /// date range: row 1 matches, row 2 is the same a day later, rows 3.. differ in one field
        /// each, so only row 1 comes back.
        /// </summary>
        [Theory]
        [InlineData("LorleDex.Views.TableControls.Basics.Dao.DaoBarcodeSlotsInfo", "tt_zenlalin_scanned_info",
            "barcode", "B1", "platId", "1", "slotsFlag", "0", "bussinessType", "express")]
        [InlineData("TorviTro.Views.TableControls.Basics.Dao.DaoPacketOn", "tt_zenlalin_packet_on",
            "barcode", "B1", "carId", "7", "platId", "1")]
        [InlineData("TorviTro.Views.TableControls.Basics.Dao.DaoSlotPackage", "tt_zenlalin_slot_pack",
            "slotId", "101", "packageNum", "3", "slotFlag", "1", "packCode", "PK1")]
        [InlineData("TorviTro.Views.TableControls.Basics.Dao.DaoVideoComplement", "tt_zenlalin_video_result",
            "barCode", "B1", "carId", "7", "platId", "1", "slots", "101", "result", "ok", "cpFlag", "A1")]
        [InlineData("LorleDex.Views.TableControls.Basics.Dao.DaoPacketOff", "tt_zenlalin_packet_off",
            "barcode", "B1", "platId", "1", "carId", "7", "logicSlot", "L1", "slotSource", "S1",
            "destinationCode", "1110|1111", "droppedSlot", "1110", "droppedErrorCode", "2", "interceptFlag", "1", "obrNumber", "1")]
        [InlineData("TorviTro.Views.TableControls.Basics.Dao.DaoMachineInfo", "tt_zenlalin_machine_status",
            "machineIp", "10.0.0.1", "machineName", "PLC1", "machineStatus", "run")]
        public void RecordScreenQueryKeepsTheRowsMatchingItsFieldsAndDateRange(string daoType, string table, params string[] fields)
        {
            // Rows 1 and 2 differ only in date; row 2's date is past End, so its absence shows the
            // date range is applied.
            List<object[]> rows = new List<object[]>
            {
                fields.Concat(new[] { "recordDate", "2026-03-02 10:00:00" }).ToArray<object>(),
                fields.Concat(new[] { "recordDate", "2026-03-03 10:00:00" }).ToArray<object>()
            };
            // Odd indexes hold the values; each pass adds a row that copies every field with just
            // that one value changed.
            for (int i = 1; i < fields.Length; i += 2)
            {
                // Cloning keeps fields itself unchanged for row 1 and for the condition maps.
                string[] other = (string[])fields.Clone();
                // Appending keeps the original as a prefix, e.g. "B1" becomes "B19" and "1"
                // becomes "19", so a DAO that matched by prefix or substring would return these
                // rows and fail the count.
                other[i] += "9";
                rows.Add(other.Concat(new[] { "recordDate", "2026-03-02 10:00:00" }).ToArray<object>());
            }
            // Row 1 is inserted first, and the final check expects it back with id 1.
            TestDb.Reset(table, rows.ToArray());
            DaoBase dao = ScreenCalls.Dao(daoType);

            // Every field pair goes to Maps as a typed condition, together with the Begin..End
            // range.
            DataTable result = ScreenCalls.Query(dao, ScreenCalls.Maps(dao, ScreenCalls.Begin, ScreenCalls.End, fields), out int count);

            Assert.Equal(1, count);
            // Assert.Single fails on zero or several rows, then the id confirms the one row is row
            // 1.
            Assert.Equal("1", Assert.Single(result.Rows.Cast<DataRow>())["id"].ToString());
        }
    }

    /// <summary>
    /// 收容设置: the maps DoAddNewItem, DoCheckAddCondition and DoUpdateItem build from the edit
    /// panel's slotId, typeId, typeName; delete by the row's id.
    /// </summary>
    public class TrashSlotsDaoTests
    {
        /// <summary>
        /// Builds the same three-entry map for add, existence check and update, with every value
        /// passed as a string, typeId included.
        /// </summary>
        private static Dictionary<string, ParamBean> Slot(string slotId, string typeId, string typeName)
        {
            return new Dictionary<string, ParamBean>
            {
                { "slotId", new ParamBean(slotId) }, { "typeId", new ParamBean(typeId) }, { "typeName", new ParamBean(typeName) }
            };
        }

        private static string Rows()
        {
            // Lists rows in id order as "id,slotId,typeId,typeName" joined by ';', so one string
            // comparison checks the whole table.
            return string.Join(";", TestDb.Query("select id, slotId, typeId, typeName from tt_trash_slots order by id").Rows
                .Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
        }

        [Fact]
        public void TrashSlotIsAddedOnceAndTheSameSlotIsThenRefused()
        {
            TestDb.Reset("tt_trash_slots", new object[] { "slotId", "200", "typeId", 2, "typeName", "锁格超时" });
            DaoBase dao = DaoTrashSlotsInfo.Instance;

            // Slot 201 is not present yet, so the check returns 0.
            Assert.Equal(0, dao.IsDataExist(Slot("201", "1", "无信息")));
            // The add reports one affected row; after it, the same map is found.
            Assert.Equal(1, dao.AddNewDataInfo(Slot("201", "1", "无信息")));
            Assert.True(dao.IsDataExist(Slot("201", "1", "无信息")) > 0);
            // The new row gets id 2, after the seeded row, which is unchanged.
            Assert.Equal("1,200,2,锁格超时;2,201,1,无信息", Rows());
            // Both rows, the seeded one and the added one, must have a recordDate.
            Assert.Equal(2, Convert.ToInt32(TestDb.Query("select count(*) from tt_trash_slots where recordDate is not null").Rows[0][0]));
        }

        [Fact]
        public void TrashSlotEditChangesOnlyThatRow()
        {
            TestDb.Reset("tt_trash_slots",
                new object[] { "slotId", "200", "typeId", 2, "typeName", "锁格超时" },
                new object[] { "slotId", "201", "typeId", 1, "typeName", "无信息" });

            // The id is passed as the string "2"; all three fields of that row change, and row 1
            // stays as seeded.
            Assert.Equal(1, DaoTrashSlotsInfo.Instance.UpdateDataById(Slot("202", "3", "禁上传"), "2"));
            Assert.Equal("1,200,2,锁格超时;2,202,3,禁上传", Rows());
        }

        [Fact]
        public void TrashSlotDeleteRemovesOnlyThatRow()
        {
            TestDb.Reset("tt_trash_slots",
                new object[] { "slotId", "200", "typeId", 2, "typeName", "锁格超时" },
                new object[] { "slotId", "201", "typeId", 1, "typeName", "无信息" });

            // Deleting id 1 reports one row and leaves only id 2.
            Assert.Equal(1, DaoTrashSlotsInfo.Instance.DeleteDataInfoById("1"));
            Assert.Equal("2,201,1,无信息", Rows());
        }
    }

    public class ErrorAnalysisTests
    {
        [Fact]
        public void ErrorCodeDefReadsBothCodeTables()
        {
            // A singleton that keeps earlier entries: codes only this test uses.
            TestDb.Reset("tb_exception_code",
                new object[] { "exceptionCode", 901, "exceptionReason", "锁格超时" },
                new object[] { "exceptionCode", 902, "exceptionReason", "无信息" });
            // Code 901 is in both tables with different reasons, so the assertions show which
            // table each lookup reads.
            TestDb.Reset("tb_infeed_fail_code", new object[] { "exceptionCode", 901, "exceptionReason", "扫描失败" });

            // Init runs after seeding, so it loads these rows.
            ErrorCodeDef.Instance.Init();

            Assert.Equal("锁格超时", ErrorCodeDef.Instance.GetFailReason(901));
            Assert.Equal("无信息", ErrorCodeDef.Instance.GetFailReason(902));
            Assert.Equal("扫描失败", ErrorCodeDef.Instance.GetInfeedFailReason(901));
            // A code missing from a table yields an empty string: 902 exists only in
            // tb_exception_code, and 999 exists in neither.
            Assert.Equal("", ErrorCodeDef.Instance.GetInfeedFailReason(902));
            Assert.Equal("", ErrorCodeDef.Instance.GetFailReason(999));
        }

        /// <summary>
        /// The part of 错误分析 outside the WPF screen: its three barcode lookups go through
        /// DaoErrorReport.GetDataTable, and the grid reads the result it sets on Data through the
        /// DAO's count and page.
        /// </summary>
        [Fact]
        public void ErrorReportLooksUpTheBarcodesAndServesTheResultTable()
        {
            // E1 is in all three tables; X1 is only in the drop table and is left out by the
            // barcode lists below.
            TestDb.Reset("tt_zenlalin_packet_off",
                new object[] { "barcode", "E1", "platId", 1, "carId", 7, "destinationCode", "1110", "droppedSlot", "1111",
                    "droppedErrorCode", 0, "recordDate", "2026-03-02 08:02:00" },
                new object[] { "barcode", "X1", "platId", 1, "carId", 8, "destinationCode", "1110", "droppedSlot", "1110",
                    "droppedErrorCode", 0, "recordDate", "2026-03-02 08:03:00" });
            TestDb.Reset("tt_zenlalin_packet_on", new object[] { "barcode", "E1", "platId", 1, "carId", 7, "recordDate", "2026-03-02 08:01:00" });
            TestDb.Reset("tt_zenlalin_scanned_info", new object[] { "barcode", "E1", "platId", 1, "recordDate", "2026-03-02 08:00:00" });
            DaoErrorReport dao = DaoErrorReport.Instance;
            // Data is cleared first because the singleton may hold a table from another test; with
            // no Data the count is 0.
            dao.Data = null;
            Assert.Equal(0, dao.GetCountByCondition(null, null, null, null));

            // E2 is in no table, so each lookup returns only E1's row.
            DataTable off = dao.GetDataTable("SELECT barcode,carId,platId,destinationCode,droppedSlot,droppedErrorCode,recordDate from tt_zenlalin_packet_off where barcode in ('E1','E2')");
            DataTable on = dao.GetDataTable("SELECT barcode,platId,recordDate,carId from tt_zenlalin_packet_on where barcode in ('E1','E2')");
            DataTable scan = dao.GetDataTable("SELECT barcode,platId,recordDate from tt_zenlalin_scanned_info where barcode in ('E1','E2')");
            DataRow dropped = Assert.Single(off.Rows.Cast<DataRow>());
            // The first six cells follow the SELECT order: barcode, carId, platId,
            // destinationCode, droppedSlot, droppedErrorCode.
            Assert.Equal("E1|7|1|1110|1111|0", string.Join("|", dropped.ItemArray.Take(6)));
            // Each table's time is parsed back from text and compared as a value: drop at 08:02,
            // on at 08:01, scan at 08:00.
            Assert.Equal(new DateTime(2026, 3, 2, 8, 2, 0), Convert.ToDateTime(dropped["recordDate"].ToString()));
            Assert.Equal(new DateTime(2026, 3, 2, 8, 1, 0), Convert.ToDateTime(Assert.Single(on.Rows.Cast<DataRow>())["recordDate"].ToString()));
            Assert.Equal(new DateTime(2026, 3, 2, 8, 0, 0), Convert.ToDateTime(Assert.Single(scan.Rows.Cast<DataRow>())["recordDate"].ToString()));

            // A one-column 运单号 table with two barcodes is set as Data.
            DataTable result = new DataTable();
            result.Columns.Add("运单号");
            result.Rows.Add("E1");
            result.Rows.Add("E2");
            dao.Data = result;
            // With Data set, the count is its row count and the page returns its rows in order.
            DataTable page = ScreenCalls.Query(dao, null, out int count);
            Assert.Equal(2, count);
            Assert.Equal(new[] { "E1", "E2" }, page.Rows.Cast<DataRow>().Select(r => r["运单号"].ToString()));
            // Cleared again so later tests that use the singleton start without this table.
            dao.Data = null;
        }
    }
}
