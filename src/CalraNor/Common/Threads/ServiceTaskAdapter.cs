using System;
using System.Diagnostics;

namespace CalraNor.Common.Threads
{
    /// <summary>
    /// Base for service tasks: each member does nothing until overridden, and CancelTask ends the
    /// executor's loop after the current round.
    /// </summary>
    public abstract class ServiceTaskAdapter : IServiceTask
    {
        private volatile bool cancelled = false;

        public virtual int PreparedTask()
        {
            return 0;
        }

        public virtual void ExecuteTask()
        {
        }

        public virtual void TaskExecutedWatch(Stopwatch watch)
        {
        }

        public virtual int CleanTask()
        {
            return 0;
        }

        public virtual String GetTaskName()
        {
            return GetType().Name;
        }

        public virtual void SetTaskName(String taskName)
        {
        }

        public void CancelTask()
        {
            cancelled = true;
        }

        public bool IsTaskCancelled()
        {
            return cancelled;
        }
    }
}
