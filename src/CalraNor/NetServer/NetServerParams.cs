namespace CalraNor.NetServer
{
    /// <summary>
    /// Renbevia Net Server Params
    /// </summary>
    public class NetServerParams
    {
        /// <summary>
        /// instance
        /// </summary>
        private static NetServerParams instance;

        /// <summary>
        /// instance
        /// </summary>
        public static NetServerParams Instance
        {
            // Created on first access; every caller shares this one instance.
            get
            {
                if (instance == null)
                {
                    instance = new NetServerParams();
                }

                return instance;
            }
        }

        /// <summary>
        /// Server bind address
        /// </summary>
        public string ServerAddress { get; set; }

        /// <summary>
        /// Server bind port
        /// </summary>
        public int ServerPort { get; set; }

        /// <summary>
        /// frame header size
        /// </summary>
        public int FrameHeaderSize { get; set; }

        /// <summary>
        /// Read Configuration
        /// </summary>
        public void ReadConfiguration()
        {
            // Fixed values, not read from any source. FrameHeaderSize 4 must equal the client's
            // FRAME_HEADER_SIZE, or each side misreads the other's length prefix.
            this.ServerAddress = "0.0.0.0";
            this.ServerPort = 8088;
            this.FrameHeaderSize = 4;
        }

        /// <summary>
        /// Init
        /// </summary>
        public void Init()
        {
        }
    }
}
