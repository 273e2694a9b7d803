using System;
using System.Diagnostics;

namespace CalraNor.Common.Threads
{
    /// <summary>
    /// A task the ServiceExecutor runs on its own background thread.
    /// </summary>
    public interface IServiceTask
    {
        int PreparedTask();

        void ExecuteTask();

        void TaskExecutedWatch(Stopwatch watch);

        int CleanTask();

        void CancelTask();

        bool IsTaskCancelled();

        String GetTaskName();
    }
}
