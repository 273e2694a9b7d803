/*
 * Forwards each DotNetty channel event (activation, deactivation, each read, read completion,
 * exception) to the NetServerManager singleton, passing the event's channel as the session. Each
 * override wraps its forwarding in try/catch, so an exception thrown by the manager is logged
 * under the override's name instead of escaping into the pipeline. None of the overrides calls the
 * base implementation or fires the event onward, so later handlers in the pipeline do not see
 * these events. ExceptionCaught also closes the channel after notifying the manager.
 */
using CalraNor.Common.Log;
using System;
using System.Reflection;
using DotNetty.Transport.Channels;

namespace CalraNor.NetServer
{
    /// <summary>
    /// 网络事件管理
    /// </summary>
    public class NetServerHandler : ChannelHandlerAdapter
    {
        /// <summary>
        /// 当连接建立的时候
        /// </summary>
        /// <param name="context"></param>
        public override void ChannelActive(IChannelHandlerContext context)
        {
            try
            {
                IChannel session = context.Channel;
                NetServerManager.Instance.OnChannelActive(session);
            }
            catch (Exception ex)
            {
                // GetCurrentMethod resolves to the enclosing override, so the log tag here is
                // "ChannelActive"; the same line in each override tags the log with that
                // override's own name.
                string methodName = MethodBase.GetCurrentMethod().Name;
                string logStr = "Catch an exception : " + ex.Message;
                Logger.LogError(methodName, logStr);
            }
        }

        public override void ChannelInactive(IChannelHandlerContext context)
        {
            try
            {
                IChannel session = context.Channel;
                NetServerManager.Instance.OnChannelInactive(session);
            }
            catch (Exception ex)
            {
                string methodName = MethodBase.GetCurrentMethod().Name;
                string logStr = "Catch an exception : " + ex.Message;
                Logger.LogError(methodName, logStr);
            }
        }

        /// <summary>
        /// 收到任何消息都会触发
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message"></param>
        public override void ChannelRead(IChannelHandlerContext context, object message)
        {
            try
            {
                IChannel session = context.Channel;
                // The message is handed on as the object the earlier pipeline stages produced;
                // this handler does not inspect or convert it.
                NetServerManager.Instance.OnChannelMessage(session, message);
            }
            catch (Exception ex)
            {
                string methodName = MethodBase.GetCurrentMethod().Name;
                string logStr = "Catch an exception : " + ex.Message;
                Logger.LogError(methodName, logStr);
            }
        }

        /// <summary>
        /// 每次ChannelRead()调用完成后触发
        /// </summary>
        /// <param name="context"></param>
        public override void ChannelReadComplete(IChannelHandlerContext context)
        {
            try
            {
                IChannel session = context.Channel;
                // Fires once a batch of reads has been delivered, after the OnChannelMessage calls
                // for that batch.
                NetServerManager.Instance.OnChannelReadCompleted(session);
            }
            catch (Exception ex)
            {
                string methodName = MethodBase.GetCurrentMethod().Name;
                string logStr = "Catch an exception : " + ex.Message;
                Logger.LogError(methodName, logStr);
            }
        }

        public override void ExceptionCaught(IChannelHandlerContext context
            , System.Exception exception)
        {
            try
            {
                IChannel session = context.Channel;
                NetServerManager.Instance.OnChannelException(session, exception);
                // Runs only after OnChannelException returns; if that call throws, the catch logs
                // it and the channel is not closed here. The returned close task is not awaited.
                context.CloseAsync();
            }
            catch (Exception ex)
            {
                string methodName = MethodBase.GetCurrentMethod().Name;
                string logStr = "Catch an exception : " + ex.Message;
                Logger.LogError(methodName, logStr);
            }
        }
    }
}
