/*
 * Exercises start-up: full init and shutdown with the database and print task, the time ticker's
 * event rate and stop, and database settings that fail. Those are checked in a new application
 * domain, where DbManagerProbe initializes from an edited copy of the configuration and reports
 * back whether an operator was made and what was logged.
 */
using CalraNor.Common;
using CalraNor.Common.Log;
using CalraNor.Common.Threads;
using CalraNor.Database;
using EvviZa;
using System;
using System.Data;
using System.IO;
using System.Threading;
using Xunit;

namespace LorleDex.Tests
{
    public class StartUpTests
    {
        [Fact]
        public void InitConnectsTheDatabaseAndStartsThePrintTask()
        {
            RenbeviaScandaInit.Instance.Init();

            Assert.Equal("sorter", DbManager.Instance.GlobalDbHelper.GetDatabaseName());
            using (DbOperator opt = DbManager.Instance.CreateDbOperator())
            {
                Assert.Equal(ConnectionState.Open, opt.GetConnectionState());
            }
            Assert.True(ServiceManager.Instance.IsTaskRunning(RunningServicePrintTask.TASK_NAME));
            Assert.Contains(RenbeviaInitManager.Instance.ListInitInfo, info => info.InitMsg == "打印线程任务开启成功");

            RenbeviaScandaInit.Instance.ShutDown();
            Assert.False(ServiceManager.Instance.IsTaskRunning(RunningServicePrintTask.TASK_NAME));
        }

        [Fact]
        public void TickerRaisesItsEventAtTheIntervalUntilShutDown()
        {
            int ticks = 0;
            // Interlocked keeps increments from being lost if the event is raised on a thread
            // other than the test's.
            EventHandler<CalraNor.Common.Eargs.EargsTimeTick> handler = (s, e) => Interlocked.Increment(ref ticks);
            TimeTickManager.Instance.TimeTickEvent += handler;
            try
            {
                TimeTickManager.Instance.ReadConfiguration();
                TimeTickManager.Instance.Init();
                // About 1100 / 200 = 5 ticks are expected; the range 3 to 6 leaves room for timer
                // start-up delay and jitter.
                Thread.Sleep(1100);
                TimeTickManager.Instance.ShutDown();
                int counted = ticks;
                // TickInterval is 200 ms in the tests' settings.
                Assert.InRange(counted, 3, 6);
                // No tick may arrive after ShutDown: the count taken right after it must still
                // hold 500 ms later.
                Thread.Sleep(500);
                Assert.Equal(counted, ticks);
            }
            finally
            {
                TimeTickManager.Instance.TimeTickEvent -= handler;
            }
        }

        [Theory]
        [InlineData("Pwd=acfcf713778cdb51", "Pwd=34bc633f37ac4930", "[CreateDbConnection]")]
        [InlineData("Provider=\"MySqlConnector\"", "Provider=\"NoSuchProvider\"", "[DbConnPool]")]
        public void DatabaseSettingsThatFailGiveNoOperatorAndLog(string setting, string wrong, string logName)
        {
            // Another application domain reads the changed settings, as a fresh start would.
            string file = Path.GetTempFileName();
            // Replace leaves the file unchanged if the setting text is not found verbatim, so each
            // InlineData setting must match the test configuration exactly.
            File.WriteAllText(file, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace(setting, wrong));
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = file;
            // Singletons such as DbManager.Instance are per application domain, so this domain
            // starts them fresh instead of reusing the ones already initialized here.
            AppDomain domain = AppDomain.CreateDomain("settings", null, setup);
            try
            {
                // DbManagerProbe derives from MarshalByRefObject, so this is a proxy and the call
                // runs inside the new domain.
                DbManagerProbe probe = (DbManagerProbe)domain.CreateInstanceAndUnwrap(typeof(DbManagerProbe).Assembly.FullName, typeof(DbManagerProbe).FullName);
                string[] log;
                Assert.False(probe.CreatesOperator(out log));
                Assert.Contains(log, line => line.StartsWith(logName));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(file);
            }
        }
    }

    public class DbManagerProbe : MarshalByRefObject
    {
        public bool CreatesOperator(out string[] log)
        {
            // Subscribing first means log lines from reading settings and Init are caught.
            using (LogCapture capture = new LogCapture())
            {
                Logger.Instance.ReadConfiguration();
                DbManager.Instance.ReadConfiguration();
                DbManager.Instance.Init();
                bool created = DbManager.Instance.CreateDbOperator() != null;
                log = capture.Lines.ToArray();
                return created;
            }
        }
    }
}
