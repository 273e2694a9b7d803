/*
 * Relays DotNetty channel callbacks to the NetClientManager singleton. Each override passes the
 * context's channel to the matching manager method; reads also pass the message, and errors also
 * pass the exception. Every override catches whatever the manager throws, so nothing propagates
 * back into the pipeline, and such failures are only logged under the override's name. After an
 * exception is reported from the pipeline, the channel is also closed once the manager has been
 * notified.
 */
using DotNetty.Common.Concurrency;
using DotNetty.Transport.Channels;
using log4net;
using System;
using System.Reflection;

namespace CalraNor.NetClient
{
    class NetClientHandler : ChannelHandlerAdapter
    {
        public override void ChannelActive(IChannelHandlerContext context)
        {
            try
            {
                IChannel channel = context.Channel;
                NetClientManager.Instance.OnChannelActive(channel);
            }
            catch(Exception ex)
            {
                // GetCurrentMethod names the running override, for example "ChannelActive", and
                // that name becomes the log tag.
                var funcName = MethodBase.GetCurrentMethod().Name;
                var detailInfo = "Catch an exception : " + ex.Message;
                Common.Log.Logger.LogError(funcName, detailInfo);
            }
        }

        public override void ChannelInactive(IChannelHandlerContext context)
        {
            try
            {
                IChannel channel = context.Channel;
                NetClientManager.Instance.OnChannelInactive(channel);
            }
            catch(Exception ex)
            {
                var funcName = MethodBase.GetCurrentMethod().Name;
                var detailInfo = "Catch an exception : " + ex.Message;
                Common.Log.Logger.LogError(funcName, detailInfo);
            }
        }

        public override void ChannelRead(IChannelHandlerContext context, object message)
        {
            try
            {
                IChannel channel = context.Channel;
                // The message object is forwarded as received; its type depends on the handlers
                // placed ahead of this one in the pipeline.
                NetClientManager.Instance.OnChannelMessage(channel, message);
            }
            catch(Exception ex)
            {
                var funcName = MethodBase.GetCurrentMethod().Name;
                var detailInfo = "Catch an exception : " + ex.Message;
                Common.Log.Logger.LogError(funcName, detailInfo);
            }
        }

        public override void ChannelReadComplete(IChannelHandlerContext context)
        {
            try
            {
                    IChannel channel = context.Channel;
                    // DotNetty calls this after a batch of ChannelRead calls, so the manager can
                    // act once per batch instead of once per message.
                    NetClientManager.Instance.OnChannelReadCompleted(channel);
            }
            catch (Exception ex)
            {
                var funcName = MethodBase.GetCurrentMethod().Name;
                var detailInfo = "Catch an exception : " + ex.Message;
                Common.Log.Logger.LogError(funcName, detailInfo);
            }
        }


        public override void ExceptionCaught(IChannelHandlerContext context, Exception exception)
        {
            try
            {
                IChannel channel = context.Channel;
                NetClientManager.Instance.OnChannelException(channel, exception);
                // The manager is told about the exception before the close starts. The close task
                // is not awaited, so this handler returns before the channel has finished closing.
                context.CloseAsync();
            }
            catch (Exception ex)
            {
                var funcName = MethodBase.GetCurrentMethod().Name;
                var detailInfo = "Catch an exception : " + ex.Message;
                Common.Log.Logger.LogError(funcName, detailInfo);
            }
        }

    }
}
