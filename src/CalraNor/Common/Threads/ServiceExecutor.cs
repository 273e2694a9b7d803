using CalraNor.Common.Log;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace CalraNor.Common.Threads
{
    /// <summary>
    /// Runs each task on a background thread: PreparedTask, then ExecuteTask and
    /// TaskExecutedWatch in turn until the task is cancelled, then CleanTask. A name runs one
    /// task at a time; a cancelled one gives its name up at once.
    /// </summary>
    public class ServiceExecutor
    {
        private Dictionary<string, IServiceTask> tasks = new Dictionary<string, IServiceTask>();

        /// <summary>
        /// Returns 0 when the task's thread started, -1 when a task of that name still runs.
        /// </summary>
        public int Execute(IServiceTask task)
        {
            lock (tasks)
            {
                IServiceTask running = GetTaskByName(task.GetTaskName());
                if (running != null && !running.IsTaskCancelled())
                {
                    return -1;
                }
                tasks[task.GetTaskName()] = task;
            }
            Thread thread = new Thread(() => RunTask(task));
            thread.IsBackground = true;
            thread.Name = task.GetTaskName();
            thread.Start();
            return 0;
        }

        public IServiceTask GetTaskByName(string name)
        {
            lock (tasks)
            {
                return tasks.ContainsKey(name) ? tasks[name] : null;
            }
        }

        public void PrintAllTaskName()
        {
            string names;
            lock (tasks)
            {
                names = string.Join(",", tasks.Keys.ToArray());
            }
            Logger.LogInfo("ServiceExecutor", "运行中的任务 : " + names);
        }

        private void RunTask(IServiceTask task)
        {
            try
            {
                if (task.PreparedTask() == 0)
                {
                    Stopwatch watch = new Stopwatch();
                    while (!task.IsTaskCancelled())
                    {
                        watch.Restart();
                        task.ExecuteTask();
                        task.TaskExecutedWatch(watch);
                    }
                }
                task.CleanTask();
            }
            catch (Exception ex)
            {
                Logger.LogError("ServiceExecutor", task.GetTaskName() + " Catch an exception : " + ex.Message);
            }
            lock (tasks)
            {
                if (GetTaskByName(task.GetTaskName()) == task)
                {
                    tasks.Remove(task.GetTaskName());
                }
            }
        }
    }
}
