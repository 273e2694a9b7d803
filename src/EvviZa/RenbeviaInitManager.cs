using System.Collections.Generic;

namespace EvviZa
{
    /// <summary>
    /// One row of the start-up report.
    /// </summary>
    public class RenbeviaInitInfo
    {
        public string InitMsg { get; set; }

        public bool InitStatus { get; set; }
    }

    /// <summary>
    /// Collects the rows RenbeviaScandaInit adds while it starts the client.
    /// </summary>
    public class RenbeviaInitManager
    {
        private static RenbeviaInitManager instance = null;

        public static RenbeviaInitManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RenbeviaInitManager();
                }
                return instance;
            }
        }

        public List<RenbeviaInitInfo> ListInitInfo { get; private set; }

        private RenbeviaInitManager()
        {
            ListInitInfo = new List<RenbeviaInitInfo>();
        }
    }
}
