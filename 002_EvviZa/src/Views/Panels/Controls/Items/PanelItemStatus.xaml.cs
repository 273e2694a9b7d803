/*
 * Shows one server's name, IP and port as text and colours its status border green when the status
 * flag is true and red when it is false.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace EvviZa.Views.Panels.Controls.Items
{
    /// <summary>
    /// PanelItemStatus.xaml 的交互逻辑
    /// </summary>
    public partial class PanelItemStatus : UserControl
    {
        public PanelItemStatus()
        {
            InitializeComponent();
        }

        public void SetItemValue(string name, string ip, string port, bool status)
        {
            TbServerName.Text = name;
            TbServerIp.Text = ip;
            TbServerPort.Text = port;
            if(status)
            {
                SetBorderBackground(ServerStatus, Brushes.Green);
            }
            else
            {
                SetBorderBackground(ServerStatus, Brushes.Red);
            }
        }

        private void SetBorderBackground(Border border,Brush color)
        {
            // The check compares brush references, so the background is only assigned when a
            // different brush object is passed in.
            if (border.Background != color)
            {
                border.Background = color;
            }
        }
    }
}
