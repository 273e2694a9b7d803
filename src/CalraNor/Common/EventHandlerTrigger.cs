using CalraNor.Common.Log;
using System;

namespace CalraNor.Common
{
    public class EventHandlerTrigger
    {
        /// <summary>
        /// Calls every subscriber in turn on the caller's thread. A subscriber that throws is
        /// logged and the ones after it still run.
        /// </summary>
        public static void TriggerEvent<T>(EventHandler<T> handler, object sender, T args)
        {
            if (handler == null)
            {
                return;
            }
            foreach (Delegate item in handler.GetInvocationList())
            {
                try
                {
                    ((EventHandler<T>)item)(sender, args);
                }
                catch (Exception ex)
                {
                    Logger.LogError("EventHandlerTrigger", "Catch an exception : " + ex.Message);
                }
            }
        }
    }
}
