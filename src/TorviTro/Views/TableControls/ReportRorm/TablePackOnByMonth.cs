/*
 * Sets up the daily statistics panel titled 每日统计, with date, total and record-time columns fed by
 * DaoPackOnByMonth and drawn as a line chart. The constructor calls Init, so every instance,
 * including the shared one that Instance creates lazily, owns a ready panel for GetUserControl to
 * return.
 */
using CalraNor.Views.Charts;
using CalraNor.Views.Tables;
using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;

namespace TorviTro.Views.TableControls.ReportRorm
{
    class TablePackOnByMonth : TableBase
    {
        public const String PANEL_NAME = "TablePackOnByMonth";


        private PanelTable control;
        // 表格要显示的字段
        private Dictionary<string, TableParams> fields;

        private static TablePackOnByMonth instance;
        public static TablePackOnByMonth Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TablePackOnByMonth();
                }
                return instance;
            }
        }

        public TablePackOnByMonth()
        {
            this.Init();
        }

        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            fields.Add("date", new TableParams("date", "时间", true, false, false, true, 1, ColumnType.TEXT, null));
            // The layout is the same as the peak table, except that the value column is headed 总计
            // (total) and not a per-hour maximum.
            fields.Add("num", new TableParams("num", "总计", true, false, false, true, 1, ColumnType.TEXT, null));
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, false, 1, ColumnType.DATE, null));
            // 创建表格控件
            control = new PanelTable();
            control.Init("每日统计", this, Dao.DaoPackOnByMonth.Instance, fields, 25, 0, 0, true, true);
            control.SetDateTimePicker(0, -1, 0, 0, 0, 0, 0, 0, 0, 23, 59, 59);
            // Unlike the peak table, this chart call passes two more arguments: a 0 and a
            // one-entry string array holding the label 供件台号:合计 (station number: total).
            control.CreateChart(SeriesChartType.Line, ChartUtil.ChartDataType.TYPE_COUNT, 10, 0, new string[] { "供件台号:合计" });
        }


        public override System.Windows.Controls.UserControl GetUserControl()
        {
            return control;
        }

        public override string GetPanelName()
        {
            return TablePackOnByMonth.PANEL_NAME;
        }

        public override void DoRefresh()
        {

        }
    }
}
