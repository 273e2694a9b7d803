/*
 * Plain user control whose content comes entirely from its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    public partial class RingProgress : UserControl
    {
        public RingProgress()
        {
            InitializeComponent();
        }
    }
}
