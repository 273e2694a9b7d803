using CalraNor.NetClient;
using CalraNor.Views.Frame;

namespace LorleDex.Views.Contents
{
    /// <summary>
    /// 分拣日志: the messages the sorter server sends.
    /// </summary>
    public class PanelMain : PanelOperater
    {
        public PanelMain() : base("DpHome")
        {
            NetClientManager.Instance.ChannelRecvEvent += (sender, e) => MessageShow(e.Message);
        }
    }
}
