/*
 * xUnit facts for Logger, EventHandlerTrigger, DataValid, DataConverter, CheckStatus, ProcMthd and
 * the two caches. Tests that touch shared state restore it. The Logger handler is removed in a
 * finally block, the listener is stopped before the refused-connection checks, the child process
 * is killed if it is still alive, and the caches run inside a separate AppDomain that is then
 * unloaded. The process test starts a real sleep program, so that program must be on the path.
 */
using CalraNor.Common;
using CalraNor.Common.Eargs;
using CalraNor.Common.Log;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace LorleDex.Tests
{
    /// <summary>
    /// The framework's public helpers in CalraNor.Common.
    /// </summary>
    public class CommonTests
    {
        [Fact]
        public void LoggerFeedsEveryLineWithItsLevelToTheSystemLog()
        {
            List<string> lines = new List<string>();
            EventHandler<EargsLog> handler = (s, e) => lines.Add(e.Level + " " + e.Message);
            Logger.Instance.ReadConfiguration();
            Logger.Instance.LogEvent += handler;
            try
            {
                Logger.LogError("Db", "down");
                Logger.LogInfo("Net", "up");
                Logger.LogDebug(null, "sql");
                Logger.LogFatal("Main", "stop");
            }
            finally
            {
                // Removed even when an assertion fails, because the Logger singleton would
                // otherwise keep feeding this list from other tests.
                Logger.Instance.LogEvent -= handler;
            }
            // Each line is the level, then the tag in brackets and the message. A null tag gives
            // empty brackets.
            Assert.Equal(new[] { "ERROR [Db] down", "INFO [Net] up", "DEBUG [] sql", "FATAL [Main] stop" }, lines);
        }

        [Fact]
        public void TriggerRunsEverySubscriberAndLogsTheOneThatThrows()
        {
            List<string> calls = new List<string>();
            // The first subscriber throws on purpose. The test checks that the second one still
            // runs and that the exception message is logged.
            EventHandler<EargsLog> handler = (s, e) => { calls.Add("first"); throw new InvalidOperationException("broken"); };
            handler += (s, e) => calls.Add("second " + e.Message);
            using (LogCapture log = new LogCapture())
            {
                EventHandlerTrigger.TriggerEvent(handler, this, new EargsLog { Message = "tick" });
                // Checked inside the using block, while LogCapture is still collecting.
                Assert.True(log.Has("[EventHandlerTrigger] Catch an exception : broken"));
            }
            Assert.Equal(new[] { "first", "second tick" }, calls);
        }

        [Fact]
        public void DataValidChecksAddressesNumbersAndBlanks()
        {
            Assert.True(DataValid.IsIPAddr("192.168.1.20"));
            // A host name is not an IP address, even when it would resolve.
            Assert.False(DataValid.IsIPAddr("sorter.local"));
            Assert.True(DataValid.IsNull("  "));
            // Only blank text counts as null. The number zero does not.
            Assert.False(DataValid.IsNull(0));
            // A leading zero is still an integer.
            Assert.True(DataValid.IsInt("0815"));
            Assert.False(DataValid.IsInt("8a"));
            Assert.True(DataValid.IsEndWithComma("1,2, "));
            // A trailing comma followed by a blank counts as ending with a comma. A lone comma
            // does not.
            Assert.False(DataValid.IsEndWithComma(","));
        }

        [Fact]
        public void DataConverterTurnsHexIntoTextAndBytes()
        {
            Assert.Equal("分拣", DataConverter.HexStrToStr("E5 88 86-E6 8B A3", Encoding.UTF8));
            // Dash and space both work as separators, and hex digits are read regardless of case.
            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10 }, DataConverter.StrToHexByte("0a-ff 10"));
        }

        [Fact]
        public void CheckStatusSeesWhetherAHostAcceptsConnections()
        {
            // Port 0 lets the system choose a free port, which is read back on the next line.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                Assert.True(CheckStatus.IsHostConn("127.0.0.1", port, 1000));
            }
            finally
            {
                listener.Stop();
            }
            // After Stop the same port refuses connections, so the check turns false.
            Assert.False(CheckStatus.IsHostConn("127.0.0.1", port, 1000));
            // localhost gives false even with the listener's port, so IsHostConn takes a literal
            // address rather than a name.
            Assert.False(CheckStatus.IsHostConn("localhost", port, 1000));
            Assert.False(CheckStatus.IsIPConn("not an address", 100));
        }

        [Fact]
        public void ProcMthdFindsAndKillsProcessesByName()
        {
            Process child = Process.Start("sleep", "30");
            try
            {
                Assert.Contains(child.Id, ProcMthd.GetPIdByName("sleep"));
                Assert.True(ProcMthd.HasProcessByName("sleep"));
                Assert.True(ProcMthd.GetProcessNum("sleep") >= 1);
                // KillProcessById reports success, and the wait confirms the child really ended.
                Assert.True(ProcMthd.KillProcessById(child.Id));
                Assert.True(child.WaitForExit(5000));
            }
            finally
            {
                if (!child.HasExited)
                {
                    child.Kill();
                }
            }
            // An unknown name gives null, not an empty collection.
            Assert.Null(ProcMthd.GetPIdByName("no-such-process-here"));
            // Killing a process that has already exited gives false.
            Assert.False(ProcMthd.KillProcessById(child.Id));
        }

        [Fact]
        public void CachesKeepValuesUntilRemovedOrExpired()
        {
            // Under Mono, System.Web takes over the settings of the domain that uses it.
            AppDomain domain = AppDomain.CreateDomain("cache", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(UseCaches);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Static so DoCallBack can run it in the other domain without carrying a test instance
        /// across.
        /// </summary>
        private static void UseCaches()
        {
            CacheHelper.SetCache("plan", "A");
            DataCache.SetCache("line", 3);
            Assert.Equal("A", CacheHelper.GetCache("plan"));
            Assert.Equal(3, DataCache.GetCache("line"));

            CacheHelper.RemoveCache("plan");
            Assert.Null(CacheHelper.GetCache("plan"));

            CacheHelper.SetCache("short", "B", TimeSpan.FromMilliseconds(300));
            DataCache.SetCache("until", "C", DateTime.Now.AddMilliseconds(300), TimeSpan.Zero);
            // 1500 ms is well past both 300 ms lifetimes, so both entries should be gone.
            Thread.Sleep(1500);
            Assert.Null(CacheHelper.GetCache("short"));
            Assert.Null(DataCache.GetCache("until"));

            // Clearing through CacheHelper also removes DataCache's entry, so the two helpers
            // share one store.
            CacheHelper.RemoveAllCache();
            Assert.Null(DataCache.GetCache("line"));
        }
    }
}
