/*
 * Plain user control whose content comes entirely from its markup.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CalraNor.Views.Dialog
{
    public partial class MaskDialog : UserControl
    {
        public MaskDialog()
        {
            InitializeComponent();
        }
    }
}
