/*
 * Loading overlay content that shows a message while a BackgroundWorker runs. The worker is
 * created here with no handlers, so the owner attaches its work before the control loads.
 */
using CalraNor.Common.Utils;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Dialog
{
    public partial class LoadingDialog : UserControl
    {
        public BackgroundWorker worker;
        public LoadingDialog()
        {
            InitializeComponent();
            worker = new BackgroundWorker();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-added. The IsBusy check stops
            // RunWorkerAsync from throwing while a run is active.
            if (!worker.IsBusy)
            {
                worker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// 设置提示信息
        /// </summary>
        /// <param name="message"></param>
        public void SetMessage(string message)
        {
            TbMessages.Text = message;
        }

        public void SetCurrentMessage(string message)
        {
            // Unlike SetMessage, the text goes through ThreadUtil as a "setValue" operation,
            // followed by DoEvents.
            ThreadUtil.Instance.DoOtherThreadTask(this, TbMessages, "setValue", message );
            ThreadUtil.DoEvents();
        }
    }
}
