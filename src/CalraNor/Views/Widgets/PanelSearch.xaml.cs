/*
 * Appends coloured, bold lines to a rich-text log and clears it on request. SetResultValue routes
 * each message through UpdateOtherTask. When the caller is on another thread, UpdateOtherTask
 * moves the call to the UI thread with Dispatcher.Invoke; DoShowMessage then adds one paragraph
 * per message and scrolls to the end. A line counter empties the document once it reaches
 * MAX_LOG_LINE.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalraNor.Views.Widgets
{
    /// <summary>
    /// PanelSearch.xaml 的交互逻辑
    /// </summary>
    public partial class PanelSearch : UserControl
    {
        private int logLineCount = 0;
        private const int MAX_LOG_LINE = 100000;
        public const int FONT_LOG_SIZE = 16;

        DelUpdateOtherTask task = null;
        public PanelSearch()
        {
            InitializeComponent();
            task = UpdateOtherTask;
        }

        //需要显示消息的内容
        private void DoShowMessage(RichTextBox richTxtBox, string info, Brush color)
        {
            // When 100000 lines have been written, the whole document is cleared and counting
            // restarts, so the log holds at most that many paragraphs.
            if (!(logLineCount < MAX_LOG_LINE))
            {
                richTxtBox.Document.Blocks.Clear();
                logLineCount = 0;
            }
            logLineCount += 1;
            Run run = new Run(info);
            if (null == color)
            {
                color = Brushes.Navy;
            }
            run.Foreground = color;
            run.FontSize = FONT_LOG_SIZE;
            run.FontWeight = FontWeights.Bold;
            Paragraph para = new Paragraph();
            para.Inlines.Add(run);
            richTxtBox.Document.Blocks.Add(para);
            richTxtBox.ScrollToEnd();
        }

        #region interface AsyncTaskTutor

        private delegate void DelUpdateOtherTask(UIElement ui, String key,
             String value, Brush color);

        public void UpdateOtherTask(UIElement ui, string key, string value, Brush color)
        {
            // A null key means there is nothing to show; SetResultValue passes an empty key, which
            // still displays the message.
            if (null == key)
            {
                return; //没数据更新。
            }
            if (!this.CheckAccess())
            {
                // Invoke blocks the calling thread until the UI thread has run this same method
                // again, this time passing the access check.
                this.Dispatcher.Invoke(task, ui, key, value, color);
            }
            else
            {
                // ui must be a RichTextBox, otherwise the cast throws.
                this.DoShowMessage((RichTextBox)ui, value, color);
            }
        }


        public void SetResultValue(string value)
        {
            UpdateOtherTask(RichTxtSearchMessage, "", value, Brushes.Navy);
        }

        public void SetResultValue(string value, Brush color)
        {
            UpdateOtherTask(RichTxtSearchMessage, "", value, color);
        }
        #endregion



        private void ClearRichText_Click(object sender, RoutedEventArgs e)
        {
            RichTxtSearchMessage.Document.Blocks.Clear();
        }
    }
}
