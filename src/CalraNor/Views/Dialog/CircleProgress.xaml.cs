/*
 * Code-behind for a XAML user control that adds no behaviour beyond loading its markup.
 */
using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// CircleProgress.xaml 的交互逻辑
    /// </summary>
    public partial class CircleProgress : UserControl
    {
        public CircleProgress()
        {
            InitializeComponent();
        }
    }
}
