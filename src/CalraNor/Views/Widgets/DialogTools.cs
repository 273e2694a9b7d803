/*
 * Shows the application's modal dialogs (prompts, confirmations, loading masks, progress and
 * custom windows) on top of a main control fetched from RenbeviaParams and cached in a static
 * field. Each control-based method first resolves that control if it is still unset, builds the
 * dialog content, wraps it with control.CreateDialog and blocks in ShowDialog; when no control is
 * found, nothing is shown. Prompts pass through a private singleton that moves the call onto the
 * control's dispatcher thread. Confirm answers travel through a shared static flag that the button
 * handlers set before closing the topmost dialog through CloseDialogByStack.
 */
using log4net;
using CalraNor.Common.Log;
using CalraNor.Views.Dialog;
using CalraNor.Views.Frame;
using CalraNor.Views.Tables;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalraNor.Views.Widgets
{
    public class DialogTools
    {
        /// <summary>
        /// These are the values ShowConfirmDialog returns.
        /// </summary>
        public static int OK = 1;
        public static int CANCEL = 0;
        /// <summary>
        /// Holds the answer of the dialog being shown; one field is shared by every dialog, written
        /// by the button handlers and read once ShowDialog returns.
        /// </summary>
        private static int flag = 0;

        private delegate void DelDoValue(string key, object value);
        /// <summary>
        /// Created once in the constructor so that Dispatcher.Invoke can rerun DoOtherThreadTask on
        /// the UI thread.
        /// </summary>
        private DelDoValue delAction;
        // Kept as object so this class loads where the WPF assemblies are missing.
        private static object mainControl;
        /// <summary>
        /// Casts on each read; an unset field reads as null and the callers then fetch it from
        /// RenbeviaParams.
        /// </summary>
        private static MainControl control { get { return (MainControl)mainControl; } set { mainControl = value; } }
        public const string KEY_PROMPT = "prompt";

        private static DialogTools instance = null;
        /// <summary>
        /// Created lazily on first use without locking; only ShowPromptDialog reaches it.
        /// </summary>
        private static DialogTools Instance
        {
            get
            {
                if(null == instance)
                {
                    instance = new DialogTools();
                }
                return instance;
            }
        }

        private DialogTools()
        {
            delAction = new DelDoValue(DoOtherThreadTask);
        }

        /// <summary>
        /// Called from a worker thread, CheckAccess is false, so Invoke reruns this method on the
        /// dispatcher thread, where the key is acted on; only KEY_PROMPT is handled and other keys
        /// do nothing.
        /// </summary>
        private void DoOtherThreadTask(string key, object value)
        {
            if (null == control)
            {
                control = RenbeviaParams.Instance.MainControl;
                if (null == control)
                {
                    // With no main control there is nowhere to show the dialog, so the message is
                    // only logged.
                    Logger.LogError("CreateDialog", value.ToString());
                    return;
                }
            }
            if (control.CheckAccess())
            {
                if (key.Equals(KEY_PROMPT))
                {
                    CreatePromptDialog(value.ToString());
                }
            }
            else
            {
                // Invoke is synchronous and the prompt itself blocks in ShowDialog, so the calling
                // thread waits until the user closes the prompt.
                control.Dispatcher.Invoke(delAction, key, value);
            }
        }
        /// <summary>
        /// 提示弹框
        /// </summary>
        /// <param name="message"></param>
        private void CreatePromptDialog(string message)
        {
            if (null == control)
                control = RenbeviaParams.Instance.MainControl;
            if (control != null)
            {
                MessageDialog dialog = new MessageDialog();
                dialog.LblMassage.Text = message;
                dialog.LblMassage.Foreground = Brushes.Red;
                // Only the confirm button stays visible; it uses the close handler, so dismissing
                // a prompt stores CANCEL in the shared flag, which ShowConfirmDialog resets before
                // its own use anyway.
                dialog.BtnClose.Visibility = Visibility.Collapsed;
                dialog.BtnConfirm.Click += BtnClose_Click;
                WindowContainer window = control.CreateDialog(dialog, 260, 180);
                window.ShowDialog();
            }
        }

        public static void ShowNoPermissionDialog()
        {
            ShowPromptDialog("对不起， 您无权操作！");
        }
        /// <summary>
        /// 弹出遮罩加载框
        /// </summary>
        /// <param name="message">提示语</param>
        /// <param name="handler"></param>
        public static void ShowMaskDialog(string message, DoWorkEventHandler handler)
        {
            // The colour is in #AARRGGBB form: black with alpha 0x55, which is 85 of 255, about a
            // third opaque.
            ShowMaskDialog(message, handler, "#55000000");
        }

        public static void ShowMaskDialog(string message, DoWorkEventHandler handler, string maskColor)
        {
            if (null == control)
                control = RenbeviaParams.Instance.MainControl;
            if (control != null)
            {
                LoadingDialog ld = new LoadingDialog();
                ld.SetMessage(message);
                ld.worker.DoWork += handler;
                WindowContainer dialog = control.CreateDialog(ld, 500, 500);
                dialog.TitleBar.Cloase.Visibility = Visibility.Collapsed;
                dialog.TitleBar.WindowName.Text = "";
                dialog.TitleBar.WindowIcon.Source = null;
                // maskColor must be a string BrushConverter can parse; a result that is not a
                // Brush leaves the background null.
                dialog.Background = new BrushConverter().ConvertFromString(maskColor) as Brush;
                dialog.BorderThickness = new Thickness(0);
                // Maximized and disabled, the window covers the main window and takes no input;
                // its close button is already hidden.
                dialog.WindowState = WindowState.Maximized;
                dialog.IsEnabled = false;
                dialog.Margin = new Thickness(0);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// The overlay sits on the adorner layer above ui instead of opening a modal window.
        /// AdornerLayer.GetAdornerLayer returns null when ui has no adorner layer above it; the
        /// work then runs without the overlay.
        /// </summary>
        public static LoadingDialog ShowMaskDialog(UIElement ui, string message, DoWorkEventHandler handler)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(ui);
            ProgressAdorner progress = new ProgressAdorner(ui, message);
            adornerLayer?.Add(progress);
            LoadingDialog dialog = progress.GetDialog();
            dialog.worker.DoWork += handler;
            // Takes the overlay off once the work finishes; with no adorner layer there is nothing
            // to remove.
            dialog.worker.RunWorkerCompleted += (object s,RunWorkerCompletedEventArgs e)=> {
                adornerLayer?.Remove(progress);
            };
            // The dialog starts its worker when it is loaded, which needs the layer.
            if (adornerLayer == null)
            {
                dialog.worker.RunWorkerAsync();
            }
            // Returned so the caller can attach further handlers to the worker.
            return dialog;
        }

        /// <summary>
        /// Same as the mask dialog but with no message, a 300 by 200 window and the default
        /// background and border.
        /// </summary>
        public static void ShowLoadingDialog(string message, DoWorkEventHandler handler)
        {
            if (null == control)
                control = RenbeviaParams.Instance.MainControl;
            if (control != null)
            {
                LoadingDialog ld = new LoadingDialog();
                ld.worker.DoWork += handler;
                WindowContainer dialog = control.CreateDialog(ld, 300, 200);
                dialog.TitleBar.Cloase.Visibility = Visibility.Collapsed;
                dialog.TitleBar.WindowName.Text = "";
                dialog.TitleBar.WindowIcon.Source = null;
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// 弹出提示框，不管在那个线程，弹框都会执行  
        /// 优先调用（推荐使用）
        /// </summary>
        /// <param name="message"></param>
        public static void ShowPromptDialog(string message)
        {
            // Goes through the singleton so the prompt appears whichever thread calls it.
            Instance.DoOtherThreadTask(KEY_PROMPT, message);
        }

        /// <summary>
        /// 弹出确认框
        /// </summary>
        /// <param name="message"></param>
        public static int ShowConfirmDialog(string message)
        {
            // A window closed without a choice answers CANCEL, not an earlier dialog's answer.
            flag = CANCEL;
            if (null == control)
                control = RenbeviaParams.Instance.MainControl;
            if (control != null)
            {
                // Both buttons are wired here, unlike the prompt, so the answer is either OK or
                // CANCEL.
                MessageDialog dialog = new MessageDialog();
                dialog.LblMassage.Text = message;
                dialog.LblMassage.Foreground = Brushes.Red;
                dialog.BtnClose.Click += BtnClose_Click;
                dialog.BtnConfirm.Click += BtnConfirm_Click;
                WindowContainer window = control.CreateDialog(dialog, 260, 180);
                
                window.ShowDialog();
            }
            // ShowDialog blocks until closed, so flag now holds what the clicked button stored: OK
            // for confirm, CANCEL for close or none.
            return flag;
        }
        /// <summary>
        /// 弹出进度框
        /// </summary>
        /// <param name="dialog"></param>
        public static void ShowProgressDialog(ProgressDialog dialog)
        {
            if (null == control)
                control = RenbeviaParams.Instance.MainControl;
            if (control != null)
            {
                WindowContainer window = control.CreateDialog(dialog, 260, 180);
                // Centres the content panel of the title bar inside the 260 by 180 window.
                window.TitleBar.PanelContent.VerticalAlignment = VerticalAlignment.Center;
                window.TitleBar.PanelContent.HorizontalAlignment = HorizontalAlignment.Center;
                window.ShowDialog();
            }
        }

        /// <summary>  
        /// 创建一个居中的弹窗，可以关闭增加子窗口容器，不会在当前窗口上增加元素，
        /// </summary>
        /// <param name="element"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void ShowCustomDialog(UIElement element, int width, int height)
        {
            if (null == control)
                control = RenbeviaParams.Instance.MainControl;
            // Does nothing when no main control can be found.
            control?.CreateCenterWindow(element, width, height);
        }

        /// <summary>
        /// 创建一个居中的弹窗，可以关闭增加子窗口容器，在当前窗口上增加元素，
        /// </summary>
        /// <param name="element">窗口内容</param>
        /// <param name="panel">当前窗口</param>
        /// <param name="button">触发弹窗的按钮</param>
        /// <param name="width">弹窗的宽度</param>
        /// <param name="height">弹窗的高度</param>
        public static void ShowCustomDialog(UIElement element, PanelTable panel, UIElement button, int width,
            int height)
        {
            if (null == control)
                control = RenbeviaParams.Instance.MainControl;
            // Passes the current panel and the triggering button along so the window is built on
            // the current window.
            control?.CreateCurrentWindow(element, panel, button, width, height);

        }
        /// <summary>
        /// 关闭模态弹框
        /// </summary>
        public static void CloseCurrentDialog()
        {
            // Does not fetch the control itself; before any dialog has set it, this call does
            // nothing.
            control?.CloseDialogByStack();
        }


        /// <summary>
        /// Stores OK before closing, so the ShowConfirmDialog caller reads it right after its
        /// ShowDialog returns.
        /// </summary>
        private static void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            flag = OK;
            CloseCurrentDialog();
        }

        /// <summary>
        /// Shared by the prompt's confirm button and the confirm dialog's close button; both store
        /// CANCEL.
        /// </summary>
        private static void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            flag = CANCEL;
            CloseCurrentDialog();
        }
    }
}
