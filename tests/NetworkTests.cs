/*
 * Exercises the network client and the frame server over loopback sockets, with the client's
 * ticker already running from the class fixture. Each test redirects the singleton client with
 * PointAt, which changes the configured port and drops the current channel so the ticker
 * reconnects. It then polls until ConnectedTo confirms the new remote port. Frames the client
 * receives reach the per-test messages queue through a ChannelRecvEvent handler, and Next drains
 * that queue until a frame with the wanted ServiceName appears. The client, server and params are
 * singletons shared by every test, so handlers are removed and the server shut down in finally
 * blocks.
 */
using CalraNor;
using CalraNor.JsonClient;
using CalraNor.NetClient;
using CalraNor.NetClient.Eargs;
using CalraNor.NetServer;
using DotNetty.Buffers;
using DotNetty.Transport.Channels;
using DotNetty.Transport.Channels.Embedded;
using EvviZa;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace LorleDex.Tests
{
    /// <summary>
    /// The client started as the program starts it: RenbeviaScandaInit runs the ticker, and the
    /// ticker drives NetClientManager's reconnects.
    /// </summary>
    public class StartedClient : IDisposable
    {
        /// <summary>
        /// xUnit builds one fixture instance for the whole NetworkTests class before its first
        /// test, so the ticker is already reconnecting the client when any test changes the port.
        /// </summary>
        public StartedClient()
        {
            RenbeviaScandaInit.Instance.Init();
        }

        /// <summary>
        /// Runs after the last NetworkTests test and stops the ticker, so no reconnect attempts
        /// outlive the class.
        /// </summary>
        public void Dispose()
        {
            RenbeviaScandaInit.Instance.ShutDown();
        }
    }

    public class NetworkTests : IClassFixture<StartedClient>
    {
        /// <summary>
        /// xUnit makes a fresh NetworkTests object per test, so each test has its own queue;
        /// handlers add to it from network threads while Next blocks on it from the test thread.
        /// </summary>
        private BlockingCollection<string> messages = new BlockingCollection<string>();

        /// <summary>
        /// The next message the server sends with that ServiceName, read as ControlCenter reads it.
        /// </summary>
        private JObject Next(string serviceName)
        {
            string message;
            // Each TryTake waits up to 10000 ms for one more frame, so the limit restarts with
            // every skipped frame; only ten seconds with no frame at all ends the loop.
            while (messages.TryTake(out message, 10000))
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(message);
                // Frames without a ServiceName, or with another one, are removed from the queue
                // and not seen again.
                if (json["ServiceName"] != null && json["ServiceName"].ToString() == serviceName)
                {
                    return json;
                }
            }
            // The service name becomes the exception message, so a failed test says which reply
            // never came.
            throw new TimeoutException(serviceName);
        }

        /// <summary>
        /// Points the client at another server; the next ticks reconnect there.
        /// </summary>
        private static void PointAt(int port)
        {
            // The port is written before the channel is closed, so the reconnect that follows the
            // close goes to the new port.
            RenbeviaParams.Instance.ServerPort = port;
            NetClientManager.Instance.CloseClient();
        }

        private static bool ConnectedTo(int port)
        {
            NetClientManager client = NetClientManager.Instance;
            // IsConnected alone could still describe the previous server's channel; the remote
            // port shows that the client reached the requested server.
            return client.IsConnected && ((IPEndPoint)client.ClientChannel.RemoteAddress).Port == port;
        }

        [Fact]
        public void TickConnectsThenStatusAndStartShiftRepliesArrive()
        {
            // Port 0 lets the system choose a free port; this listener stays open for the whole
            // test so the stub's first line points at a port that accepts.
            TcpListener line = new TcpListener(IPAddress.Loopback, 0);
            line.Start();
            int openPort = ((IPEndPoint)line.LocalEndpoint).Port;
            // Nothing listens on closedPort, so the stub's second line points at a port that
            // refuses.
            int closedPort = StubServer.FreePort();
            int port = StubServer.FreePort();
            EventHandler<EargsChannelRecv> handler = null;
            try
            {
                // The stub is given line1 at the listening port and line2 at the closed one;
                // leaving the block disposes it.
                using (new StubServer(port, "line1", "127.0.0.1", openPort, "line2", "127.0.0.1", closedPort))
                {
                    PointAt(port);
                    Assert.True(StubServer.Wait(() => ConnectedTo(port)));
                    // Only this connection's frames: one from an earlier stand-in may still arrive.
                    IChannel channel = NetClientManager.Instance.ClientChannel;
                    // Compares against the channel captured after connecting, so a late frame from
                    // an earlier connection is not queued.
                    handler = (s, e) => { if (e.ClientChannel == channel) messages.Add(e.Message); };
                    NetClientManager.Instance.ChannelRecvEvent += handler;

                    // The MonitorDeviceStatus frame carries a ClientStatus object, and each of its
                    // values describes one line.
                    JObject status = JsonContentTools.Instance.GetObjectElement("ClientStatus", Next("MonitorDeviceStatus"));
                    Dictionary<string, string> lines = new Dictionary<string, string>();
                    foreach (JToken item in status.Values())
                    {
                        JObject entry = (JObject)item;
                        lines.Add(JsonContentTools.Instance.GetElement("ServerName", entry),
                            JsonContentTools.Instance.GetElement("IP", entry) + ":" + JsonContentTools.Instance.GetElement("Port", entry)
                            + "=" + JsonContentTools.Instance.GetElement("Status", entry));
                    }
                    // The line whose port accepts reports status 0, and the line whose port
                    // refuses reports 1.
                    Assert.Equal("127.0.0.1:" + openPort + "=0", lines["line1"]);
                    Assert.Equal("127.0.0.1:" + closedPort + "=1", lines["line2"]);

                    // The reply must carry the same clientName back, non-ASCII text included.
                    NetClientManager.Instance.CommitResponse("{\"ServiceName\":\"StartSortProcess\",\"clientIp\":\"127.0.0.1\",\"clientName\":\"环线1\"}", false);
                    Assert.Equal("环线1", Next("StartSortProcess")["clientName"].ToString());

                    // The space before the colon is still valid JSON; the test only checks that a
                    // RenewTrashSlot frame arrives.
                    NetClientManager.Instance.CommitResponse("{\"ServiceName\" :\"RenewTrashSlot\"}", false);
                    Next("RenewTrashSlot");
                }
            }
            finally
            {
                // The client is a singleton, so a handler left subscribed would keep filling this
                // queue during later tests.
                NetClientManager.Instance.ChannelRecvEvent -= handler;
                line.Stop();
            }
        }

        [Fact]
        public void TicksLogTheFailureUntilTheServerIsUp()
        {
            // Nothing listens on this port yet, so each tick's connect attempt fails and is
            // logged.
            int port = StubServer.FreePort();
            using (LogCapture log = new LogCapture())
            {
                PointAt(port);
                Assert.True(StubServer.Wait(() => log.Has("Connect Error")));
                Assert.False(NetClientManager.Instance.IsConnected);

                // Once the stub listens on the same port, a later tick connects without another
                // PointAt call.
                using (new StubServer(port))
                {
                    Assert.True(StubServer.Wait(() => ConnectedTo(port)));
                }
            }
        }

        [Fact]
        public void ClientAndServerReleaseTheFramesTheyRead()
        {
            // EmbeddedChannel lets both message handlers run without a socket, so the buffers'
            // reference counts can be read right after each call.
            EmbeddedChannel channel = new EmbeddedChannel();
            IByteBuffer toClient = Unpooled.CopiedBuffer(Encoding.UTF8.GetBytes("{\"ServiceName\":\"Ping\"}"));
            IByteBuffer toServer = Unpooled.CopiedBuffer(Encoding.UTF8.GetBytes("{\"ServiceName\":\"Ping\"}"));
            NetClientManager.Instance.OnChannelMessage(channel, toClient);
            NetServerManager.Instance.OnChannelMessage(channel, toServer);
            // A copied buffer starts with a reference count of 1; 0 means each handler released
            // the frame it was given.
            Assert.Equal(0, toClient.ReferenceCount);
            Assert.Equal(0, toServer.ReferenceCount);
        }

        [Fact]
        public async Task FrameServerLogsWhatAClientSendsAndAnswersIt()
        {
            // A server that was never started stops without a fault.
            await (Task)typeof(NetServerManager).GetMethod("CloseServer", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new NetServerManager(), null);

            // Queues every frame the client receives; Next later skips anything that is not Pong.
            EventHandler<EargsChannelRecv> handler = (s, e) => messages.Add(e.Message);
            NetClientManager.Instance.ChannelRecvEvent += handler;
            using (LogCapture log = new LogCapture())
            {
                try
                {
                    // Configuration is read before Init, and the awaited log line expects the
                    // configured port to be 8088.
                    NetServerManager.Instance.ReadConfiguration();
                    NetServerManager.Instance.Init();
                    Assert.True(StubServer.Wait(() => log.Has("Bind To [8088] Successed")));

                    PointAt(NetServerParams.Instance.ServerPort);
                    Assert.True(StubServer.Wait(() => ConnectedTo(NetServerParams.Instance.ServerPort)));
                    NetClientManager.Instance.CommitResponse("{\"ServiceName\":\"Ping\"}", false);
                    Assert.True(StubServer.Wait(() => log.Has("Read Bytes-[{\"ServiceName\":\"Ping\"}]")));

                    // clientsDict is private, so reflection reads it; by now it holds the channel
                    // the server accepted from the client.
                    Dictionary<string, IChannel> clients = (Dictionary<string, IChannel>)typeof(NetServerManager)
                        .GetField("clientsDict", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NetServerManager.Instance);
                    foreach (IChannel channel in clients.Values)
                    {
                        // Each accepted channel gets a Pong frame, which is this test's only path
                        // back to the client.
                        NetServerManager.Instance.CommitResponse(channel, Encoding.UTF8.GetBytes("{\"ServiceName\":\"Pong\"}"), false);
                    }
                    Next("Pong");
                }
                finally
                {
                    NetClientManager.Instance.ChannelRecvEvent -= handler;
                    // Runs even when an assertion fails, so the port is released for later tests.
                    NetServerManager.Instance.ShutDown();
                }
                // After shutdown the port must stop accepting connections within the wait.
                Assert.True(StubServer.Wait(() => !StubServer.Accepts(NetServerParams.Instance.ServerPort)));
            }
        }
    }
}
