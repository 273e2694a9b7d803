using CalraNor.Views;
using System;
using System.Configuration;

namespace CalraNor
{
    /// <summary>
    /// Which side lists the tool bar shows: the menu list on the left, the task list on the right.
    /// </summary>
    public enum LayoutMode
    {
        LEFT,
        RIGHT,
        LEFT_AND_RIGHT,
        NONE
    }

    /// <summary>
    /// Settings shared by the whole client, read from appSettings, and the main control once the
    /// main window has made it.
    /// </summary>
    public class RenbeviaParams
    {
        private static RenbeviaParams instance = null;

        public static RenbeviaParams Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RenbeviaParams();
                }
                return instance;
            }
        }

        // Kept as object so this class loads where the WPF assemblies are missing.
        private object mainControl = null;

        public MainControl MainControl
        {
            get { return (MainControl)mainControl; }
            set { mainControl = value; }
        }

        /// <summary>
        /// Name under which the home page is registered in WindowManager.
        /// </summary>
        public string HomePage { get; set; }

        public LayoutMode Layout { get; set; }

        /// <summary>
        /// IP address of the sorter server.
        /// </summary>
        public string ServerHost { get; set; }

        public int ServerPort { get; set; }

        private RenbeviaParams()
        {
            Layout = LayoutMode.LEFT_AND_RIGHT;
        }

        public void ReadConfiguration()
        {
            ServerHost = ConfigurationManager.AppSettings["ServerHost"];
            ServerPort = int.Parse(ConfigurationManager.AppSettings["ServerPort"]);
            string layout = ConfigurationManager.AppSettings["Layout"];
            if (layout != null)
            {
                Layout = (LayoutMode)Enum.Parse(typeof(LayoutMode), layout);
            }
        }
    }
}
