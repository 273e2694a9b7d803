// Stand-in for the sorter server (stubs/): not the real server, only what lets the client's network code run.
// Usage: SorterServerStub.exe [--bind <address>] <port> [name ip port]...
namespace SorterServerStub
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Listens for clients, sends MonitorDeviceStatus to each of them every second (from real TCP
    /// probes of the configured lines) and answers StartSortProcess and RenewTrashSlot.
    /// Frames match the client's DotNetty pipeline, LengthFieldPrepender(4) and
    /// LengthFieldBasedFrameDecoder(65535, 0, 4, 0, 4): a 4-byte big-endian length, then UTF-8 JSON.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Largest payload the client's decoder accepts (65535 minus the 4-byte header).
        /// </summary>
        private const int MaxPayload = 65535 - 4;

        /// <summary>
        /// Connected clients; guarded by locking the list itself.
        /// </summary>
        private static readonly List<TcpClient> Clients = new List<TcpClient>();

        /// <summary>
        /// Entry point; returns 2 on bad arguments, otherwise runs until the process is killed.
        /// </summary>
        public static int Main(string[] args)
        {
            List<string> rest = args.ToList();
            IPAddress bind = IPAddress.Loopback;
            int bindIndex = rest.IndexOf("--bind");
            if (bindIndex >= 0 && bindIndex + 1 < rest.Count && IPAddress.TryParse(rest[bindIndex + 1], out bind))
            {
                rest.RemoveRange(bindIndex, 2);
            }
            int port;
            if (rest.Contains("--bind") || rest.Count == 0 || !int.TryParse(rest[0], out port) || port < 0 || port > 65535 || (rest.Count - 1) % 3 != 0)
            {
                Console.Error.WriteLine("usage: SorterServerStub.exe [--bind <IP address>] <port> [name ip port]...");
                return 2;
            }
            var lines = new List<string[]>();
            for (int i = 1; i < rest.Count; i += 3)
            {
                lines.Add(new[] { rest[i], rest[i + 1], rest[i + 2] });
            }

            var listener = new TcpListener(bind, port);
            listener.Start();
            Console.WriteLine("listening on " + listener.LocalEndpoint);
            Console.Out.Flush();
            new Thread(() => TickLoop(lines)) { IsBackground = true }.Start();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                client.GetStream().WriteTimeout = 5000;
                lock (Clients)
                {
                    Clients.Add(client);
                }
                new Thread(() => ReadLoop(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Once a second: probe every line, then send the status frame to every client.
        /// </summary>
        private static void TickLoop(List<string[]> lines)
        {
            var clock = Stopwatch.StartNew();
            for (long tick = 1; ; tick++)
            {
                string[] probes = Probe(lines);
                var status = new JObject();
                for (int i = 0; i < lines.Count; i++)
                {
                    status[lines[i][0]] = new JObject { ["ServerName"] = lines[i][0], ["IP"] = lines[i][1], ["Port"] = lines[i][2], ["Status"] = probes[i] };
                }
                string json = new JObject { ["ServiceName"] = "MonitorDeviceStatus", ["ClientStatus"] = status }.ToString(Formatting.None);
                TcpClient[] targets;
                lock (Clients)
                {
                    targets = Clients.ToArray();
                }
                foreach (TcpClient target in targets)
                {
                    if (!Send(target, json))
                    {
                        Drop(target);
                    }
                }
                Thread.Sleep((int)Math.Max(0, tick * 1000 - clock.ElapsedMilliseconds));
            }
        }

        /// <summary>
        /// Starts a non-blocking TCP connect to every line at once, then gives them 300 ms in total:
        /// "0" for a line whose connect completed without error, "1" otherwise (also for an ip that
        /// is not an IP address or a port that is not a number).
        /// </summary>
        private static string[] Probe(List<string[]> lines)
        {
            var sockets = new Socket[lines.Count];
            var result = new string[lines.Count];
            var clock = Stopwatch.StartNew();
            try
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    IPAddress address;
                    int port;
                    if (IPAddress.TryParse(lines[i][1], out address) && int.TryParse(lines[i][2], out port) && port > 0 && port <= 65535)
                    {
                        sockets[i] = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { Blocking = false };
                        try
                        {
                            sockets[i].Connect(address, port);
                        }
                        catch (SocketException ex)
                        {
                            // WouldBlock/InProgress is the normal start of a non-blocking connect; Poll below waits for it.
                            if (ex.SocketErrorCode != SocketError.WouldBlock && ex.SocketErrorCode != SocketError.InProgress)
                            {
                                sockets[i].Close();
                                sockets[i] = null;
                            }
                        }
                    }
                }
                for (int i = 0; i < lines.Count; i++)
                {
                    int waitMicroseconds = (int)Math.Max(0, 300 - clock.ElapsedMilliseconds) * 1000;
                    bool up = sockets[i] != null && sockets[i].Poll(waitMicroseconds, SelectMode.SelectWrite)
                        && (int)sockets[i].GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Error) == 0;
                    result[i] = up ? "0" : "1";
                }
                return result;
            }
            finally
            {
                foreach (Socket socket in sockets.Where(s => s != null))
                {
                    socket.Close();
                }
            }
        }

        /// <summary>
        /// Reads frames from one client until it goes away, printing and answering each one.
        /// </summary>
        private static void ReadLoop(TcpClient client)
        {
            try
            {
                Stream stream = client.GetStream();
                var header = new byte[4];
                while (ReadExactly(stream, header))
                {
                    int length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 0));
                    if (length < 0 || length > MaxPayload)
                    {
                        break;
                    }
                    var payload = new byte[length];
                    if (!ReadExactly(stream, payload))
                    {
                        break;
                    }
                    string text = Encoding.UTF8.GetString(payload);
                    Console.WriteLine("recv: " + text);
                    Console.Out.Flush();
                    string reply = Answer(text);
                    if (reply != null && !Send(client, reply))
                    {
                        break;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                // Connection reset or closed under us: drop the client below.
            }
            Drop(client);
        }

        /// <summary>
        /// Fills the buffer from the stream; false if the stream ends first.
        /// </summary>
        private static bool ReadExactly(Stream stream, byte[] buffer)
        {
            for (int offset = 0, read; offset < buffer.Length; offset += read)
            {
                if ((read = stream.Read(buffer, offset, buffer.Length - offset)) <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the reply for one received frame, or null when none is due.
        /// </summary>
        private static string Answer(string text)
        {
            JObject request;
            try
            {
                request = JsonConvert.DeserializeObject<JToken>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) as JObject;
            }
            catch (JsonException)
            {
                return null;
            }
            JValue service = request == null ? null : request["ServiceName"] as JValue;
            switch (service == null ? null : service.Value as string)
            {
                case "StartSortProcess":
                    JToken clientName = request["clientName"] ?? JValue.CreateNull();
                    return new JObject { ["ServiceName"] = "StartSortProcess", ["clientName"] = clientName.DeepClone() }.ToString(Formatting.None);
                case "RenewTrashSlot":
                    return new JObject { ["ServiceName"] = "RenewTrashSlot" }.ToString(Formatting.None);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sends one frame; false when the write failed. The tick thread and the reply path both
        /// write, so the whole frame goes out in one Write under a lock on the client.
        /// </summary>
        private static bool Send(TcpClient client, string json)
        {
            byte[] payload = Encoding.UTF8.GetBytes(json);
            byte[] frame = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(payload.Length)).Concat(payload).ToArray();
            try
            {
                lock (client)
                {
                    client.GetStream().Write(frame, 0, frame.Length);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes a client from the list and closes it, without any output.
        /// </summary>
        private static void Drop(TcpClient client)
        {
            lock (Clients)
            {
                Clients.Remove(client);
            }
            client.Close();
        }
    }
}
