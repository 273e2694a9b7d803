/*
 * Keeps one TCP client connection to a server and reconnects it on a timer. Init builds a DotNetty
 * bootstrap whose pipeline prefixes each outgoing message with a 4-byte length, splits incoming
 * bytes into frames and passes them to NetClientHandler. Init then subscribes to TimeTickManager's
 * tick, and each tick connects to the host and port in RenbeviaParams when there is no open
 * channel. The On* callbacks record the active channel, decode received frames as UTF-8 text and
 * raise the active, receive and inactive events. CommitResponse sends text on ClientChannel, and
 * ShutDown stops the ticks before stopping the event loop group.
 */
namespace CalraNor.NetClient
{
    using DotNetty.Buffers;
    using DotNetty.Codecs;
    using DotNetty.Handlers.Logging;
    using DotNetty.Transport.Bootstrapping;
    using DotNetty.Transport.Channels;
    using DotNetty.Transport.Channels.Sockets;
    using CalraNor.Common;
    using CalraNor.Common.Eargs;
    using CalraNor.Common.Log;
    using CalraNor.NetClient.Eargs;
    using System;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;

    public class NetClientManager
    {
        /// <summary>
        /// frame header size
        /// </summary>
        private const int FRAME_HEADER_SIZE = 4;

        /// <summary>
        /// instance
        /// </summary>
        private static NetClientManager instance;

        /// <summary>
        /// instance
        /// </summary>
        public static NetClientManager Instance
        {
            get
            {
                // Created on first access, and later reads return that same object.
                if (instance == null)
                {
                    instance = new NetClientManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Set by OnChannelActive and never cleared here, so after a disconnect it still holds the
        /// old channel. For that reason IsConnected and the tick handler check Active or Open, not
        /// just null.
        /// </summary>
        public IChannel ClientChannel { get; set; }

        /// <summary>
        /// Created by InitBootstrap and shut down by CloseBootstrapAsync; it is null until Init has
        /// run.
        /// </summary>
        private IEventLoopGroup group = null;

        // ClientBootStrap
        private Bootstrap bootstrap = null;

        // flag try to connect
        private bool tryConnect = false;

        /// <summary>
        /// recv event
        /// </summary>
        public event EventHandler<EargsChannelRecv> ChannelRecvEvent;

        /// <summary>
        /// active event
        /// </summary>
        public event EventHandler<EargsChannelActive> ChannelActiveEvent;

        /// <summary>
        /// inactive event
        /// </summary>
        public event EventHandler<EargsChannelInActive> ChannelInActiveEvent;

        /// <summary>
        /// 读取Client配置
        /// </summary>
        public void ReadConfiguration()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            try
            {
                // The bootstrap is built before the tick subscription because the first tick may
                // call CreateClientAsync, which connects through it. InitBootstrap catches its own
                // errors, so the subscription below still happens if that fails.
                this.InitBootstrap();

                TimeTickManager.Instance.TimeTickEvent += this.OnTimeTickEvent;
            }
            catch (Exception e)
            {
                string name = System.Reflection.MethodBase.GetCurrentMethod().Name;
                string info = "Catch an exception : " + e.Message;
                Logger.LogError(name, info);
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void ShutDown()
        {
            try
            {
                // No tick may connect through the group being shut down.
                TimeTickManager.Instance.TimeTickEvent -= this.OnTimeTickEvent;
                // CloseBootstrapAsync is async void, so ShutDown returns before the group has
                // stopped. Errors during the shutdown are logged inside it and never reach this
                // catch.
                this.CloseBootstrapAsync();
            }
            catch (Exception e)
            {
                string name = System.Reflection.MethodBase.GetCurrentMethod().Name;
                string info = "Catch an exception : " + e.Message;
                Logger.LogError(name, info);
            }
        }

        /// <summary>
        /// 创建Client
        /// </summary>
        /// <param name="serverHost">serverHost</param>
        /// <param name="serverPort">serverPort</param>
        public IChannel CreateClient(string serverHost, int serverPort)
        {
            // Blocks the caller until the attempt ends. The result is null when another attempt is
            // in progress or the connect failed; connect errors are logged in CreateClientAsync
            // rather than thrown here.
            return this.CreateClientAsync(serverHost, serverPort).Result;
        }

        /// <summary>
        /// 关闭Client
        /// </summary>
        public void CloseClient()
        {
            // Returns without waiting for the close, and does nothing unless IsConnected is true.
            this.CloseClientAsync();
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public void CommitResponse(string content, bool needClose)
        {
            // Only the payload is encoded here; the pipeline's framing-enc adds the length. For
            // example, "hi" becomes 2 bytes and goes out as the big-endian prefix 00 00 00 02
            // followed by those 2 bytes.
            byte[] bytes = Encoding.UTF8.GetBytes(content);

            // Not awaited, so the log below runs before the write completes. It also runs when the
            // send is silently dropped because no channel is active.
            this.CommitResponseAsync(bytes, needClose);

            if (this.ClientChannel != null)
            {
                var channelIdMessage = this.ClientChannel.Id.AsShortText();
                Logger.LogInfo("CommitResponse", "Channel-[" + channelIdMessage + "] Send Content-[" + content + "]");
            }
        }

        public void OnChannelActive(IChannel channel)
        {
            var channelIdMessage = channel.Id.AsShortText();

            // The channel is recorded before the event is raised, so subscribers can already send
            // through CommitResponse.
            this.ClientChannel = channel;

            EargsChannelActive args = new EargsChannelActive();
            args.Message = "Channel-[" + channelIdMessage + "] Connected";
            args.ClientChannel = channel;

            this.DoTriggerChannelActiveEvent(args);

            string name = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
            Logger.LogInfo(name, args.Message);
        }

        public void OnChannelInactive(IChannel channel)
        {
            // ClientChannel is left as it is; the next tick finds it no longer Open and
            // reconnects.
            var channelIdMessage = channel.Id.AsShortText();

            EargsChannelInActive args = new EargsChannelInActive();
            args.Message = "Channel-[" + channelIdMessage + "] Disconnected";
            args.ClientChannel = channel;

            this.DoTriggerChannelInActiveEvent(args);

            string name = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
            Logger.LogInfo(name, args.Message);
        }

        public void OnChannelMessage(IChannel channel, object message)
        {
            string channelIdMessage = channel.Id.AsShortText();

            // framing-dec has already stripped the 4-byte length, so the readable bytes are the
            // payload only. GetBytes copies them without moving the reader index.
            IByteBuffer buffer = message as IByteBuffer;
            int length = buffer.ReadableBytes;
            byte[] bytes = new byte[length];
            buffer.GetBytes(0, bytes);
            // The frame is not handed on down the pipeline, so it is released here.
            buffer.Release();
            // Decoding after Release is fine because bytes is an independent copy.
            string content = Encoding.UTF8.GetString(bytes);

            EargsChannelRecv args = new EargsChannelRecv();
            args.Message = content;
            args.ClientChannel = channel;

            this.DoTriggerChannelRecvEvent(args);

            string name = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
            Logger.LogInfo(name, "Channel-[" + channelIdMessage + "] Read Bytes-[" + content + "]");
        }

        public void OnChannelReadCompleted(IChannel channel)
        {
        }

        /// <summary>
        /// Errors are only logged at debug level; the channel is not closed here.
        /// </summary>
        public void OnChannelException(IChannel channel, Exception exception)
        {
            string name = "OnChannelException";
            string info = "Catch an exception : " + exception.Message;
            Logger.LogDebug(name, info);
        }

        public bool IsConnected
        {
            get
            {
                // True only when a channel has been recorded and it is still active.
                return this.ClientChannel != null && this.ClientChannel.Active;
            }
        }

        private void InitBootstrap()
        {
            int frameHeaderSize = FRAME_HEADER_SIZE;

            // The group is created outside the try, so the field is set even if configuring the
            // bootstrap throws.
            this.group = new MultithreadEventLoopGroup();

            try
            {
                this.bootstrap = new Bootstrap();
                this.bootstrap
                .Group(this.group)
                .Channel<TcpSocketChannel>()
                .Option(ChannelOption.TcpNodelay, true)
                .Handler(new ActionChannelInitializer<ISocketChannel>(channel =>
                {
                    // Incoming bytes pass the logger, then framing-dec, then the handler. Writes
                    // pass back through framing-enc, which adds the length.
                    IChannelPipeline pipeline = channel.Pipeline;
                    pipeline.AddLast(new LoggingHandler());
                    pipeline.AddLast("framing-enc", new LengthFieldPrepender(frameHeaderSize));
                    // The arguments are max frame 65535, length field at offset 0 of
                    // frameHeaderSize bytes, no adjustment, and frameHeaderSize bytes stripped. A
                    // header of 00 00 00 05 followed by 5 bytes yields a 5-byte frame; a declared
                    // length above 65535 is rejected by the decoder.
                    pipeline.AddLast("framing-dec", new LengthFieldBasedFrameDecoder(ushort.MaxValue, 0, frameHeaderSize, 0, frameHeaderSize));
                    pipeline.AddLast("frame-client-handler", new NetClientHandler());
                }));
            }
            catch (Exception e)
            {
                string name = System.Reflection.MethodBase.GetCurrentMethod().Name;
                string info = "Catch an exception : " + e.Message;
                Logger.LogError(name, info);
            }
        }

        private async void CloseBootstrapAsync()
        {
            try
            {
                // Allows a 100 ms quiet period and at most 1 s for the group to stop.
                await this.group.ShutdownGracefullyAsync(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1));
            }
            catch (Exception e)
            {
                string name = System.Reflection.MethodBase.GetCurrentMethod().Name;
                string info = "Catch an exception : " + e.Message;
                Logger.LogError(name, info);
            }
        }

        private async Task<IChannel> CreateClientAsync(string serverHost, int serverPort)
        {
            IChannel clientChannel = null;

            // A tick that arrives while a connect is pending returns null instead of starting a
            // second attempt.
            if (this.tryConnect == true)
            {
                return clientChannel;
            }

            this.tryConnect = true;

            try
            {
                // serverHost must be a literal IP address. A host name makes Parse throw, which is
                // logged, and the method returns null.
                IPAddress host = IPAddress.Parse(serverHost);
                IPEndPoint endPoint = new IPEndPoint(host, serverPort);
                clientChannel = await this.bootstrap.ConnectAsync(endPoint);
            }
            catch (Exception e)
            {
                string name = "NetClientManager.CreateClientAync";
                string info = "Connect Error : " + e.Message;
                Logger.LogError(name, info);
            }

            // Reset after both success and failure, because the catch above swallows the error and
            // control always reaches this line.
            this.tryConnect = false;

            return clientChannel;
        }

        private async void CloseClientAsync()
        {
            if (this.IsConnected == true)
            {
                await this.ClientChannel.CloseAsync();
            }
        }

        private async void CommitResponseAsync(byte[] content, bool needClose)
        {
            try
            {
                // With no active channel or null content, nothing is sent and nothing is logged.
                if (this.ClientChannel != null && this.ClientChannel.Active == true && content != null)
                {
                    IByteBuffer sendBuffer = Unpooled.WrappedBuffer(content);
                    await this.ClientChannel.WriteAndFlushAsync(sendBuffer);

                    // The close is awaited after the write, so the data is flushed before the
                    // connection ends.
                    if (needClose == true)
                    {
                        await this.ClientChannel.CloseAsync();
                    }
                }
            }
            catch (Exception e)
            {
                string name = "NetClientManager.CommitResponseAsync";
                string info = "Send Error : " + e.Message;
                Logger.LogError(name, info);
            }
        }

        private void OnTimeTickEvent(object sender, EargsTimeTick e)
        {
            try
            {
                // Reconnects only when no channel was ever recorded or the recorded one is closed.
                if (this.ClientChannel == null || this.ClientChannel.Open == false)
                {
                    // Blocks this tick's handler until the connect attempt finishes or fails.
                    this.CreateClient(RenbeviaParams.Instance.ServerHost, RenbeviaParams.Instance.ServerPort);
                }
            }
            catch (Exception exc)
            {
                string name = System.Reflection.MethodBase.GetCurrentMethod().Name;
                string info = "Catch an exception : " + exc.Message;
                Logger.LogError(name, info);
            }
        }

        private void DoTriggerChannelRecvEvent(EargsChannelRecv args)
        {
            // The trigger is called only when at least one handler is subscribed.
            if (this.ChannelRecvEvent != null)
            {
                EventHandlerTrigger.TriggerEvent<EargsChannelRecv>(this.ChannelRecvEvent, this, args);
            }
        }

        private void DoTriggerChannelActiveEvent(EargsChannelActive args)
        {
            if (this.ChannelActiveEvent != null)
            {
                EventHandlerTrigger.TriggerEvent<EargsChannelActive>(this.ChannelActiveEvent, this, args);
            }
        }

        private void DoTriggerChannelInActiveEvent(EargsChannelInActive args)
        {
            if (this.ChannelInActiveEvent != null)
            {
                EventHandlerTrigger.TriggerEvent<EargsChannelInActive>(this.ChannelInActiveEvent, this, args);
            }
        }
    }
}
