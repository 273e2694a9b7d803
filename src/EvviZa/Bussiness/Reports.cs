namespace EvviZa.Bussiness
{
    /// <summary>
    /// Report service started by RenbeviaScandaInit; the reports are read by their screens' DAOs.
    /// </summary>
    public class Reports
    {
        private static Reports instance = null;

        public static Reports Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Reports();
                }
                return instance;
            }
        }

        public void init()
        {
        }
    }
}
