/*
 * Checks whether an IPv4 address can be reached, either by a TCP connect to a port or by an ICMP
 * ping, and reduces every outcome to true or false. Both methods accept only dotted IPv4 text as
 * checked by DataValid.IsIPAddr, so a host name returns false. Both also replace a timeout outside
 * 0–10000 ms with 100 ms.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using CalraNor.Common.Log;

namespace CalraNor.Common
{
    public class CheckStatus
    {
        public static bool IsHostConn(string host, int port, int millisecondsTimeout)
        {
            if (string.IsNullOrEmpty(host) || !DataValid.IsIPAddr(host))
            {
                return false;
            }

            if (millisecondsTimeout < 0 || millisecondsTimeout > 10000)
            {
                millisecondsTimeout = 100;
            }

            using (var testclient = new TcpClient())
            {
                try
                {
                    // The connect runs asynchronously so that the wait can be bounded. If the
                    // connect has not finished when the wait ends, Connected is still false and so
                    // is the result; for example, a 300 ms handshake with a 100 ms timeout gives
                    // false.
                    var ar = testclient.BeginConnect(host, port, null, null);
                    ar.AsyncWaitHandle.WaitOne(millisecondsTimeout);
                    return testclient.Connected;
                }
                catch (Exception ex)
                {
                    Logger.LogFatal("CheckStatus.IsHostConn", "CheckStatus.IsHostConn()方法捕获致命异常:" + ex.Message);
                    return false;
                }
                finally
                {
                    // Errors from Close are swallowed so they cannot replace the result already
                    // being returned.
                    try
                    {
                        testclient.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }

        public static bool IsIPConn(string ip, int timeout)
        {
            Ping ping = null;
            PingReply status = null;
            var flag = false;
            if (!DataValid.IsIPAddr(ip))
            {
                return false;
            }

            if (timeout < 0 || timeout > 10000)
            {
                timeout = 100;
            }

            using (ping = new Ping())
            {
                try
                {
                    status = ping.Send(ip, timeout);
                }
                catch (Exception ex)
                {
                    Logger.LogError(null, "PING命令异常:" + ex.Message);
                }
                finally
                {
                    // Because the decision is made in finally, an exception from Send leaves
                    // status null and yields false.
                    if (status != null && status.Status == IPStatus.Success)
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                    }

                    ping.Dispose();
                }
            }

            return flag;
        }
    }
}
