namespace EvviZa.Bussiness
{
    /// <summary>
    /// Business task service started and stopped by RenbeviaScandaInit; it runs no task of its own yet.
    /// </summary>
    public class TaskManager
    {
        private static TaskManager instance = null;

        public static TaskManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TaskManager();
                }
                return instance;
            }
        }

        public void Init()
        {
        }

        public void ShutDown()
        {
        }
    }
}
