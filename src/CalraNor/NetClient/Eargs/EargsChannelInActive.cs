/*
 * Event arguments carrying a text message and the DotNetty channel it relates to.
 */
using DotNetty.Transport.Channels;
using System;

namespace CalraNor.NetClient.Eargs
{
    public class EargsChannelInActive : EventArgs
    {
        public string Message { get; set; }

        public IChannel ClientChannel { get; set; }
    }
}
