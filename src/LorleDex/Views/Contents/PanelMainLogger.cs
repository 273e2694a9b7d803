using CalraNor.Common.Log;
using CalraNor.Views.Widgets;
using System.Windows.Media;

namespace LorleDex.Views.Contents
{
    /// <summary>
    /// 系统日志 (also F12): every line Logger writes, errors in red.
    /// </summary>
    public class PanelMainLogger : PanelSearch
    {
        public PanelMainLogger()
        {
            Logger.Instance.LogEvent += (sender, e) =>
                SetResultValue(e.Message, e.Level == "ERROR" || e.Level == "FATAL" ? Brushes.Red : Brushes.Navy);
        }
    }
}
