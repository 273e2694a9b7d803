/*
 * Code-behind for the title bar control, whose constructor only loads the content declared in its
 * XAML.
 */
using System.Windows.Controls;

namespace CalraNor.Views.Frame
{
    /// <summary>
    /// PanelTitleBar.xaml 的交互逻辑
    /// </summary>
    public partial class PanelTitleBar : UserControl
    {
        #region WIDGET 构造函数

        public PanelTitleBar()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
