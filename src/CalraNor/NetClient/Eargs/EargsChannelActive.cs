/*
 * Event arguments pairing a text message with the DotNetty channel concerned.
 */
using DotNetty.Transport.Channels;
using System;

namespace CalraNor.NetClient.Eargs
{
    public class EargsChannelActive : EventArgs
    {
        public string Message { get; set; }

        public IChannel ClientChannel { get; set; }
    }
}
