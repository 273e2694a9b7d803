using log4net;
using log4net.Config;
using log4net.Core;
using CalraNor.Common.Eargs;
using System;

namespace CalraNor.Common.Log
{
    /// <summary>
    /// Process-wide logger over log4net, at the levels its settings give. The static methods
    /// never throw.
    /// </summary>
    public class Logger
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Logger));

        private static Logger instance = null;

        public static Logger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Logger();
                }
                return instance;
            }
        }

        /// <summary>
        /// Raised for every line written, on the writer's thread; the system log screen shows them.
        /// </summary>
        public event EventHandler<EargsLog> LogEvent;

        private Logger()
        {
        }

        /// <summary>
        /// 读取配置文件中的log4net节
        /// </summary>
        public void ReadConfiguration()
        {
            XmlConfigurator.Configure();
        }

        public void Init()
        {
        }

        public void ShutDown()
        {
            LogManager.Shutdown();
        }

        public static void LogError(string name, string message)
        {
            Write(Level.Error, name, message);
        }

        public static void LogInfo(string name, string message)
        {
            Write(Level.Info, name, message);
        }

        public static void LogDebug(string name, string message)
        {
            Write(Level.Debug, name, message);
        }

        public static void LogFatal(string name, string message)
        {
            Write(Level.Fatal, name, message);
        }

        /// <summary>
        /// A line below the configured level is neither written nor raised.
        /// </summary>
        private static void Write(Level level, string name, string message)
        {
            string line = "[" + name + "] " + message;
            try
            {
                if (!log.Logger.IsEnabledFor(level))
                {
                    return;
                }
                log.Logger.Log(typeof(Logger), level, line, null);
                // Not through EventHandlerTrigger: a failing subscriber would log, and so call
                // itself again.
                EventHandler<EargsLog> handler = Instance.LogEvent;
                if (handler != null)
                {
                    EargsLog args = new EargsLog();
                    args.Level = level.Name;
                    args.Message = line;
                    handler(Instance, args);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
