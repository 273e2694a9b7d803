/*
 * Dialog control that exposes its confirm and close buttons so callers can attach their own click
 * handling.
 */
using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    public partial class MessageDialog : UserControl
    {
        public MessageDialog()
        {
            InitializeComponent();
        }
        public Button GetConfirmButton()
        {
            return BtnConfirm;
        }
        public Button GetCloseButton()
        {
            return BtnClose;
        }
    }
}
