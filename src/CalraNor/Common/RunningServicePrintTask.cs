/*
 * A service task whose prepare, execute and clean steps do nothing. Its watch hook prints every
 * task name known to the current executor and then blocks its thread for 60 seconds.
 */
using System;
using System.Diagnostics;
using System.Threading;
using CalraNor.Common.Threads;

namespace CalraNor.Common
{
    public class RunningServicePrintTask : ServiceTaskAdapter
    {
        public const String TASK_NAME = "CurrentTaskPrinterTask";
        private String taskName = TASK_NAME;

        public override int PreparedTask()
        {
            return 0;
        }

        public override void ExecuteTask()
        {
        }

        public override int CleanTask()
        {
            return 0;
        }

        public override void TaskExecutedWatch(Stopwatch watch)
        {
            ServiceManager.Instance.CurrentExecutor.PrintAllTaskName();
            Thread.Sleep(1000 * 60);
        }

        public override String GetTaskName()
        {
            return taskName;
        }

        /// <summary>
        /// The argument is ignored, so the name always stays TASK_NAME.
        /// </summary>
        public override void SetTaskName(String taskName)
        {
        }
    }
}
