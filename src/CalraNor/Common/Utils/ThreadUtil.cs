using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// Runs small UI updates on the thread that owns the control.
    /// </summary>
    public class ThreadUtil
    {
        private delegate void DelDoOtherThreadTask(UIElement owner, UIElement element, string key, string value);

        private static ThreadUtil instance = null;

        public static ThreadUtil Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ThreadUtil();
                }
                return instance;
            }
        }

        /// <summary>
        /// "setValue" sets the Text of a TextBlock or TextBox; other keys do nothing.
        /// </summary>
        public void DoOtherThreadTask(UIElement owner, UIElement element, string key, string value)
        {
            if (!owner.CheckAccess())
            {
                owner.Dispatcher.Invoke(new DelDoOtherThreadTask(DoOtherThreadTask), owner, element, key, value);
                return;
            }
            if (key.Equals("setValue"))
            {
                if (element is TextBlock)
                {
                    (element as TextBlock).Text = value;
                }
                else if (element is TextBox)
                {
                    (element as TextBox).Text = value;
                }
            }
        }

        /// <summary>
        /// Lets the dispatcher run the work queued before this call, so the screen repaints while
        /// the caller goes on.
        /// </summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(f => { ((DispatcherFrame)f).Continue = false; return null; }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
