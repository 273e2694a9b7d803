/*
 * Holds the process-wide ServiceExecutor, created along with the singleton, and answers whether a
 * named task is live by asking that executor.
 */
namespace CalraNor.Common.Threads
{
    public class ServiceManager
    {
        private static ServiceManager instance = null;

        public static ServiceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServiceManager();
                }
                return instance;
            }
        }

        public ServiceExecutor CurrentExecutor { get; private set; }

        private ServiceManager()
        {
            CurrentExecutor = new ServiceExecutor();
        }

        /// <summary>
        /// True while a task of that name runs and has not been cancelled.
        /// </summary>
        public bool IsTaskRunning(string name)
        {
            // A cancelled task stays listed until its thread finishes, so both checks are needed.
            IServiceTask task = CurrentExecutor.GetTaskByName(name);
            return task != null && !task.IsTaskCancelled();
        }
    }
}
