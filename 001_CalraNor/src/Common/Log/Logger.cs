using log4net;
using log4net.Config;
using CalraNor.Common.Eargs;
using System;

namespace CalraNor.Common.Log
{
    /// <summary>
    /// Process-wide logger over log4net. The static methods never throw, and before
    /// ReadConfiguration has configured log4net they write nowhere but still raise LogEvent.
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
            Write("ERROR", name, message);
        }

        public static void LogInfo(string name, string message)
        {
            Write("INFO", name, message);
        }

        public static void LogDebug(string name, string message)
        {
            Write("DEBUG", name, message);
        }

        public static void LogFatal(string name, string message)
        {
            Write("FATAL", name, message);
        }

        private static void Write(string level, string name, string message)
        {
            string line = "[" + name + "] " + message;
            try
            {
                switch (level)
                {
                    case "ERROR":
                        log.Error(line);
                        break;
                    case "INFO":
                        log.Info(line);
                        break;
                    case "DEBUG":
                        log.Debug(line);
                        break;
                    default:
                        log.Fatal(line);
                        break;
                }
                // Not through EventHandlerTrigger: a failing subscriber would log, and so call
                // itself again.
                EventHandler<EargsLog> handler = Instance.LogEvent;
                if (handler != null)
                {
                    EargsLog args = new EargsLog();
                    args.Level = level;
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
