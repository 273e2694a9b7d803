namespace CalraNor.Common.Log
{
    /// <summary>
    /// Log management service started with the others by RenbeviaScandaInit; it has no work of
    /// its own yet, Logger writes the lines.
    /// </summary>
    public class LogManage
    {
        private static LogManage instance = null;

        public static LogManage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LogManage();
                }
                return instance;
            }
        }

        public void ReadConfiguration()
        {
        }

        public void Init()
        {
        }

        public void ShutDown()
        {
        }
    }
}
