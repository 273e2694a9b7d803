namespace EvviZa.FrameDecoder.Manage
{
    /// <summary>
    /// Frame decoder service started by RenbeviaScandaInit; the client decodes no frames of its own yet.
    /// </summary>
    public class DecoderManage
    {
        private static DecoderManage instance = null;

        public static DecoderManage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DecoderManage();
                }
                return instance;
            }
        }

        public void Init()
        {
        }
    }
}
