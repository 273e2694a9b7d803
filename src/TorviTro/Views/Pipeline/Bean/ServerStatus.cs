/*
 * Holds one server's name, IP, port and up/down flag, taking the flag as a status code in which
 * "0" means up.
 */
using System;

namespace TorviTro.Views.Pipeline.Bean
{
    public class ServerStatus
    {
        public string ServerName { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public bool Status { get; set; }

        public ServerStatus(string name, string ip, string port, string status)
        {
            SetStatusValue(name, ip, port, status);
        }

        public void SetStatusValue(string name, string ip, string port, string status)
        {
            ServerName = name;
            IP = ip;
            Port = port;

            // Only the exact string "0" gives true and any other text gives false; a null status
            // throws NullReferenceException.
            if (status.Equals("0"))
            {
                Status = true;
            }
            else
            {
                Status = false;
            }
        }
    }
}
