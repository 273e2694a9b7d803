/*
 * A window whose title bar close button either closes it directly or, once a MainControl has been
 * assigned, first hands the window to that control's DoClose and then closes it.
 */
using System.Windows;
using System.Windows.Controls;
using CalraNor.Views.Common;

namespace CalraNor.Views.Frame
{
    /// <summary>
    /// Interaction logic for WindowContainer.xaml
    /// </summary>
    public partial class WindowContainer : Window
    {
        int i = 0;

        public MainControl mainControl = null;
        public WindowContainer()
        {
            InitializeComponent();
            TitleBar.Cloase.Click += Close_Click;
        }
        /// <summary>
        /// 关闭主界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (mainControl == null)
            {
                this.Close();
            }
            else
                DoClose();
        }
        /// <summary>
        /// Requires mainControl to be set; with it still null the call throws before the window is
        /// closed, which is why Close_Click checks it first.
        /// </summary>
        public void DoClose() 
        {
            mainControl.DoClose(this);
            this.Close();
        }
    }
}
