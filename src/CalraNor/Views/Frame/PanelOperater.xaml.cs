/*
 * Hosts a coloured log view in RichTxtBoxControlMessage and a column of input controls in
 * OperaterList. MessageShow and Clear both go through UpdateOtherTask, which moves the call onto
 * the UI thread with Dispatcher.Invoke when needed and then acts on a string key. DoLogSortInfo
 * appends one bold paragraph per message and wipes the log once MAX_LOG_LINE messages have been
 * shown. The Create methods build a labelled TextBox, a Button, or a start/end PanelDataTime pair,
 * add it to OperaterList and return it to the caller for reading or wiring up.
 */
using CalraNor.Common.Log;
using CalraNor.Views.Tables;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace CalraNor.Views.Frame
{
    public partial class PanelOperater : UserControl
    {
        public const int FONT_LOG_SIZE = 14;
        private const int MAX_LOG_LINE = 1000;

        public static string PANEL_NAME = "Operater";

        public PanelOperater(String name)
        {
            InitializeComponent();
            // PANEL_NAME is static, so every constructed panel appends to the one shared value:
            // building panels "A" then "B" leaves "OperaterAB".
            PANEL_NAME += name;
            // The delegate points back at UpdateOtherTask, so a call from another thread re-enters
            // the same method on the UI thread, where CheckAccess then succeeds.
            task = new DelUpdateOtherTask(UpdateOtherTask);
            this.RichTxtBoxControlMessage.Document.Blocks.Clear();
        }

        private delegate void DelUpdateOtherTask(UIElement ui, String key,
            String value, Brush color);
        private DelUpdateOtherTask task = null;
        private int logLineCount = 0;
        
        public void MessageShow(String message)
        {
            this.UpdateOtherTask(this.RichTxtBoxControlMessage, "MessageShow", message, Brushes.Navy);
        }

        public void MessageShow(String message, Brush color)
        {
            this.UpdateOtherTask(this.RichTxtBoxControlMessage, "MessageShow", message, color);
        }
        
        private void DoLogSortInfo(RichTextBox richTxtBox, String info, Brush color)
        {
            // Counts messages, not wrapped screen lines. When the counter reaches 1000, the next
            // message clears the document, the counter restarts at 0 and is raised to 1, and that
            // message becomes the first one shown.
            if(logLineCount >= MAX_LOG_LINE)
            {
                // 清屏
                richTxtBox.Document.Blocks.Clear();
                logLineCount = 0;
            }
            logLineCount++;
            Run run = new Run(info);
            run.Foreground = color;
            run.FontSize = FONT_LOG_SIZE;
            run.FontWeight = FontWeights.Bold;

            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(run);

            richTxtBox.Document.Blocks.Add(paragraph);
            // Keeps the newest message in view.
            richTxtBox.ScrollToEnd();
        }
        
        public void UpdateOtherTask(UIElement ui, String key, String value, Brush color)
        {
            // A null key is ignored, and a key matching neither case falls through the switch with
            // no effect.
            if(key == null)
            {
                return;
            }
            if (!this.CheckAccess())
            {
                // Invoke is synchronous, so a worker-thread caller waits until the UI thread has
                // finished the update.
                this.Dispatcher.Invoke(task, new object[] { ui, key, value, color });
                return;
            }
            switch (key)
            {
                // 消息相关
                case "MessageShow":
                    // ui must be a RichTextBox or the cast throws; both MessageShow overloads pass
                    // RichTxtBoxControlMessage.
                    DoLogSortInfo((RichTextBox)ui, value, color);
                    break;
                case "Clear":
                    // Resetting the counter restarts the 1000-message window along with the
                    // cleared text.
                    this.RichTxtBoxControlMessage.Document.Blocks.Clear();
                    logLineCount = 0;
                    break;
            }
        }

        private void ClearLogText_Click(object sender, RoutedEventArgs e)
        {
            this.Clear();
        }

        public void Clear()
        {
            this.UpdateOtherTask(this.RichTxtBoxControlMessage, "Clear", null, null);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="title"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public TextBox CreateTextBox(String title, String name)
        {
            DockPanel dp = new DockPanel();
            dp.Margin = new Thickness(5);
            Label label = new Label();
            label.Width = 100;
            label.Content = title;
            label.FontSize = 15;
            TextBox textBox = new TextBox();
            textBox.Width = 160;
            // WPF requires Name to be a valid identifier and throws ArgumentException otherwise,
            // which applies to the names passed to each Create method.
            textBox.Name = name;
            textBox.FontSize = 15;
            textBox.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            dp.Children.Add(label);
            dp.Children.Add(textBox);
            DockPanel.SetDock(label, Dock.Left);
            // The label has a fixed width of 100 on the left and the box a fixed width of 160 on
            // the right, so every row created here lines up.
            DockPanel.SetDock(textBox, Dock.Right);
            this.OperaterList.Children.Add(dp);
            return textBox;
        }

        public Button CreateButton(String title, String name)
        {
            Button button = new Button();
            button.Name = name;
            button.Content = title;
            button.Padding = new Thickness(8);
            button.FontSize = 16;
            button.VerticalContentAlignment = VerticalAlignment.Center;
            button.Margin = new Thickness(5,5,5,5);
            this.OperaterList.Children.Add(button);
            return button;
        }

        public PanelDataTime[] CreateTime(String title, String name)
        {
            DockPanel dp = new DockPanel();
            dp.Margin = new Thickness(5);
            Label label = new Label();
            label.VerticalContentAlignment = VerticalAlignment.Center;
            label.HorizontalContentAlignment = HorizontalAlignment.Left;
            label.Content = title;
            label.FontSize = 15;
            PanelDataTime startTime = new PanelDataTime();
            startTime.Name = name;
            PanelDataTime endTime = new PanelDataTime();
            // The end picker defaults to 23:59:59, so a range that keeps the start picker's
            // default ends at the last second of the day. Both pickers carry the same Name, and
            // the caller tells them apart by their position in the returned array: start first,
            // then end.
            endTime.SetTime(23, 59, 59);
            endTime.Name = name;
            endTime.Margin = new Thickness(0, 5, 0, 0);
            DockPanel timePanel = new DockPanel();

            DockPanel.SetDock(startTime, Dock.Top);
            DockPanel.SetDock(endTime, Dock.Bottom);
            timePanel.Children.Add(startTime);
            timePanel.Children.Add(endTime);
            dp.Children.Add(label);
            dp.Children.Add(timePanel);
            DockPanel.SetDock(label, Dock.Top);
            DockPanel.SetDock(timePanel, Dock.Bottom);
            this.OperaterList.Children.Add(dp);
            return new PanelDataTime[] { startTime, endTime };
        }
    }
}
