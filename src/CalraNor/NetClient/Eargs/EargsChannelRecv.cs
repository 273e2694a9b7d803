/*
 * Event arguments holding a received text message and its DotNetty channel.
 */
using DotNetty.Transport.Channels;
using System;

namespace CalraNor.NetClient.Eargs
{
    public class EargsChannelRecv : EventArgs
    {
        public string Message { get; set; }

        public IChannel ClientChannel { get; set; }
    }
}
