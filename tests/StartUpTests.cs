using CalraNor.Common.Threads;
using CalraNor.Database;
using EvviZa;
using System.Data;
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
            Assert.True(ServiceManager.Instance.IsTaskRunning("CurrentTaskPrinterTask"));

            RenbeviaScandaInit.Instance.ShutDown();
            Assert.False(ServiceManager.Instance.IsTaskRunning("CurrentTaskPrinterTask"));
        }
    }
}
