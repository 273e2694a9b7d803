/*
 * Builds a report panel over DaoPackOffInfo. Init fills a dictionary of seven columns, passes it
 * with the DAO to a new PanelTable, sets that table's date-time picker and adds a line chart keyed
 * on record date. The constructor runs Init, so a finished control exists before GetUserControl or
 * GetPanelName is called.
 */
using CalraNor.Views.Charts;
using CalraNor.Database.Dao;
using CalraNor.Views.Tables;
using TorviTro.Views.TableControls.ReportRorm.Dao;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;

namespace TorviTro.Views.TableControls.ReportRorm
{
    class TableDroppedOffByPlatReport : TableBase
    {
        public const string PANEL_NAME = "TableDroppedOffByPlatReport";

        PanelTable control;
        Dictionary<string, TableParams> fields;

        /// <summary>
        /// Backing field for Instance; it stays null until that property is first read.
        /// </summary>
        static TableDroppedOffByPlatReport instance;

        public static TableDroppedOffByPlatReport Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TableDroppedOffByPlatReport();
                }

                return instance;
            }
        }

        /// <summary>
        /// The constructor is public, so other code can build separate instances apart from the
        /// shared one, and each gets its own PanelTable.
        /// </summary>
        public TableDroppedOffByPlatReport()
        {
            Init();
        }

        public override void Init()
        {
            // Add throws on a repeated key, so every column key must be unique.
            fields = new Dictionary<string, TableParams>();
            fields.Add("platId", new TableParams("platId", "供件台号", true, true, false, true, 1));
            fields.Add("总计", new TableParams("总计" , "总计", true, true, false, true, 1));
            fields.Add("正常分拣", new TableParams("正常分拣", "正常分拣", true, true, false, true, 1));
            fields.Add("异常口", new TableParams("异常口", "收容口件", true, true, false, true, 1));
            fields.Add("锁格超时收容", new TableParams("锁格超时收容", "锁格超时收容", true, true, false, true, 1));
            fields.Add("无格口收容" , new TableParams("无格口收容" , "无信息件", true, true, false, true, 1));
            // This is the only column here given ColumnType.TimePicker, and the only one whose
            // fifth flag is false.
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, false, 1, ColumnType.TimePicker));

            control = new PanelTable();
            control.Init("整体统计", this, DaoPackOffInfo.Instance, fields,
                    25, 0, 0, true, true);
            // The named locals make the last three picker values 23:59:59, the final second of a
            // day; the nine values before them are all zero.
            int endHour = 23, endMinute = 59, endSecond = 59;
            control.SetDateTimePicker(
                    0, 0, 0, 0, 0, 0, 0, 0, 0,
                    endHour, endMinute, endSecond);
            // The chart is attached to the PanelTable built above, as a line chart grouped by
            // record date.
            control.CreateChart(SeriesChartType.Line, ChartUtil.ChartDataType.RecordDate, 1, 0);
        }


        /// <summary>
        /// Returns the PanelTable built in Init; calling Init again replaces it.
        /// </summary>
        public override System.Windows.Controls.UserControl GetUserControl()
        {
            return control;
        }

        public override string GetPanelName()
        {
            return PANEL_NAME;
        }

        public override void DoRefresh()
        {
        }
    }
}
