using CalraNor.Common.Log;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LorleDex.Tests
{
    /// <summary>
    /// Collects the lines Logger writes while it is alive.
    /// </summary>
    public sealed class LogCapture : IDisposable
    {
        /// <summary>
        /// A concurrent queue, since log events may be raised on threads other than the test's.
        /// </summary>
        public ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

        public LogCapture()
        {
            Logger.Instance.LogEvent += OnLog;
        }

        public bool Has(string text)
        {
            return Lines.Any(line => line.Contains(text));
        }

        public void Dispose()
        {
            Logger.Instance.LogEvent -= OnLog;
        }

        private void OnLog(object sender, CalraNor.Common.Eargs.EargsLog e)
        {
            Lines.Enqueue(e.Message);
        }
    }

    /// <summary>
    /// The sorter-server stand-in from stubs/, run as its own process.
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        private Process process;

        public StubServer(int port, params object[] lines)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SorterServerStub.exe");
            string args = port + " " + string.Join(" ", lines);
            bool mono = Type.GetType("Mono.Runtime") != null;
            // Under the Mono runtime the program is launched through mono with the exe path quoted
            // as its first argument.
            ProcessStartInfo info = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + args : args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            // It prints "listening on ..." once it accepts clients, then what it receives.
            string first = process.StandardOutput.ReadLine();
            // Draining the rest of the output keeps the child from blocking on a full redirected
            // pipe.
            new Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
            // Null means the process exited before printing anything.
            if (first == null || !first.StartsWith("listening"))
            {
                Dispose();
                throw new InvalidOperationException("stand-in did not start: " + first);
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
            process.WaitForExit();
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read back and released.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static bool Accepts(int port)
        {
            using (TcpClient client = new TcpClient())
            {
                try
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Polls every 50 ms and returns true as soon as the condition holds; with the default it
        /// gives up after just over 10000 ms.
        /// </summary>
        public static bool Wait(Func<bool> condition, int milliseconds = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
