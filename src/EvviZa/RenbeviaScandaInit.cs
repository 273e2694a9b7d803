/*
 * Starts and stops the program's managers in a fixed order through a lazily created singleton.
 * Init first reads configuration through several managers, then starts a print service task, then
 * initialises each manager in turn. Reading the configuration and starting the print task each add
 * a status row to the shared init list when they succeed. ShutDown stops the managers first and
 * then cancels the print task if it is still running. Two frame servers, named Sorter and Monitor,
 * are created once as static fields and exposed read-only.
 */
using CalraNor;
using CalraNor.Common;
using CalraNor.Common.Log;
using CalraNor.Common.Threads;
using CalraNor.Common.Utils;
using CalraNor.FrameServer;
using CalraNor.Database;
using CalraNor.JsonClient;
using CalraNor.NetClient;
using EvviZa.FrameDecoder.Manage;
using EvviZa.Bussiness;
using System;

namespace EvviZa
{
    public class RenbeviaScandaInit
    {
        private static RenbeviaScandaInit instance = null;

        public static RenbeviaScandaInit Instance
        {
            get 
            {
                if (instance == null)
                {
                    instance = new RenbeviaScandaInit();
                }
                return instance;
            }
        }

        private RenbeviaScandaInit()
        {
        }

        /// <summary>
        /// Both frame servers come from the class's static field initialisers, not from Init, so
        /// they exist whether or not Init has run.
        /// </summary>
        public static FrameSorterServer SorterServer { get { return sorterServer; } }
        public static FrameSorterServer MonitorServer { get { return monitorServer; } }
        private static FrameSorterServer sorterServer = new FrameSorterServer("Sorter");
        private static FrameSorterServer monitorServer = new FrameSorterServer("Monitor");

        public void Init()
        {
            ReadConfiguration();
            StartWorkThreads();
            InitServerInstances();
            InitServerTimeTickHandler();
        }

        private void InitServerTimeTickHandler()
        {
           
        }

        /// <summary>
        /// Managers start in the order listed. ShutDownServerInstance stops a different set in its
        /// own order, with Logger stopped last.
        /// </summary>
        private static void InitServerInstances()
        {
            Logger.Instance.Init();
            DbManager.Instance.Init();
            TimeTickManager.Instance.Init();
            NetClientManager.Instance.Init();
            LogManage.Instance.Init();
            DecoderManage.Instance.Init();
            TaskManager.Instance.Init();
            Reports.Instance.init();
        }

        /// <summary>
        /// Appends a status row to the shared list in RenbeviaInitManager.
        /// </summary>
        private void AddInitList(string initMsg,bool initStatus)
        {
            RenbeviaInitInfo si = new RenbeviaInitInfo();
            si.InitMsg = initMsg;
            si.InitStatus = initStatus;
            RenbeviaInitManager.Instance.ListInitInfo.Add(si);
        }

        private void StartWorkThreads()
        {
            // An Execute result of 0 counts as success and adds the row. Any other value adds
            // nothing, and Init still goes on to the managers.
            if (ServiceManager.Instance.CurrentExecutor.Execute(new RunningServicePrintTask()) == 0)
            {
                AddInitList("打印线程任务开启成功",true);
            }     
        }

        private void ReadConfiguration()
        {
            // The first ReadConfiguration that throws skips the rest and the success row. The
            // error is logged and passed on, so Init starts nothing and the program exits.
            try
            {
                Logger.Instance.ReadConfiguration();
                RenbeviaParams.Instance.ReadConfiguration();
                DbManager.Instance.ReadConfiguration();
                TimeTickManager.Instance.ReadConfiguration();
                LogManage.Instance.ReadConfiguration();     
                AddInitList("读取配置文件成功", true);
            }
            catch (Exception e)
            {
                Logger.LogError("ServerInitializer", "【ServerInit】： 配置文件载入失败! 程序将自动退出，异常信息 : " + e.Message);
                throw;
            }
        }
        public void ShutDown()
        {
            // Managers are stopped before the print task is cancelled.
            ShutDownServerInstance();
            ShutDownServiceTasks();
        }
        private void ShutDownServerInstance()
        {
            TimeTickManager.Instance.ShutDown();
            TaskManager.Instance.ShutDown();
            LogManage.Instance.ShutDown();
            DbManager.Instance.ShutDown();
            NetClientManager.Instance.ShutDown();
            Logger.Instance.ShutDown();
        }
        private void ShutDownServiceTasks()
        {
            // The task is found by name. Both the running check and the null test must pass before
            // CancelTask is called, so an absent task is simply skipped.
            if (ServiceManager.Instance.IsTaskRunning("CurrentTaskPrinterTask"))
            {
                IServiceTask printTask = ServiceManager.Instance.CurrentExecutor.GetTaskByName("CurrentTaskPrinterTask");
                if(printTask != null)
                {
                    printTask.CancelTask();
                }  
            }
        }
    }
}
