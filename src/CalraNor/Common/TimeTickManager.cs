/*
 * ReadConfiguration sets the period, and Init then starts a System.Threading.Timer that uses it as
 * both first delay and period. ShutDown disposes that timer. Each expiry raises TimeTickEvent
 * through EventHandlerTrigger, so a failing subscriber is logged and the others still run.
 */
using CalraNor.Common.Eargs;
using CalraNor.Common.Log;
using System;
using System.Configuration;
using System.Threading;

namespace CalraNor.Common
{
    /// <summary>
    /// The process-wide ticker. It raises TimeTickEvent on a thread-pool thread every
    /// TickInterval milliseconds (appSettings), whether or not the last tick's subscribers have
    /// returned.
    /// </summary>
    public class TimeTickManager
    {
        private static TimeTickManager instance = null;

        public static TimeTickManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TimeTickManager();
                }
                return instance;
            }
        }

        public event EventHandler<EargsTimeTick> TimeTickEvent;

        /// <summary>
        /// Milliseconds. The default applies when TickInterval is absent, and the value is only
        /// used by Init.
        /// </summary>
        private int interval = 1000;

        private Timer timer = null;

        private object timerLock = new object();

        private TimeTickManager()
        {
        }

        public void ReadConfiguration()
        {
            string value = ConfigurationManager.AppSettings["TickInterval"];
            if (value != null)
            {
                // A value that is not an integer throws FormatException out of ReadConfiguration.
                interval = int.Parse(value);
            }
        }

        public void Init()
        {
            lock (timerLock)
            {
                // A second Init call does nothing while a timer exists; after ShutDown, Init
                // creates a new one.
                if (timer == null)
                {
                    timer = new Timer(OnTimer, null, interval, interval);
                }
            }
        }

        public void ShutDown()
        {
            lock (timerLock)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        private void OnTimer(object state)
        {
            // The event is read on each tick, so subscribers added after Init still receive ticks.
            // A callback already queued can still run after ShutDown.
            EventHandlerTrigger.TriggerEvent(TimeTickEvent, this, new EargsTimeTick());
        }
    }
}
