/*
 * Code-behind for another XAML user control; its constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// HorizontalProgress.xaml 的交互逻辑
    /// </summary>
    public partial class HorizontalProgress : UserControl
    {
        public HorizontalProgress()
        {
            InitializeComponent();
        }
    }
}
