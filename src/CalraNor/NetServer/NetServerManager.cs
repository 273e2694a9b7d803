/*
 * Runs a TCP server on the port from NetServerParams and tracks connected clients by channel id.
 * Init starts the server on a thread-pool thread. RunServerAsync then builds a one-thread boss
 * group for accepting, a worker group for connections, and a per-connection pipeline with
 * length-prefix framing and a NetServerHandler. OnChannelActive and OnChannelInactive add and
 * remove entries in clientsDict under its lock, while OnChannelMessage decodes frames as UTF-8 and
 * logs them. ReadConfiguration must run before Init, because Init reads ServerPort and each new
 * connection reads FrameHeaderSize; ShutDown closes the listener and both groups.
 */
namespace CalraNor.NetServer
{
    using DotNetty.Buffers;
    using DotNetty.Codecs;
    using DotNetty.Handlers.Logging;
    using DotNetty.Transport.Bootstrapping;
    using DotNetty.Transport.Channels;
    using DotNetty.Transport.Channels.Sockets;
    using CalraNor.Common.Log;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Renbevia Net Server
    /// </summary>
    public class NetServerManager
    {
        /// <summary>
        /// instance
        /// </summary>
        private static NetServerManager instance;

        /// <summary>
        /// instance
        /// </summary>
        public static NetServerManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NetServerManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// server bossGroup
        /// </summary>
        private IEventLoopGroup mBossGroup;

        /// <summary>
        /// server workergroup
        /// </summary>
        private IEventLoopGroup mWorkerGroup;

        /// <summary>
        /// server bound channle
        /// </summary>
        private IChannel mBoundChannel;

        /// <summary>
        /// bind port
        /// </summary>
        private int bindPort;

        /// <summary>
        /// client list
        /// </summary>
        private Dictionary<string, IChannel> clientsDict = new Dictionary<string, IChannel>();

        /// <summary>
        /// 读取Server配置
        /// </summary>
        public void ReadConfiguration()
        {
            // Fills the shared parameters with fixed values that Init and each new connection read
            // later.
            NetServerParams.Instance.ReadConfiguration();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // The port is copied once here, so later changes to NetServerParams do not move a
            // running server.
            this.bindPort = NetServerParams.Instance.ServerPort;

            // Init returns before the bind has happened; bind errors are logged on the pool
            // thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(StartServer), null);
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void ShutDown()
        {
            // Returns immediately; closing and group shutdown finish later on a pool thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(DoShutDown), null);
        }

        /// <summary>
        /// 发送响应
        /// </summary>
        /// <param name="content">content</param>
        public async void CommitResponse(IChannel channel, byte[] content, bool needClose)
        {
            try
            {
                // A null channel or null content sends nothing and logs nothing.
                if (channel != null && content != null)
                {
                    // Only raw bytes are written here; framing-enc on the channel adds the length
                    // prefix of FrameHeaderSize bytes.
                    IByteBuffer sendBuffer = Unpooled.WrappedBuffer(content);
                    await channel.WriteAndFlushAsync(sendBuffer);

                    if (needClose == true)
                    {
                        // The close is awaited after the write, so the data is flushed first.
                        await channel.CloseAsync();
                    }
                }
            }
            catch (Exception e)
            {
                string name = "NetServerManager.CommitResponse";
                string info = "Send Error : " + e.Message;
                // Send errors are logged at info level and are not rethrown to the caller.
                Logger.LogInfo(name, info);
            }
        }

        #region Channel Event
        public void OnChannelActive(IChannel channel)
        {
            // The long id text is the dictionary key, and the short text is used only in log
            // messages.
            string id = channel.Id.AsLongText();

            // Removing first keeps Add from throwing on a duplicate id. Channels run on several
            // worker threads, so the dictionary is changed under its lock.
            lock (this.clientsDict)
            {
                if (this.clientsDict.ContainsKey(id))
                {
                    this.clientsDict.Remove(id);
                }

                this.clientsDict.Add(id, channel);
            }

            string name = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
            string channelIdMessage = channel.Id.AsShortText();
            Logger.LogInfo(name, "Channel-[" + channelIdMessage + "] Connected.");
        }

        public void OnChannelInactive(IChannel channel)
        {
            // An id that is not present is ignored, so a repeated inactive call does no harm.
            string id = channel.Id.AsLongText();
            lock (this.clientsDict)
            {
                if (this.clientsDict.ContainsKey(id))
                {
                    this.clientsDict.Remove(id);
                }
            }

            string name = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
            string channelIdMessage = channel.Id.AsShortText();
            Logger.LogInfo(name, "Channel-[" + channelIdMessage + "] Disconnected.");
        }

        public void OnChannelMessage(IChannel channel, object message)
        {
            string channelIdMessage = channel.Id.AsShortText();

            // The length header has already been stripped by framing-dec, leaving only the payload
            // bytes.
            IByteBuffer buffer = message as IByteBuffer;
            int length = buffer.ReadableBytes;
            byte[] bytes = new byte[length];
            buffer.GetBytes(0, bytes);
            // The frame is not handed on down the pipeline, so it is released here.
            buffer.Release();
            string content = Encoding.UTF8.GetString(bytes);

            string name = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
            // The content is only logged; no event is raised and nothing is answered.
            Logger.LogInfo(name, "Channel-[" + channelIdMessage + "] Read Bytes-[" + content + "]");
        }

        public void OnChannelReadCompleted(IChannel channel)
        {
        }

        public void OnChannelException(IChannel channel, Exception exception)
        {
            string name = "OnChannelException";
            string info = "Catch an exception : " + exception.Message;
            // Errors are logged at debug level only; the channel is left open.
            Logger.LogDebug(name, info);
        }
        #endregion

        private async void DoShutDown(object state)
        {
            // Runs as a thread-pool callback; CloseServer handles its own errors.
            await CloseServer();
            return;
        }

        private async void StartServer(object dataObj)
        {
            // RunServerAsync logs its own errors instead of throwing, so this await always
            // continues.
            await RunServerAsync();

            // A failed bind is logged in RunServerAsync and leaves no active channel.
            if (this.mBoundChannel == null || !this.mBoundChannel.Active)
            {
                return;
            }

            string name = "NetServerManager.StartServer";
            string info = "Start Frame Serve Bind To [" + this.bindPort + "] Successed";
            Logger.LogInfo(name, info);
        }

        private async Task CloseServer()
        {
            try
            {
                // If Init never bound a channel, this throws and is logged, and the groups below
                // are still shut down once they exist.
                await this.mBoundChannel.CloseAsync();
            }
            catch (Exception e)
            {
                string name = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                string info = "Catch an Exception : " + e.Message;
                Logger.LogError(name, info);
            }
            finally
            {
                // Each group gets a 100 ms quiet period and at most 1 s to stop. Before the server
                // thread has made them there is nothing to stop.
                if (this.mBossGroup != null && this.mWorkerGroup != null)
                {
                    // Both groups stop in parallel, so this takes about 1 s at most.
                    await Task.WhenAll(
                    this.mBossGroup.ShutdownGracefullyAsync(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1)),
                    this.mWorkerGroup.ShutdownGracefullyAsync(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1)));
                }
            }
        }

        private async Task RunServerAsync()
        {
            // One thread accepts connections; the worker group uses its default thread count to
            // serve the connected channels.
            this.mBossGroup = new MultithreadEventLoopGroup(1);
            this.mWorkerGroup = new MultithreadEventLoopGroup();

            try
            {
                var bootstrap = new ServerBootstrap();
                bootstrap.Group(this.mBossGroup, this.mWorkerGroup);
                bootstrap.Channel<TcpServerSocketChannel>();
                // SoBacklog 100 lets up to 100 pending connections wait to be accepted.
                bootstrap
                    .Option(ChannelOption.SoBacklog, 100)
                    .Handler(new LoggingHandler("SRV-LSTN"))
                    .ChildHandler(new ActionChannelInitializer<IChannel>(channel =>
                    {
                        IChannelPipeline pipeline = channel.Pipeline;

                        // Read for each new connection, so the value set by ReadConfiguration must
                        // match the client's 4-byte header.
                        int frameHeaderSize = NetServerParams.Instance.FrameHeaderSize;

                        pipeline.AddLast(new LoggingHandler("SRV-CONN"));

                        // prepender/decoder for msg-len-header
                        pipeline.AddLast("framing-enc", new LengthFieldPrepender(frameHeaderSize));
                        // Frames are limited to 65535 bytes, and the header is stripped before
                        // NetServerHandler sees the payload.
                        pipeline.AddLast("framing-dec", new LengthFieldBasedFrameDecoder(ushort.MaxValue, 0, frameHeaderSize, 0, frameHeaderSize));

                        // handler
                        pipeline.AddLast("frame-server-handler", new NetServerHandler());
                    }));
                // BindAsync with only a port listens on all local addresses;
                // NetServerParams.ServerAddress is not used here.
                this.mBoundChannel = await bootstrap.BindAsync(this.bindPort);
            }
            catch (Exception e)
            {
                string name = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                string info = "Catch an Exception : " + e.Message;
                // On failure mBoundChannel stays null, which StartServer checks before logging
                // success.
                Logger.LogError(name, info);
            }
        }
    }
}
